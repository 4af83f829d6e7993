/*
 * Process-wide static state for a Visio session: the application object, a
 * document-to-synchronizer map, a window map, the ribbon, a shape cache and an Initialized flag.
 */
namespace Licensing
{
    using Microsoft.Office.Interop.Visio;
    using System.Collections.Generic;
    
    internal static class VisioSession
    {
        
        internal static Application VisioApplication;
        internal static Dictionary<Document, DiagramSynchronizer> DocumentInfos;
        internal static Bravoro.Ribbon Ribbon;
        internal static Dictionary<Window, Visio3DWindow> WindowInfos;
        internal static Bravoro.Factory.ShapeInfos ShapeCache;
        internal static bool Initialized;

        /// <summary>
        /// Returns the first window entry showing the same document as target, or null if none
        /// matches.
        /// </summary>
        public static Visio3DWindow FindWindowInfo(DiagramSynchronizer target)
        {
            return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(VisioSession.WindowInfos, pair => pair.Key.Document == target.Document), pair => pair.Value));
        }
    }
}
