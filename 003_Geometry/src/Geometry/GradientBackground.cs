/*
 * Draws a full-screen quad whose colour blends between four corner colours, placed at the back of
 * the depth range. Render rebuilds the six vertices from the viewport's client size on every call,
 * switches to an orthographic camera, draws with lighting off, and then restores the previous view
 * and projection. The colour setters only clear the IsPrepared flag through Prepare. Render does
 * not read that flag and sets it back to true.
 */
using SlimDX;
using ValviVan.GaltaRa.Types;
using System.Drawing;

namespace Geometry
{
    /// <summary>
    /// Фон с градиентной заливкой по углам, который выводится на весь экран
    /// </summary>
    sealed class GradientBackground:ValviVan.GaltaRa.SceneObject
    {        
        #region Private

        /// <summary>
        /// Сохранённая предыдущая матрица преобразования координат 3D->2D
        /// </summary>
        Matrix matrixView_old;

        /// <summary>
        /// Сохранённая предыдущая матрица перспективного преобразования
        /// </summary>
        Matrix matrixProj_old;

        /// <summary>
        /// Готов ли объект к выводу?
        /// </summary>
        bool _isPrepared = false;

        /// <summary>
        /// Цвет верхнего левого угла
        /// </summary>
        Color _topLeftColor= Color.FromArgb(255, 236, 245, 255);

        /// <summary>
        /// Цвет верхнего правого угла
        /// </summary>
        Color _topRightColor = Color.FromArgb(255, 236, 245, 255);

        /// <summary>
        /// Цвет нижнего левого угла
        /// </summary>
        Color _bottomLeftColor = Color.FromArgb(255, 0, 114, 188);

        /// <summary>
        /// Цвет нижнего правого угла
        /// </summary>
        Color _bottomRightColor = Color.FromArgb(255, 0, 114, 188);

        /// <summary>
        /// Two triangles of a TriangleList make the quad, so the two corners shared by both
        /// triangles are stored twice.
        /// </summary>
        VertexPcnt[] vertices = new VertexPcnt[6];

        #endregion Private

        #region Public


        /// <summary>
        /// Keeps the default light-top, blue-bottom colours and excludes the background from
        /// selection.
        /// </summary>
        public GradientBackground()
        {
            _id = "#(В объекте)";
            _isSelectable = false;
        }

        /// <summary>
        /// ctor
        /// </summary>
        public GradientBackground(Color bottomColor, Color topColor)
        {
            // Both top corners share one colour and both bottom corners share the other, which
            // gives a vertical gradient. Only the colours and the flag are set here.
            _topRightColor = _topLeftColor = topColor;
            _bottomRightColor = _bottomLeftColor = bottomColor;
            IsPrepared = false;
        }

        /// <summary>
        /// Готов ли объект к выводу?
        /// </summary>
        public bool IsPrepared
        {
            get { return _isPrepared; }
            private set { _isPrepared = value; }
        }

        /// <summary>
        /// Each corner setter marks the object as not prepared, so the new colour is included when
        /// the quad is next built.
        /// </summary>
        public Color TopRightColor
        {
            get
            {
                return _topRightColor;
            }
            set
            {
                _topRightColor = value;
                this.Prepare(true);
            }

        }

        public Color BottomRightColor
        {
            get
            {
                return _bottomRightColor;
            }
            set
            {
                _bottomRightColor = value;
                this.Prepare(true);
            }
        }

        public Color TopLeftColor
        {
            get
            {
                return _topLeftColor;
            }
            set
            {
                _topLeftColor = value;
                this.Prepare(true);
            }
        }

        public Color BottomLeftColor
        {
            get
            {
                return _bottomLeftColor;
            }
            set
            {
                _bottomLeftColor = value;
                this.Prepare(true);
            }
        }

        /// <summary>
        /// With true the quad is built again on the next Render.
        /// </summary>
        private void Prepare(bool again)
        {
            // Prepare(true) clears the flag and Prepare(false) sets it.
            IsPrepared = !again;
        }

        #endregion Public

        #region Overriding

        public override void Render(GraphicsDevice device, RenderOptions viewport)
        {
            // Without a device or viewport nothing is drawn and no transform is changed.
            if (device == null || viewport == null) return;

            float viewportWidth, viewportHeight;

            // The coordinates are half extents. For example, an 800x600 client area gives x in
            // -400..400 and y in -300..300, which exactly fills the 800x600 orthographic volume
            // centred on the origin.
            viewportWidth = viewport.ClientSize.Width / 2.0f;
            viewportHeight = viewport.ClientSize.Height / 2.0f;

            // All vertices lie at z = -3000. The triangles are TL-TR-BR and BR-BL-TL.
            vertices[0] = new VertexPcnt(new Vector3(-viewportWidth, viewportHeight, -3000), _topLeftColor.ToArgb());
            vertices[1] = new VertexPcnt(new Vector3(viewportWidth, viewportHeight, -3000), _topRightColor.ToArgb());
            vertices[2] = new VertexPcnt(new Vector3(viewportWidth, -viewportHeight, -3000), _bottomRightColor.ToArgb());
            vertices[3] = new VertexPcnt(new Vector3(viewportWidth, -viewportHeight, -3000), _bottomRightColor.ToArgb());
            vertices[4] = new VertexPcnt(new Vector3(-viewportWidth, -viewportHeight, -3000), _bottomLeftColor.ToArgb());
            vertices[5] = new VertexPcnt(new Vector3(-viewportWidth, viewportHeight, -3000), _topLeftColor.ToArgb());

            IsPrepared = true;

            // World is set to identity so the vertex positions are used as given. Only view and
            // projection are saved for restoring.
            device.WorldTransform = Matrix.Identity;
            matrixProj_old = device.ProjectionTransform;
            matrixView_old = device.ViewTransform;

            // The camera sits at the origin looking down -Z with Y up, so the quad plane is at
            // distance 3000, the far limit of the 0..3000 depth range.
            device.ViewTransform = Matrix.LookAtRH(new Vector3(0, 0, 0), new Vector3(0, 0, -3000), Vector3.UnitY);
            device.ProjectionTransform = Matrix.OrthoRH(viewport.ClientSize.Width, viewport.ClientSize.Height, 0, 3000);

            // Vertices are described by a declaration rather than a fixed-function format, so
            // VertexFormat is cleared.
            device.InternalDevice.VertexDeclaration = device.VertexDeclarationPCNT;
            device.InternalDevice.VertexFormat = SlimDX.Direct3D9.VertexFormat.None;
            
            // Lighting is turned off so the per-vertex colours appear unchanged. Afterwards
            // lighting and the saved camera matrices are restored so that later objects use the
            // scene camera.
            device.LightingEnabled = false;
            device.InternalDevice.DrawUserPrimitives<VertexPcnt>(SlimDX.Direct3D9.PrimitiveType.TriangleList, 2, vertices);
            device.LightingEnabled = true;
            device.ViewTransform = matrixView_old;
            device.ProjectionTransform = matrixProj_old;

        } // Render


        #endregion Overriding

    } // class GradientBackground

} // namespace Geometry
