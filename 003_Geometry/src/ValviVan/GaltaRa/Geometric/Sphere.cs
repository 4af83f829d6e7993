using System;
using System.Drawing;
using System.Xml.Serialization;
using Geometry;
using SlimDX;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// A sphere of a given diameter at its location, built from a SphereMesh.
    /// </summary>
    [Serializable]
    public sealed class Sphere : GeometricObject
    {
        /// <summary>
        /// Leaves Diameter and Tessellation at 0; the parameterless constructor serves
        /// deserialisation, which fills the attributes.
        /// </summary>
        public Sphere()
        {
        }

        public Sphere(string id, float diameter, int tessellation, Vector3 location, Color color)
            : base(id)
        {
            Diameter = diameter;
            Tessellation = tessellation;
            _location = location;
            _color = color;
            // Any alpha below 255 counts as transparent, so 254 already does.
            _isTransparent = color.A < 255;
        }

        [XmlAttribute]
        public float Diameter { get; set; }

        [XmlAttribute]
        public int Tessellation { get; set; }

        public override void Reset(GraphicsDevice device)
        {
            base.Reset(device);
            // The mesh is built from the current Diameter and Tessellation, so changing them takes
            // effect only at the next Reset.
            AddMesh(new SphereMesh(device, Diameter, Tessellation));
            RebuildBuffers(device);
        }
    }

    /// <summary>
    /// A cylinder of a given height and diameter at its location, built from a CylinderMesh.
    /// </summary>
    [Serializable]
    public sealed class Cylinder : GeometricObject
    {
        public Cylinder()
        {
        }

        /// <summary>
        /// The argument order differs from Sphere's: height before diameter, and detail after the
        /// location.
        /// </summary>
        public Cylinder(string id, float height, float diameter, Vector3 location, int detail, Color color)
            : base(id)
        {
            Height = height;
            Diameter = diameter;
            Detail = detail;
            _location = location;
            _color = color;
            _isTransparent = color.A < 255;
        }

        [XmlAttribute]
        public float Height { get; set; }

        [XmlAttribute]
        public float Diameter { get; set; }

        [XmlAttribute]
        public int Detail { get; set; }

        public override void Reset(GraphicsDevice device)
        {
            base.Reset(device);
            AddMesh(new CylinderMesh(device, Height, Diameter, Detail));
            RebuildBuffers(device);
        }
    }
}
