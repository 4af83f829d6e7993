using System;
using System.IO;
using System.Windows.Forms;
using ValviVan.GaltaRa;
using ValviVan.GaltaRa.Types;

namespace Geometry
{
    /// <summary>
    /// The Windows Forms control that shows a scene. On first use it takes the shared device for
    /// its window and makes its scene; each paint renders one frame of that scene.
    /// </summary>
    public class RenderOptions : UserControl
    {
        private GraphicsDevice _device;
        private Scene _scene;

        public RenderOptions()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque, true);
        }

        /// <summary>
        /// The scene shown in this control.
        /// </summary>
        public Scene Scene
        {
            get
            {
                if (_scene == null)
                {
                    _device = GraphicsDevice.Acquire(Handle, ClientSize.Width, ClientSize.Height);
                    if (AppServices.Current == null)
                        AppServices.Current = new ResourceContext(_device, ContentDirectory);
                    _scene = new Scene(this, _device);
                }
                return _scene;
            }
        }

        /// <summary>
        /// The folder of the engine's assembly.
        /// </summary>
        public string AssemblyPath
        {
            get { return GetAssemblyDirectory(); }
        }

        /// <summary>
        /// The folder the models' meshes are read from.
        /// </summary>
        public string ContentDirectory
        {
            get { return Path.Combine(GetAssemblyDirectory(), "Content"); }
        }

        public ResourceContext ContentManager
        {
            get { return AppServices.Current; }
        }

        public static string GetDataDirectory()
        {
            return Path.Combine(GetAssemblyDirectory(), "Data");
        }

        /// <summary>
        /// Where the assembly was loaded from, also when it runs from a shadow copy.
        /// </summary>
        private static string GetAssemblyDirectory()
        {
            return Path.GetDirectoryName(new Uri(typeof(RenderOptions).Assembly.CodeBase).LocalPath);
        }

        /// <summary>
        /// Draws one frame: the scene into the viewport of the client area, then presents it. A
        /// load in progress ends with the first frame that shows it.
        /// </summary>
        public void Render()
        {
            if (_scene == null || ClientSize.Width == 0 || ClientSize.Height == 0)
                return;
            _device.BeginFrame();
            _device.DeviceViewport = _scene.Viewport;
            _scene.RenderFrame(this);
            _device.EndFrame();
            _device.Present(ClientRectangle, ClientRectangle, Handle);
            _scene.SceneObjects.IsLoading = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Render();
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            if (_device != null)
                _device.Resize(ClientSize.Width, ClientSize.Height);
            base.OnClientSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _scene != null)
            {
                _scene.Dispose();
                _scene = null;
            }
            base.Dispose(disposing);
        }
    }
}
