using System.IO;
using System.Xml.Serialization;
using Geometry;
using ValviVan.GaltaRa;

namespace VisStorage
{
    /// <summary>
    /// Reads and writes scene files: the XML of a Scene with its objects and connections.
    /// </summary>
    public sealed class StorageFactory
    {
        private static readonly StorageFactory Instance = new StorageFactory();
        private static XmlSerializer _serializer;

        public static StorageFactory Get()
        {
            return Instance;
        }

        private static XmlSerializer Serializer
        {
            get { return _serializer ?? (_serializer = new XmlSerializer(typeof(Scene))); }
        }

        public void Save(Scene scene, Stream stream)
        {
            Serializer.Serialize(stream, scene);
        }

        /// <summary>
        /// Shows the scene of a file in the control: its objects, connections and links, its
        /// colours and its view angles. Returns the file's full path. The load ends with the first
        /// frame that shows it.
        /// </summary>
        public string Load(string fileName, RenderOptions viewer)
        {
            Scene scene = viewer.Scene;
            Scene loaded;
            using (var stream = File.OpenRead(fileName))
                loaded = (Scene)Serializer.Deserialize(stream);
            scene.ShareSceneObjects(loaded);
            scene.SceneObjects.IsLoading = true;
            scene.SceneObjects.Init(scene.Device);
            scene.DefaultViewAngles = loaded.DefaultViewAngles;
            scene.ColorBackgroundTopLeft = loaded.ColorBackgroundTopLeft;
            scene.ColorBackgroundTopRight = loaded.ColorBackgroundTopRight;
            scene.ColorBackgroundBottomLeft = loaded.ColorBackgroundBottomLeft;
            scene.ColorBackgroundBottomRight = loaded.ColorBackgroundBottomRight;
            scene.SelectionColor = loaded.SelectionColor;
            scene.LabelColor = loaded.LabelColor;
            scene.DrawLabels = loaded.DrawLabels;
            scene.AnimateSelection = loaded.AnimateSelection;
            scene.ShowBackground = loaded.ShowBackground;
            return Path.GetFullPath(fileName);
        }
    }
}
