using System.Collections.Generic;
using System.IO;
using Geometry;
using SlimDX.Direct3D9;

namespace ValviVan.GaltaRa.Types
{
    /// <summary>
    /// Loads the meshes of models from the content folder, once each: a model named "Chairs/chair"
    /// or "Chairs/chair." is read from Chairs/chair.xnb, an X file in text form.
    /// </summary>
    public sealed class ResourceContext
    {
        private readonly GraphicsDevice _device;
        private readonly Dictionary<string, Mesh> _meshes = new Dictionary<string, Mesh>();

        public ResourceContext(GraphicsDevice device, string contentDirectory)
        {
            _device = device;
            ContentDirectory = contentDirectory;
        }

        public string ContentDirectory { get; private set; }

        public Mesh GetMesh(string name)
        {
            Mesh mesh;
            if (!_meshes.TryGetValue(name, out mesh))
            {
                mesh = Mesh.FromFile(_device.InternalDevice, Path.Combine(ContentDirectory, Path.ChangeExtension(name, "xnb")), MeshFlags.Dynamic);
                _meshes.Add(name, mesh);
            }
            return mesh;
        }

        /// <summary>
        /// Forgets a mesh, so that the next model of that name reads its file again.
        /// </summary>
        public void RemoveMesh(string name)
        {
            _meshes.Remove(name);
        }
    }
}
