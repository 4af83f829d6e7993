/*
 * Draws a mesh as a scene object, one material subset at a time, and lets chosen subsets take the
 * object's colour. The constructor and the MeshName setter fetch the mesh through AppServices and
 * build a material list sorted by diffuse alpha. They then copy vertex positions into a cache that
 * feeds the bounding box and GetVertices. Render swaps the diffuse colour of lights 1 to 3 and
 * turns off light 0, draws every subset, then restores those lights before drawing children.
 * PickDistance casts a ray from a screen point into the mesh's own space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Geometry;
using SlimDX;
using SlimDX.Direct3D9;

namespace ValviVan.GaltaRa.Geometric
{
    [Serializable]
    public class Model : GeometricObject
    {
        
        public Model() { }

        /// <summary>
        /// Both fields are set before loading because LoadMesh reads _meshName.
        /// </summary>
        public Model(string name, string meshName, Vector3 location)
            : base(name)
        {
            _location = location;
            _meshName = meshName;

            LoadMesh();
            LoadVerts();
        }

        [XmlAttribute]
        public bool AllMaterialsChanging { get; set; }

        private void LoadMesh()
        {
            ModelMesh = AppServices.Current.GetMesh(_meshName);
            _materials = new List<MaterialEntry>();
            // SubsetId keeps the mesh's own material index, so the sort below does not break which
            // subset DrawSubset draws.
            for (int i = 0; i < ModelMesh.GetMaterials().Length; ++i)
            {
                ExtendedMaterial material = ModelMesh.GetMaterials()[i];
                _materials.Add(new MaterialEntry { Material = material, SubsetId = i });
            }
            // Sorts by descending diffuse alpha, so opaque subsets are drawn before translucent
            // ones; alphas 0.5, 1 and 0.8 become 1, 0.8, 0.5.
            _materials.Sort((m1, m2) => { return m2.Material.MaterialD3D.Diffuse.Alpha.CompareTo(m1.Material.MaterialD3D.Diffuse.Alpha); });
            _isTransparent = _materials.Any(m => m.Material.MaterialD3D.Diffuse.Alpha < 1f);
        }

        private void LoadVerts()
        {
            if (ModelMesh == null)
                LoadMesh();

            _verts = new List<Vector3>(ModelMesh.VertexCount);
            using (var data = ModelMesh.LockVertexBuffer(LockFlags.None))
            {
                // Reads the first Vector3 of each vertex, then jumps a whole BytesPerVertex from
                // that vertex's start, skipping the rest of its data.
                while (data.Position < data.Length)
                {
                    var start = data.Position;
                    var vert = data.Read<Vector3>();
                    _verts.Add(vert);
                    data.Position = start + ModelMesh.BytesPerVertex;
                }
                ModelMesh.UnlockVertexBuffer();
                data.Close();
            }
            // The box comes from the untransformed mesh-space positions.
            _boundingBox = BoundingBox.FromPoints(_verts.ToArray());
        }

        [XmlAttribute]
        public string MeshName
        {
            get { return _meshName; }
            set
            {
                // The old mesh is disposed before the reload, and _materials and _verts are
                // rebuilt from the new mesh.
                if (ModelMesh != null)
                    ModelMesh.Dispose();
                _meshName = value;
                LoadMesh();
                LoadVerts();
            }
        }

        protected struct MaterialEntry
        {
            public ExtendedMaterial Material;
            public int SubsetId;
        }

        protected List<MaterialEntry> _materials;
        private string _meshName;
        private bool _transparencyTunable;
        private List<Vector3> _verts;

        [XmlIgnore]
        public Mesh ModelMesh
        {
            get { return _modelMesh; }
            private set { _modelMesh = value; }
        }
        protected Mesh _modelMesh;
        /// <summary>
        /// Render treats a material whose emissive exactly equals this value as one that may take
        /// the object's colour.
        /// </summary>
        protected readonly Color4 ChangingEmissive = new Color4(new Vector3((float)Math.Round(1d/255, 6)));

        public override void Dispose()
        {
            base.Dispose();
            if (ModelMesh != null)
            {
                ModelMesh.Dispose();
                ModelMesh = null;
            }

        }

        public override void OnDeviceReset(GraphicsDevice device)
        {
            base.OnDeviceReset(device);
            LoadVerts();
        }

        public override void Render(GraphicsDevice device, RenderOptions options)
        {
            BeginRender(device, options);

            // Lights 1 to 3 get this diffuse only while this model draws; the values from
            // GraphicsDevice are put back after the loop.
            var guardLightColor = new Color4(1f, 0.83f, .83f, 0.86f);
            Light light = device.InternalDevice.GetLight(1);
            light.Diffuse = guardLightColor;
            device.InternalDevice.SetLight(1, light);
            light = device.InternalDevice.GetLight(2);
            light.Diffuse = guardLightColor;
            device.InternalDevice.SetLight(2, light);
            light = device.InternalDevice.GetLight(3);
            light.Diffuse = guardLightColor;
            device.InternalDevice.SetLight(3, light);
            device.InternalDevice.EnableLight(0, false);

            if(AllMaterialsChanging)
            {
                device.InternalDevice.SetRenderState(RenderState.CullMode, Cull.Clockwise);
            }

            for (int i = 0; i < _materials.Count; ++i)
            {
                MaterialEntry material = _materials[i];
                Material m = material.Material.MaterialD3D;
                Color4 color;
                // A subset is recoloured when its emissive matches ChangingEmissive and it is
                // opaque or TransparencyTunable is set, or whenever AllMaterialsChanging is set.
                // For example, alpha 0.5 with the matching emissive and tunable off keeps its own
                // diffuse.
                if (((m.Diffuse.Alpha == 1f || TransparencyTunable)
                    && m.Emissive == ChangingEmissive)
                    || AllMaterialsChanging
                    )
                {
                    // With no colour assigned, the material's own diffuse is used.
                    color = _color != SceneObject.NoColor ? (Color4)_color : m.Diffuse;
                }
                else
                {
                    color = m.Diffuse;
                }

                if (Selected)
                {
                    if (options.Scene.AnimateSelection)
                    {
                        color.Alpha = device.DiffuseColor.Alpha;
                    }
                    else
                    {
                        // The Color4 argument order is alpha, red, green, blue, so this keeps the
                        // subset's alpha and takes RGB from the device.
                        color = new Color4(color.Alpha, device.DiffuseColor.Red, device.DiffuseColor.Green, device.DiffuseColor.Blue);
                    }
                    
                }

                // m is a local copy, so the entries in _materials keep their loaded colours for
                // the next frame.
                m.Diffuse = color;
                device.InternalDevice.Material = m;
                // Blending is switched per subset from the final alpha, including alpha set by
                // selection.
                device.AlphaBlending = m.Diffuse.Alpha < 1f;
                ModelMesh.DrawSubset(material.SubsetId);
            }

            // Puts back the counterclockwise culling used outside this draw.
            if (AllMaterialsChanging)
            {
                device.InternalDevice.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            }

            light = device.InternalDevice.GetLight(1);
            light.Diffuse = GraphicsDevice.Light1Diffuse;
            device.InternalDevice.SetLight(1, light);
            light = device.InternalDevice.GetLight(2);
            light.Diffuse = GraphicsDevice.Light2Diffuse;
            device.InternalDevice.SetLight(2, light);
            light = device.InternalDevice.GetLight(3);
            light.Diffuse = GraphicsDevice.Light3Diffuse;
            device.InternalDevice.SetLight(3, light);

            device.InternalDevice.EnableLight(0, true);
            DrawChildren(device, options);
        }

        /// <summary>
        /// Returns the hit distance in mesh space, or -1 on a miss. The screen point is unprojected
        /// at depths 0 and 1 to get a world ray, which is then moved into mesh space by inverting
        /// AbsoluteTransform times WorldTransform.
        /// </summary>
        public override float PickDistance(GraphicsDevice device, int x, int y)
        {
            Vector3 pickNear = new Vector3(x, y, 0.0f);
            Vector3 pickFar = new Vector3(x, y, 1.0f);
            Viewport vp = device.DeviceViewport;

            pickNear = GeometryUtils.Unproject(vp, pickNear, device.ProjectionTransform, device.ViewTransform, Matrix.Identity);
            pickFar = GeometryUtils.Unproject(vp, pickFar, device.ProjectionTransform, device.ViewTransform, Matrix.Identity);

            var direction = pickFar - pickNear;
            direction.Normalize();

            Ray ray = new Ray(pickNear, direction);

            Matrix m = Matrix.Invert(AbsoluteTransform * device.WorldTransform);
            ray.Direction = Vector3.TransformNormal(ray.Direction, m);
            ray.Position = Vector3.TransformCoordinate(ray.Position, m);

            float dist;
            if (!ModelMesh.Intersects(ray, out dist))
            {
                return -1f;
            }
            return dist;
        }

        public override System.Drawing.Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                // A colour with A below 255 marks the model transparent only when tunable. No path
                // here sets it back to false.
                if (_transparencyTunable && value != SceneObject.NoColor && _color.A < 255)
                    _isTransparent = true;
                UpdateColor();
            }
        }

        public bool TransparencyTunable
        {
            get { return _transparencyTunable; }
            set { _transparencyTunable = value; }
        }

        public override Vector3[] GetVertices(bool init, bool toParent)
        {
            // Without toParent, this returns a copy of the mesh-space cache. Otherwise each vertex
            // is transformed by AbsoluteTransform.
            if (!toParent)
                return _verts.ToArray();

            return _verts.Select(v => Vector3.TransformCoordinate(v, AbsoluteTransform)).ToArray();
        }
    }
}
