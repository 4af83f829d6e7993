using System;
using System.Drawing;
using System.Runtime.InteropServices;
using SlimDX;
using SlimDX.Direct3D9;
using ValviVan.GaltaRa.Types;
using Color=System.Drawing.Color;
using Font=SlimDX.Direct3D9.Font;
using Matrix=SlimDX.Matrix;
using Vector3=SlimDX.Vector3;
using Viewport=SlimDX.Direct3D9.Viewport;

namespace
Geometry {
    /// <summary>
    /// Provides a context for Direct3D rending operations.
    /// </summary>
    public sealed class
GraphicsDevice : IDisposable {
        #region Public members
        /// <summary>
        /// Gets a <see cref="VertexDeclaration"/> for shapes which contain
        /// positions, colors, and normal vectors, and are mappped by
        /// 2D textures.
        /// </summary>
        public VertexDeclaration
VertexDeclarationPCNT { get; private set; }
        /// <summary>
        /// Gets a description of multisampling and display settings.
        /// </summary>
        public PresentParameters
PresentParameters { get; private set; }
        /// <summary>
        /// Gets an internal representation of the device.
        /// </summary>
        public SlimDX.Direct3D9.Device
InternalDevice { get; private set; }
        public static Vector3
LightDirection0 = new Vector3(1f, 0f, 0f);
        public static Vector3
LightDirection1 = new Vector3(0f, -1f, 0f);
        public static Vector3
LightDirection2 = new Vector3(0f, 0f, -1f);
        public static Color4
Light0Diffuse = new Color4(0.48235294f, 0.3803922f, 0.2039216f);
        public static Color4
Light1Diffuse = new Color4(1f, 0.9607844f, 0.8078432f);
        public static Color4
Light2Diffuse = new Color4(0.3231373f, 0.3607844f, 0.3937255f);
        public static Color4
Light3Diffuse = new Color4(0.9647059f, 0.9647059f, 0.9647059f);
        public static Color4
Light0Specular = new Color4(1, 0.9607844f, 0.8078432f);
        public static Color4
Light1Specular = new Color4(0, 0, 0);
        public static Color4
Light2Specular = new Color4(0.3231373f, 0.3607844f, 0.3937255f);
        public static Color4
Light3Specular = new Color4(1, 0.9607844f, 0.8078432f);
        /// <summary>
        /// Gets or sets the World transformation matrix.
        /// </summary>
        public Matrix
WorldTransform {
            get { return InternalDevice.GetTransform(TransformState.World); }
            set { InternalDevice.SetTransform(TransformState.World, value); }
        }
        /// <summary>
        /// Gets or sets the View transformation matrix.
        /// </summary>
        public Matrix
ViewTransform {
            get { return InternalDevice.GetTransform(TransformState.View); }
            set { InternalDevice.SetTransform(TransformState.View, value); }
        }
        /// <summary>
        /// Gets or sets the Projection transformation matrix.
        /// </summary>
        public Matrix
ProjectionTransform {
            get { return InternalDevice.GetTransform(TransformState.Projection); }
            set { InternalDevice.SetTransform(TransformState.Projection, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether lighting is enabled.
        /// </summary>
        public bool
LightingEnabled {
            get { return InternalDevice.GetRenderState<bool>(RenderState.Lighting); }
            set { InternalDevice.SetRenderState(RenderState.Lighting, value); }
        }
        /// <summary>
        /// Gets or sets the current texture.
        /// </summary>
        public BaseTexture
Texture {
            get { return InternalDevice.GetTexture(0); }
            set { InternalDevice.SetTexture(0, value); }
        }
        /// <summary>
        /// Gets or sets the ambient factor of the material.
        /// </summary>
        public Color4
AmbientColor {
            get { return InternalDevice.Material.Ambient; }
            set {
                // Assigning the whole struct is the only way to update one field on the device.
                _fixedFunctionMaterial.Ambient = value;
                InternalDevice.Material = _fixedFunctionMaterial;
            }
        }
        /// <summary>
        /// Gets or sets the diffuse factor of the material.
        /// </summary>
        public Color4
DiffuseColor {
            get { return InternalDevice.Material.Diffuse; }
            set {
                _fixedFunctionMaterial.Diffuse = value;
                InternalDevice.Material = _fixedFunctionMaterial;
            }
        }
        /// <summary>
        /// Gets or sets the specular factor of the material.
        /// </summary>
        public Color4
SpecularColor {
            get { return InternalDevice.Material.Specular; }
            set {
                _fixedFunctionMaterial.Specular = value;
                // Power 16 is set whenever the specular color changes. A specular color needs a
                // power before it gives a visible highlight.
                _fixedFunctionMaterial.Power = 16;
                InternalDevice.Material = _fixedFunctionMaterial;
            }
        }
        /// <summary>
        /// Gets or sets the alpha value of the material's diffuse factor.
        /// </summary>
        public float
DiffuseAlpha {
            get { return InternalDevice.Material.Diffuse.Alpha; }
            set {
                _fixedFunctionMaterial.Diffuse = new Color4(value,
                                                            _fixedFunctionMaterial.Diffuse.Red,
                                                            _fixedFunctionMaterial.Diffuse.Green,
                                                            _fixedFunctionMaterial.Diffuse.Blue);
                InternalDevice.Material = _fixedFunctionMaterial;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether onscreen shapes are transparent.
        /// </summary>
        public bool
AlphaBlending {
            get { return InternalDevice.GetRenderState<bool>(RenderState.AlphaBlendEnable); }
            set {
                // While blending, depth writes are off, so a transparent surface doesn't hide
                // surfaces drawn after it. Alpha testing is on too, so nearly invisible pixels are
                // dropped outright.
                if (value) {
                    InternalDevice.SetRenderState(RenderState.AlphaBlendEnable, true);
                    InternalDevice.SetRenderState(RenderState.AlphaTestEnable, true);
                    InternalDevice.SetRenderState(RenderState.ZWriteEnable, false);
                }
                else {
                    InternalDevice.SetRenderState(RenderState.AlphaBlendEnable, false);
                    InternalDevice.SetRenderState(RenderState.AlphaTestEnable, false);
                    InternalDevice.SetRenderState(RenderState.ZWriteEnable, true);
                }
            }
        }
        /// <summary>
        /// Gets or sets the way polygons are rendered.
        /// </summary>
        public FillMode
PolygonFillMode {
            get { return InternalDevice.GetRenderState<FillMode>(RenderState.FillMode); }
            set { InternalDevice.SetRenderState(RenderState.FillMode, value); }
        }
        /// <summary>
        /// Gets or sets the depth bias; setting it also sets the slope-scaled depth bias.
        /// </summary>
        public float
DepthBias {
            get { return InternalDevice.GetRenderState<float>(RenderState.DepthBias); }
            set {
                // One value feeds both the constant and the slope-scaled depth bias.
                InternalDevice.SetRenderState(RenderState.DepthBias, value);
                InternalDevice.SetRenderState(RenderState.SlopeScaleDepthBias, value);
            }
        }
        /// <summary>
        /// Gets or sets visible screen area.
        /// </summary>
        public Viewport
DeviceViewport {
            get { return InternalDevice.Viewport; }
            set { InternalDevice.Viewport = value; }
        }
        /// <summary>
        /// Sets the source of indices when rendering.
        /// </summary>
        public IndexBuffer
ActiveIndexBuffer {
            // Write-only: the wrapper's underlying buffer is bound as the index source.
            set { InternalDevice.Indices = value.InternalBuffer; }
        }
        #endregion Public members

        #region Event members
        /// <summary>
        /// Occurs after a Device is created.
        /// </summary>
        /// <remarks>
        /// Subscribe to this event so that all required objects may be recreated after a Device is recreated.
        /// </remarks>
        public event EventHandler<EventArgs> DeviceCreated {
            // This is a lock-free update: the new delegate list is published only if no other
            // thread has changed the field since it was read, otherwise the loop retries with the
            // newer list.
            add {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onCreate;
                do {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Combine(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onCreate, modified, initial);
                }
                    while (current != initial);
            }
            // Same compare-and-swap retry as add. Removing a handler that was never added leaves
            // the list unchanged.
            remove {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onCreate;
                while (true) {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Remove(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onCreate, modified, initial);
                    if (current == initial) break;
                }
            }
        }
        /// <summary>
        /// Occurs when a Device is being dipsosed.
        /// </summary>
        /// <remarks>
        /// Subscribe to this event so that all required objects may be properly disposed after the Device is disposed.
        /// </remarks>
        public event EventHandler<EventArgs> Disposing {
            add {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onDispose;
                while (true) {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Combine(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onDispose, modified, initial);
                    if (current == initial) break;
                }
            }
            remove {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onDispose;
                while (true) {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Remove(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onDispose, modified, initial);
                    if (current == initial) break;
                }
            }
        }
        /// <summary>
        /// Occurs after a Device is reset.
        /// </summary>
        public event EventHandler<EventArgs> DeviceReset {
            add {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onResetDevice;
                do {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Combine(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onResetDevice, modified, initial);
                }
                    while (current != initial);
            }
            remove {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onResetDevice;
                while (true) {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Remove(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onResetDevice, modified, initial);
                    if (current == initial) break;
                }
            }
        }
        /// <summary>
        /// Occurs before a Device is reset.
        /// </summary>
        public event EventHandler<EventArgs> Resizing {
            add {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onResetting;
                do {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Combine(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onResetting, modified, initial);
                }
                    while (current != initial);
            }
            remove {
                EventHandler<EventArgs> initial;
                EventHandler<EventArgs> current = _onResetting;
                while (true) {
                    initial = current;
                    EventHandler<EventArgs> modified = (EventHandler<EventArgs>)Delegate.Remove(initial, value);
                    current = System.Threading.
                        Interlocked.CompareExchange(ref _onResetting, modified, initial);
                    if (current == initial) break;
                }
            }
        }
        #endregion Event members

        #region Private members
        private static GraphicsDevice
_device;
        private static int
_usageCount;
        private readonly Font
_font;
        private readonly Sprite
_textSprite;
        private Material
_fixedFunctionMaterial;
        private EventHandler<EventArgs> _onCreate;
        private EventHandler<EventArgs> _onDispose;
        private EventHandler<EventArgs> _onResetDevice;
        private EventHandler<EventArgs> _onResetting;

        private GraphicsDevice(IntPtr window, int width, int height) {
            using (Direct3D direct3D = new Direct3D()) {
                DisplayMode displayMode = direct3D.GetAdapterDisplayMode(0);
                int quality;
                // This reports how many quality levels 4x multisampling supports. Valid levels run
                // from 0 to that count minus 1.
                bool qualitySuppported = direct3D.CheckDeviceMultisampleType(0, DeviceType.Hardware, displayMode.Format, true, MultisampleType.FourSamples, out quality);
                // Both back buffer sides are held to at least 1, because Direct3D rejects a
                // zero-sized buffer, as from a minimized window.
                PresentParameters = new PresentParameters {
                    BackBufferCount = 1,
                    BackBufferFormat = displayMode.Format,
                    BackBufferWidth = Math.Max(width, 1),
                    BackBufferHeight = Math.Max(height, 1),
                    Windowed = true,
                    SwapEffect = SwapEffect.Discard,
                    AutoDepthStencilFormat = Format.D24S8,
                    EnableAutoDepthStencil = true,
                    PresentationInterval = PresentInterval.Immediate,
                    DeviceWindowHandle = window
                };
                if (qualitySuppported) {
                    PresentParameters.Multisample = MultisampleType.FourSamples;
                    // The highest supported quality level, one less than the reported count.
                    // Example: a count of 3 gives level 2.
                    PresentParameters.MultisampleQuality = quality - 1;
                }
                // Software vertex processing is the fallback. Hardware transform and lighting is
                // used only when the adapter reports it.
                CreateFlags createFlags = CreateFlags.SoftwareVertexProcessing;
                DeviceCaps capabilities = direct3D.GetDeviceCaps(direct3D.Adapters.DefaultAdapter.Adapter, DeviceType.Hardware).DeviceCaps;
                if ((capabilities & DeviceCaps.HWTransformAndLight) > 0) {
                    createFlags = CreateFlags.HardwareVertexProcessing;
                }
                InternalDevice = new SlimDX.Direct3D9.
                    Device(direct3D, 0, DeviceType.Hardware, window, createFlags, PresentParameters);
                // The font is created once per device, and Resize keeps it alive across resets.
                _font = new SlimDX.Direct3D9.
                    Font(InternalDevice, 14, 0, FontWeight.Bold, 0, false, CharacterSet.Default, Precision.Default, FontQuality.Antialiased, PitchAndFamily.Default, StringTable.ReadString(2802));
                _textSprite = new SlimDX.Direct3D9.
                    Sprite(InternalDevice);
                // The declaration's layout comes from VertexPcnt.VertexElements and has to match
                // the vertices in the bound stream.
                VertexDeclarationPCNT = new VertexDeclaration(InternalDevice, VertexPcnt.VertexElements);
                ApplyRenderStates();
            }
            if (_onCreate != null) {
                _onCreate(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Configures the underlying resources.
        /// </summary>
        internal void ApplyRenderStates() {
            // These blend settings give the usual "over" blend: result = source * alpha +
            // destination * (1 - alpha). Example: alpha 0.25 keeps 75% of what was already drawn.
            InternalDevice.SetRenderState(RenderState.SourceBlend, SlimDX.Direct3D9.Blend.SourceAlpha);
            InternalDevice.SetRenderState(RenderState.AlphaFunc, Compare.GreaterEqual);
            // With GreaterEqual, pixels whose alpha is below 8 out of 255 (about 3%) are discarded
            // when alpha testing is on.
            InternalDevice.SetRenderState(RenderState.AlphaRef, 0x08);
            InternalDevice.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            InternalDevice.SetRenderState(RenderState.DestinationBlend, SlimDX.Direct3D9.Blend.InverseSourceAlpha);
            InternalDevice.SetTextureStageState(0, TextureStage.ColorArg1, TextureArgument.Texture);
            InternalDevice.SetTextureStageState(0, TextureStage.ColorArg2, TextureArgument.Diffuse);
            // Color comes from the texture alone. Alpha mixes texture and diffuse alpha by the
            // diffuse alpha.
            InternalDevice.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg1);
            InternalDevice.SetTextureStageState(0, TextureStage.AlphaArg1, TextureArgument.Texture);
            InternalDevice.SetTextureStageState(0, TextureStage.AlphaArg2, TextureArgument.Diffuse);
            InternalDevice.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.BlendDiffuseAlpha);
            InternalDevice.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
            InternalDevice.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
            InternalDevice.SetRenderState(RenderState.FillMode, FillMode.Solid);
            InternalDevice.SetRenderState(RenderState.MultisampleAntialias, true);
            // Drawing is clipped to the scissor rectangle.
            InternalDevice.SetRenderState(RenderState.ScissorTestEnable, true);
            // Normals are renormalized after transformation, so a scaled world matrix doesn't
            // brighten or darken the lighting.
            InternalDevice.SetRenderState(RenderState.NormalizeNormals, true);
            // Diffuse and specular come from the material, not from vertex colors, even though
            // vertex color is enabled.
            InternalDevice.SetRenderState(RenderState.DiffuseMaterialSource, ColorSource.Material);
            InternalDevice.SetRenderState(RenderState.SpecularMaterialSource, ColorSource.Material);
            InternalDevice.SetRenderState(RenderState.SpecularEnable, true);
            InternalDevice.SetRenderState(RenderState.ColorVertex, true);
            // Counterclockwise triangles are culled, so front faces must be wound clockwise as
            // seen by the camera.
            InternalDevice.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            // Material is a value type, so a copy of the device material is kept. The color
            // setters change this copy and write it back whole, which keeps the fields they don't
            // touch.
            _fixedFunctionMaterial = InternalDevice.Material;
            SetupLights();
        }
        /// <summary>
        /// Releases managed resources exposed by the class.
        /// </summary>
        public void Dispose() {
            // Each Acquire must be matched by one Dispose. The device and its objects are released
            // only when the last user lets go, and the Disposing listeners run first, while the
            // device is still valid.
            if (System.Threading.Interlocked.Decrement(ref _usageCount) == 0) {
                if (_onDispose != null) {
                    _onDispose(this, EventArgs.Empty);
                }
                DisposeObjects();
                InternalDevice.Dispose();
                // Cleared so that later calls through this instance fail on null.
                InternalDevice = null;
            }
        }

        /// <summary>
        /// These objects belong to the device and are released before the device itself.
        /// </summary>
        private void DisposeObjects() {
            _font.Dispose();
            _textSprite.Dispose();
            VertexDeclarationPCNT.Dispose();
        }
        /// <summary>
        /// Gets the shared device, creating it on first use. Further
        /// calls return the same device and only add to its usage count.
        /// </summary>
        /// <param name="window">Handle of the window to render into.</param>
        /// <param name="width">Width of the back buffer.</param>
        /// <param name="height">Height of the back buffer.
        ///</param>
        /// <returns>
        /// The shared <see cref="GraphicsDevice"/> object.
        /// </returns>
        public static GraphicsDevice Acquire(IntPtr window, int width, int height) {
            // Only the first caller creates the device. Later callers share it, and their window
            // and size arguments are ignored.
            if (System.Threading.Interlocked.Increment(ref _usageCount) == 1) {
                _device = new GraphicsDevice(window, width, height);
            }
            return _device;
        }
        /// <summary>
        /// Resets the device with the specified resolution.
        /// </summary>
        /// <param name="width">The virtual width of the window, which is used to
        /// determine the aspect ratio of render operations.</param>
        /// <param name="height">The virtual height of the window, which is used to determine the aspect ratio of render operations.</param>
        public void
Resize(int width, int height) {
            // Listeners hear this before the reset so they can release their own default-pool
            // resources. If any such resource is still alive, Reset fails.
            if (_onResetting != null) {
                _onResetting(this, EventArgs.Empty);
            }
            // The back buffer only ever grows: each side keeps the larger of its current and
            // requested size. Example: at 800x600, Resize(640, 480) keeps 800x600, and
            // Resize(1024, 500) gives 1024x600. The viewport, not the buffer, then decides the
            // visible area.
            PresentParameters.BackBufferWidth = Math.Max(PresentParameters.BackBufferWidth, width);
            PresentParameters.BackBufferHeight = Math.Max(PresentParameters.BackBufferHeight, height);
            // Direct3D 9 cannot reset a device while default-pool resources are alive, so the font
            // and sprite must release theirs before Reset and rebuild them after it.
            if (_font != null) {
                _font.OnLostDevice();
            }
            if (_textSprite != null) {
                _textSprite.OnLostDevice();
            }
            // Reset discards every render state, texture stage state, light and material, so the
            // device configuration must be applied again straight after.
            InternalDevice.Reset(PresentParameters);
            ApplyRenderStates();
            if (_font != null) {
                _font.OnResetDevice();
            }
            if (_textSprite != null) {
                _textSprite.OnResetDevice();
            }
            // Raised only after the device, font and sprite are usable again, so listeners can
            // recreate their resources against the reset device.
            if (_onResetDevice != null) {
                _onResetDevice(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Presents the back buffer to the display.
        /// </summary>
        /// <returns>A <see cref="Result"/> object.
        ///</returns>
        public Result Present() {
            return InternalDevice.Present();
        }
        /// <summary>
        /// Presents the back buffer to the display.
        /// </summary>
        /// <param name="source">The source region.</param>
        /// <param name="destination">The destination region.</param>
        /// <param name="windowOverride">Overrides the window handle of the displayed
        ///region.</param>
        /// <returns>A <see cref="Result"/> object.</returns>
        public Result Present(Rectangle source, Rectangle destination, IntPtr windowOverride) {
            return InternalDevice.Present(source, destination, windowOverride);
        }
        /// <summary>
        /// Prepares fixed function transformation and lighting.
        /// </summary>
        public void SetupLights() {
            // Four fixed directional lights, in slots 0 to 3. They are enabled below and lighting
            // is switched on.
            InternalDevice.SetLight(0, new Light {
                Diffuse = Light0Diffuse,
                Direction = LightDirection0,
                Type = SlimDX.Direct3D9.LightType.Directional,
                Specular = Light0Specular
            });

            InternalDevice.SetLight(1, new Light {
                Diffuse = Light1Diffuse,
                Direction = LightDirection1,
                Type = SlimDX.Direct3D9.LightType.Directional,
                Specular = Light1Specular
            });

            InternalDevice.SetLight(2, new Light {
                Diffuse = Light2Diffuse,
                Direction = LightDirection2,
                Type = SlimDX.Direct3D9.LightType.Directional,
                Specular = Light2Specular
            });

            // Light 3 points opposite to light 0, so the side facing away from light 0 is lit too.
            InternalDevice.SetLight(3, new Light {
                Diffuse = Light3Diffuse,
                Direction = -LightDirection0,
                Type = SlimDX.Direct3D9.LightType.Directional,
                Specular = Light3Specular
            });

            InternalDevice.EnableLight(0, true);
            InternalDevice.EnableLight(1, true);
            InternalDevice.EnableLight(2, true);
            InternalDevice.EnableLight(3, true);

            // The LightingEnabled setter also makes the lighting state part of the setup that
            // Resize applies again.
            LightingEnabled = true;
            AmbientColor = (Color4)Color.White;
            SpecularColor = (Color4)Color.White;
        }
        /// <summary>
        /// Use Direct3D9 to set up the light directions. Do this to
        /// move the lights in the scene.
        /// </summary>
        /// <param name="worldViewTransform">Matrix applied to the light directions.
        ///</param>
        public void TransformLights(Matrix worldViewTransform) {
            // The base directions are transformed, never the lights' current directions, so
            // repeated calls don't compound.
            Vector3 Light1TransformedDirection = Vector3.
                TransformNormal(LightDirection0, worldViewTransform);
            Vector3 Light2TransformedDirection = Vector3.
                TransformNormal(LightDirection1, worldViewTransform);
            Vector3 Light3TransformedDirection = Vector3.
                TransformNormal(LightDirection2, worldViewTransform);
            // Light directions are renormalized because the transform can change their length.
            Light1TransformedDirection.Normalize();
            Light2TransformedDirection.Normalize();
            Light3TransformedDirection.Normalize();

            // Each light is read back so that its colors and type stay as set, and only its
            // direction changes.
            Light firstLight = InternalDevice.GetLight(0);
            firstLight.Direction = Light1TransformedDirection;
            InternalDevice.SetLight(0, firstLight);

            Light secondLight = InternalDevice.GetLight(1);
            secondLight.Direction = Light2TransformedDirection;
            InternalDevice.SetLight(1, secondLight);

            Light thirdLight = InternalDevice.GetLight(2);
            thirdLight.Direction = Light3TransformedDirection;
            InternalDevice.SetLight(2, thirdLight);

            // This keeps light 3 opposite to light 0 after the transform.
            Light fourthLight = InternalDevice.GetLight(3);
            fourthLight.Direction = -Light1TransformedDirection;
            InternalDevice.SetLight(3, fourthLight);

            // Ambient and specular are set back to white, and the specular power with them.
            AmbientColor = (Color4)Color.White;
            SpecularColor = (Color4)Color.White;
        }
        /// <summary>
        /// Retrieves an internal representation of the device.
        /// </summary>
        /// <param name="device">A <see cref="GraphicsDevice"/> object.</param>
        /// <returns>A <see cref="SlimDX.Direct3D9.Device"/> object.</returns>
        public static SlimDX.Direct3D9.
            Device ExtractDevice(GraphicsDevice device) {
            return device.InternalDevice;
        }

        #endregion Private members

        #region Drawing members
        /// <summary>
        /// Renders a flat rectangle with text.
        /// </summary>
        /// <param name="text">Text to display.</param>
        /// <param name="position">Position of the text.</param>
        /// <param name="size">Virtual size of the text.</param>
        /// <param name="fontColor">Text color.</param>
        public void DrawText(string text, Vector3 position, Size size, Color fontColor) {
            // The sprite batch must be open for DrawString and closed afterwards. Alpha blending
            // lets the antialiased glyph edges blend with the scene.
            _textSprite.Begin(SpriteFlags.AlphaBlend);
            float widthScale, heightScale;
            // The text is scaled from its virtual size to the viewport. Example: a 1024-pixel-wide
            // viewport with a size of 512 doubles the width.
            widthScale = (float)DeviceViewport.Width / (float)size.Width;
            heightScale = (float)InternalDevice.Viewport.Height / (float)size.Height;
            // With row vectors, scaling is applied before translation, so position is given in
            // viewport pixels and is not scaled.
            _textSprite.Transform = Matrix.Scaling(widthScale, heightScale, 1f) * Matrix.
                Translation(position.X, position.Y, 0f);
            _font.DrawString(_textSprite, text, 0, 0, (Color4)fontColor);
            _textSprite.End();
        }

        public void EndFrame() {
            InternalDevice.EndScene();
        }

        /// <summary>
        /// Drawing calls must come between BeginFrame and EndFrame, and Present comes after
        /// EndFrame.
        /// </summary>
        public void BeginFrame() {
            InternalDevice.BeginScene();
        }

        public void ClearScreen(Color color) {
            // Depth is cleared to 1, the far plane, so any drawn surface passes the depth test.
            // Stencil is cleared to 0.
            InternalDevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, (Color4)color,
                                      1f, 0);
        }

        public void SetVertexBuffer(VertexStore buffer) {
            // The stride is the marshalled size of the vertex type and must match the vertex
            // declaration in use.
            InternalDevice.SetStreamSource(0, buffer.InternalBuffer, 0, Marshal.SizeOf(buffer.Type));
        }

        public void DrawIndexed(PrimitiveType primitiveType, int baseVertexIndex, int minVertexIndex, int vertexCount, int startIndex, int primitiveCount) {
            InternalDevice.DrawIndexedPrimitives(primitiveType, baseVertexIndex, minVertexIndex, vertexCount, startIndex, primitiveCount);
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount) {
            InternalDevice.DrawPrimitives(primitiveType, startIndex, primitiveCount);
        }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, int minVertexNumber, int vertexCount, int primitiveCount, ushort[] indexData, SlimDX.Direct3D9.
            Format indexDataFormat, T[] vertexStreamZeroData, int vertexStreamZeroStride) where T : struct {
            // Indices are 16-bit, so one call can address at most 65,536 vertices.
            InternalDevice.DrawIndexedUserPrimitives<ushort, T>(primitiveType, minVertexNumber, vertexCount, primitiveCount, indexData, indexDataFormat, vertexStreamZeroData, vertexStreamZeroStride);
        }
        #endregion Drawing members
    }
}
