using System.IO;

namespace App.EmbeddedAssemblies
{
    /// <summary>
    /// Turns the stream of an embedded assembly into its bytes. The program embeds no packed
    /// assembly, so the bytes are read as they are.
    /// </summary>
    internal static class ResourceDecoder
    {
        internal static byte[] Decode(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
