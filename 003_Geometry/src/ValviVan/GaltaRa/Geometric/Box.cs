/*
 * Builds a box centred on the origin of its own local space and draws it through SlimDX Direct3D
 * 9. WriteVertices first uploads any pending texture. It then appends 36 indices and 24 vertices:
 * four vertices per face, so each face keeps its own normal. Texture setters only record a file
 * path or a resized bitmap and drop the old texture, and the upload happens lazily on the next
 * WriteVertices. ExportState binds the texture and ImportState unbinds it, so the two bracket
 * drawing. GetCorners fixes the corner order that both the vertex writer and ContainsPoint index
 * into.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;

using Geometry;
using SlimDX;
using SlimDX.Direct3D9;
using Matrix = SlimDX.Matrix;

namespace ValviVan.GaltaRa.Geometric
{
    /// <summary>
    /// A box defined by the base class's location and pivot angle plus a full edge length per axis,
    /// with an optional texture on its front and back faces.
    /// </summary>
    [Serializable]
    public class Box : GeometricObject
    {
        /// <summary>
        /// Full edge lengths, not half-extents. GetCorners halves them, so a size of (2,4,6) puts
        /// corners at ±1, ±2, ±3.
        /// </summary>
        protected Vector3 _size;
        /// <summary>
        /// Holds an image waiting to be uploaded by LoadTexture. LoadTexture releases it
        /// afterwards, so null means nothing is pending.
        /// </summary>
        private Bitmap _textureBitmap = null;

        #region Constructors

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; the fields keep their defaults until
        /// the properties are set.
        /// </summary>
        public Box()
        {
        }

        public Box(string name, Vector3 location, Vector3 size, Color color)
            : base(name)
        {
            _location = location;
            _color = color;
            _size = size;

            // Any alpha below 255 marks the box transparent, e.g. alpha 128 gives true.
            _isTransparent = (_color.A < 255);
        }

        public Box(string name, Vector3 location, Vector3 size, Color color, Vector3 pivotAngle)
            : this(name, location, size, color)
        {
            _pivotAngle = pivotAngle;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // The base is released first, then the pending bitmap and the Direct3D texture that
            // this class owns.
            base.Dispose();

            if (_textureBitmap != null)
                _textureBitmap.Dispose();

            if (_texture != null)
                _texture.Dispose();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Obtém ou define o tamanho do objeto
        /// </summary>
        [XmlElement]
        public Vector3 Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                // Marks the object changed, as the texture setters also do.
                SetChanged(true);
            }
        }

        #endregion

        #region Render methods

        public override void WriteVertices(GraphicsDevice device)
        {
            // Must run before the geometry is written, so that a texture set since the last call
            // is uploaded in time for drawing.
            LoadTexture(device);
            
            base.WriteVertices(device);

            //Face 1: FRONT
            AddIndex(CurrentVertex);
            // Each face uses two triangles over its four vertices, offsets (0,1,2) and (2,3,0).
            // All offsets count from CurrentVertex and match, in order, the 24 AddVertex calls
            // below, so reordering either block breaks the faces.
            AddIndex(CurrentVertex + 1);
            AddIndex(CurrentVertex + 2);
            AddIndex(CurrentVertex + 2);
            AddIndex(CurrentVertex + 3);
            AddIndex(CurrentVertex);

            //Face 2: BACK
            AddIndex(CurrentVertex + 4);
            AddIndex(CurrentVertex + 5);
            AddIndex(CurrentVertex + 6);
            AddIndex(CurrentVertex + 6);
            AddIndex(CurrentVertex + 7);
            AddIndex(CurrentVertex + 4);

            //Face 3: TOP
            AddIndex(CurrentVertex + 8);
            AddIndex(CurrentVertex + 9);
            AddIndex(CurrentVertex + 10);
            AddIndex(CurrentVertex + 10);
            AddIndex(CurrentVertex + 11);
            AddIndex(CurrentVertex + 8);

            //Face 4: BOTTOM
            AddIndex(CurrentVertex + 12);
            AddIndex(CurrentVertex + 13);
            AddIndex(CurrentVertex + 14);
            AddIndex(CurrentVertex + 14);
            AddIndex(CurrentVertex + 15);
            AddIndex(CurrentVertex + 12);

            //Face 5: LEFT
            AddIndex(CurrentVertex + 16);
            AddIndex(CurrentVertex + 17);
            AddIndex(CurrentVertex + 18);
            AddIndex(CurrentVertex + 18);
            AddIndex(CurrentVertex + 19);
            AddIndex(CurrentVertex + 16);

            //Face 6: RIGHT
            AddIndex(CurrentVertex + 20);
            AddIndex(CurrentVertex + 21);
            AddIndex(CurrentVertex + 22);
            AddIndex(CurrentVertex + 22);
            AddIndex(CurrentVertex + 23);
            AddIndex(CurrentVertex + 20);

            Vector3[] normals = new Vector3[] 
                { 
                    Vector3.UnitZ, //FRONT
                    -Vector3.UnitZ, //BACK
                    Vector3.UnitY, //TOP
                    -Vector3.UnitY, //BOTTOM
                    -Vector3.UnitX, //LEFT
                    Vector3.UnitX, //RIGHT
                };

            // Corners 0 to 3 form the +Z face, going top-left, top-right, bottom-right,
            // bottom-left. Corners 4 to 7 repeat that pattern on the -Z face.
            Vector3[] points = GetCorners();

            Vector3 normal;

            //FRONT
            normal = normals[0];
            AddVertex(points[0], normal, new Vector2(0, 0));
            AddVertex(points[1], normal, new Vector2(1, 0));
            AddVertex(points[2], normal, new Vector2(1, 1));
            AddVertex(points[3], normal, new Vector2(0, 1));

            //BACK
            normal = normals[1];
            // The back face lists corners in swapped pairs, so its texture reads unmirrored when
            // seen from -Z.
            AddVertex(points[5], normal, new Vector2(0, 0));
            AddVertex(points[4], normal, new Vector2(1, 0));
            AddVertex(points[7], normal, new Vector2(1, 1));
            AddVertex(points[6], normal, new Vector2(0, 1));

            //TOP
            normal = normals[2];
            // The four side faces get no texture coordinates, so only front and back carry the UV
            // layout.
            AddVertex(points[0], normal);
            AddVertex(points[4], normal);
            AddVertex(points[5], normal);
            AddVertex(points[1], normal);

            //BOTTOM
            normal = normals[3];
            AddVertex(points[3], normal);
            AddVertex(points[2], normal);
            AddVertex(points[6], normal);
            AddVertex(points[7], normal);

            //LEFT
            normal = normals[4];
            AddVertex(points[4], normal);
            AddVertex(points[0], normal);
            AddVertex(points[3], normal);
            AddVertex(points[7], normal);

            //RIGHT
            normal = normals[5];
            AddVertex(points[1], normal);
            AddVertex(points[5], normal);
            AddVertex(points[6], normal);
            AddVertex(points[2], normal);

            RebuildBuffers(device);
        }

        /// <summary>
        /// Returns the eight corners in the order described above. With transform set, each corner
        /// goes through LocalTransform. With size (2,4,6), corner 0 is (-1,2,3) before
        /// transforming.
        /// </summary>
        public Vector3[] GetCorners(bool transform = false)
        {
            List<Vector3> points = new List<Vector3>();

            Vector3 halfSize = _size / 2;

            Vector3 aux = new Vector3(-halfSize.X, halfSize.Y, halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(halfSize.X, halfSize.Y, halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(halfSize.X, -halfSize.Y, halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(-halfSize.X, -halfSize.Y, halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(-halfSize.X, halfSize.Y, -halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(halfSize.X, halfSize.Y, -halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(halfSize.X, -halfSize.Y, -halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            aux = new Vector3(-halfSize.X, -halfSize.Y, -halfSize.Z);
            if (transform)
                aux = Vector3.TransformCoordinate(aux, LocalTransform);
            points.Add(aux);

            return points.ToArray();
        }

        public bool ContainsPoint(Vector3 point)
        {
            Vector3[] points = GetCorners();

            // Corners 0 and 4 differ only in Z, so the min and max give the Z range -hz..hz. The X
            // and Y bounds come from corners 0, 1 and 3.
            Vector3 px = Vector3.Minimize(points[0], points[4]);
            Vector3 py = Vector3.Maximize(points[0], points[4]);

            // The point is moved into the box's untransformed space with the inverse of
            // LocalTransform, so the corners need no transforming. For size (2,4,6), a local point
            // (0.5,-1,2) is inside; the bounds are inclusive.
            point = Vector3.TransformCoordinate(point, Matrix.Invert(LocalTransform));

            if (point.X >= px.X && point.X <= points[1].X &&
                point.Y >= points[3].Y && point.Y <= points[1].Y &&
                point.Z >= px.Z && point.Z <= py.Z)
            {
                return true;
            }

            return false;
        }

        public override void ExportState(GraphicsDevice device, RenderOptions options)
        {
            base.ExportState(device, options);
            // The texture is bound after the base state, and may be null, which draws untextured.
            device.Texture = _texture;
        }

        public override void ImportState(GraphicsDevice device, RenderOptions options)
        {
            // Clears the texture before the base restore, so the next object drawn does not
            // inherit this box's texture.
            device.Texture = null;
            base.ImportState(device, options);
        }

        #endregion

        #region Texture methods

        public override void SetTexture(string file, bool autoDelete)
        {
            base.SetTexture(file, autoDelete);

            // Only the path and delete flag are kept here. Dropping the texture makes LoadTexture
            // read the file on the next WriteVertices.
            _textureFile = file;
            _autoDeleteTexture = autoDelete;

            if (_texture != null)
                _texture.Dispose();
            _texture = null;

            SetChanged(true);
        }

        public override void SetTexture(Image image)
        {
            base.SetTexture(image);

            if (_textureBitmap != null)
                _textureBitmap.Dispose();
            _textureBitmap = null;

            // A null image removes the texture at once. A non-null image keeps the old texture
            // until LoadTexture replaces it.
            if (image == null)
            {
                if (_texture != null)
                    _texture.Dispose();
                _texture = null;

                SetChanged(true);
                return;
            }

            // The image is copied, so the caller keeps ownership of the Image passed in.
            _textureBitmap = new Bitmap(image);

            int maxSide = Math.Max(_textureBitmap.Size.Width, _textureBitmap.Size.Height);
            if (maxSide > 1024)
            {
                // Caps the longer side at 1024 and keeps the aspect ratio. 3000x1000 gives scale
                // 0.3413 and a 1024x341 bitmap after truncation.
                float scale = 1024f / maxSide;
                Bitmap resized = new Bitmap((int)(_textureBitmap.Width * scale), (int)(_textureBitmap.Height * scale));

                using (Graphics g = Graphics.FromImage(resized))
                {
                    // The white fill shows through wherever the source image is transparent.
                    g.Clear(Color.White);
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawImage(_textureBitmap, 0, 0, resized.Width, resized.Height);
                }

                _textureBitmap.Dispose();
                _textureBitmap = resized;
            }

            SetChanged(true);
        }

        private void LoadTexture(GraphicsDevice device)
        {
            // A file path takes precedence while no texture exists. This branch returns without
            // touching any pending bitmap.
            if (!string.IsNullOrEmpty(_textureFile) && _texture == null)
            {
                _texture = Texture.FromFile(GraphicsDevice.ExtractDevice(device), _textureFile);

                // With autoDelete, the source file is removed right after loading, so a later
                // reload from it is not possible.
                if (_autoDeleteTexture)
                    File.Delete(_textureFile);

                return;
            }

            if (_textureBitmap == null)
                return;

            try
            {
                // GetTempFileName creates an empty file. That is why both it and the suffixed PNG
                // copy are deleted after the upload.
                string tempBase = Path.GetTempFileName();
                string tempFile = tempBase + StringTable.ReadString(759);

                // The bitmap goes through a PNG file because the texture is created with
                // Texture.FromFile. The managed pool lets Direct3D restore it after a device
                // reset.
                _textureBitmap.Save(tempFile, ImageFormat.Png);

                if (_texture != null)
                    _texture.Dispose();
                _texture = null;

                // The old texture is already released at this point. A failure here leaves
                // _texture null, and the exception is swallowed by the empty catch.
                _texture = Texture.FromFile(GraphicsDevice.ExtractDevice(device), tempFile, Usage.None, Pool.Managed);

                File.Delete(tempFile);
                File.Delete(tempBase);
            }
            catch
            {
            }
            finally
            {
                // The bitmap is released whether or not the upload worked, so an image is tried
                // only once. If the upload fails, the texture is left as it was, or left as null
                // when the failure comes after the old one was released.
                if (_textureBitmap != null)
                    _textureBitmap.Dispose();
                _textureBitmap = null;
            }
        }

        #endregion
    }
}
