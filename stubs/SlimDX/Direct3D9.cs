// Stand-in for SlimDX.Direct3D9: a plain device that draws nothing. Drawing, clearing and
// presenting do nothing and succeed; the device keeps the state the engine reads back
// (transforms, render states, material, viewport, lights, sampler states, textures, buffers' bytes).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace SlimDX.Direct3D9 {
    public enum TransformState { View, Projection, World }
    public enum RenderState {
        Lighting, AlphaBlendEnable, AlphaTestEnable, ZWriteEnable, FillMode, DepthBias, SlopeScaleDepthBias,
        SourceBlend, AlphaFunc, AlphaRef, BlendOperation, DestinationBlend, MultisampleAntialias,
        ScissorTestEnable, NormalizeNormals, DiffuseMaterialSource, SpecularMaterialSource, SpecularEnable,
        ColorVertex, CullMode
    }
    public enum FillMode { Wireframe = 2, Solid = 3 }
    public enum Blend { SourceAlpha = 5, InverseSourceAlpha = 6 }
    public enum Compare { GreaterEqual = 7 }
    public enum BlendOperation { Add = 1 }
    public enum TextureStage { ColorOperation, ColorArg1, ColorArg2, AlphaOperation, AlphaArg1, AlphaArg2 }
    public enum TextureArgument { Diffuse = 0, Texture = 2 }
    public enum TextureOperation { SelectArg1 = 2, BlendDiffuseAlpha = 12 }
    public enum SamplerState { MagFilter = 5, MinFilter = 6, SrgbTexture = 11 }
    public enum TextureFilter { Linear = 2 }
    public enum ColorSource { Material = 0 }
    public enum Cull { Clockwise = 2, Counterclockwise = 3 }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    public enum PrimitiveType { LineList = 2, LineStrip = 3, TriangleList = 4 }
    public enum Format { X8R8G8B8 = 22, D24S8 = 75, Index16 = 101 }
    public enum DeviceType { Hardware = 1 }
    public enum MultisampleType { None = 0, FourSamples = 4 }
    public enum SwapEffect { Discard = 1 }
    public enum PresentInterval { Immediate = unchecked((int)0x80000000) }
    public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    [Flags] public enum DeviceCaps { HWTransformAndLight = 0x10000 }
    public enum LightType { Directional = 3 }
    public enum Usage { None = 0, RenderTarget = 1 }
    public enum Pool { Default = 0, Managed = 1 }
    public enum LockFlags { None = 0 }
    public enum VertexFormat { None = 0 }
    public enum MeshFlags { Dynamic = 0x600 }
    public enum XFileFormat { Text = 1 }
    public enum ImageFileFormat { Jpg = 1, Png = 3 }
    public enum SpriteFlags { AlphaBlend = 16 }
    public enum FontWeight { Bold = 700 }
    public enum CharacterSet { Default = 1 }
    public enum Precision { Default = 0 }
    public enum FontQuality { Antialiased = 4 }
    public enum PitchAndFamily { Default = 0 }
    public enum DeclarationType { Float2 = 1, Float3 = 2, Color = 4, Unused = 17 }
    public enum DeclarationMethod { Default = 0 }
    public enum DeclarationUsage { Position = 0, Normal = 3, TextureCoordinate = 5, Color = 10 }

    public struct DisplayMode {
        public Format Format { get; set; }
    }

    public sealed class Capabilities {
        public DeviceCaps DeviceCaps { get; internal set; }
    }

    public sealed class AdapterInformation {
        public int Adapter { get; internal set; }
    }

    public sealed class AdapterCollection {
        public AdapterInformation DefaultAdapter { get; } = new AdapterInformation();
    }

    /// <summary>One adapter with a 32-bit display, 4x multisampling and hardware transform and lighting.</summary>
    public sealed class Direct3D : ComObject {
        public AdapterCollection Adapters { get; } = new AdapterCollection();

        public DisplayMode GetAdapterDisplayMode(int adapter) => new DisplayMode { Format = Format.X8R8G8B8 };

        public bool CheckDeviceMultisampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed,
                                               MultisampleType multisampleType, out int qualityLevels) {
            // Always reports support with one quality level, whatever the type, format or adapter;
            // Direct3D answers for the real hardware and can refuse.
            qualityLevels = 1;
            return true;
        }

        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType) =>
            new Capabilities { DeviceCaps = DeviceCaps.HWTransformAndLight };
    }

    public class PresentParameters {
        public int BackBufferCount { get; set; }
        public Format BackBufferFormat { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public bool Windowed { get; set; }
        public SwapEffect SwapEffect { get; set; }
        public Format AutoDepthStencilFormat { get; set; }
        public bool EnableAutoDepthStencil { get; set; }
        public PresentInterval PresentationInterval { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
        public MultisampleType Multisample { get; set; }
        public int MultisampleQuality { get; set; }
    }

    public struct Viewport {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinZ { get; set; }
        public float MaxZ { get; set; }
    }

    public struct Material {
        public Color4 Diffuse { get; set; }
        public Color4 Ambient { get; set; }
        public Color4 Specular { get; set; }
        public Color4 Emissive { get; set; }
        public float Power { get; set; }
    }

    public struct Light {
        public LightType Type { get; set; }
        public Color4 Diffuse { get; set; }
        public Color4 Specular { get; set; }
        public Vector3 Direction { get; set; }
    }

    public struct ExtendedMaterial {
        public Material MaterialD3D { get; set; }
    }

    public struct VertexElement {
        public VertexElement(short stream, short offset, DeclarationType type, DeclarationMethod method, DeclarationUsage usage, byte usageIndex) {
            Stream = stream; Offset = offset; Type = type; Method = method; Usage = usage; UsageIndex = usageIndex;
        }

        public static VertexElement VertexDeclarationEnd => new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);

        public short Stream { get; }
        public short Offset { get; }
        public DeclarationType Type { get; }
        public DeclarationMethod Method { get; }
        public DeclarationUsage Usage { get; }
        public byte UsageIndex { get; }
    }

    public sealed class VertexDeclaration : ComObject {
        /// <summary>
        /// The elements are ignored and not checked, while Direct3D validates the declaration and
        /// fails on a bad one.
        /// </summary>
        public VertexDeclaration(Device device, VertexElement[] elements) { }
    }

    /// <summary>A vertex buffer whose bytes live in memory; Lock gives a stream over them.</summary>
    public sealed class VertexBuffer : ComObject {
        private readonly byte[] _data;

        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool) { _data = new byte[sizeInBytes]; }

        /// <summary>Offset 0 and size 0 lock the whole buffer.</summary>
        public DataStream Lock(int offset, int size, LockFlags flags) => Buffers.Lock(_data, offset, size);
        public Result Unlock() => new Result();
    }

    /// <summary>An index buffer whose bytes live in memory; Lock gives a stream over them.</summary>
    public sealed class IndexBuffer : ComObject {
        private readonly byte[] _data;

        public IndexBuffer(Device device, int sizeInBytes, Usage usage, Pool pool, bool sixteenBit) { _data = new byte[sizeInBytes]; }

        /// <summary>Offset 0 and size 0 lock the whole buffer.</summary>
        public DataStream Lock(int offset, int size, LockFlags flags) => Buffers.Lock(_data, offset, size);
        public Result Unlock() => new Result();
    }

    internal static class Buffers {
        internal static DataStream Lock(byte[] data, int offset, int size) {
            if (offset < 0 || size < 0 || offset + size > data.Length) { throw new ArgumentOutOfRangeException(nameof(size)); }
            return new DataStream(data, offset, size == 0 ? data.Length - offset : size);
        }
    }

    public abstract class BaseTexture : ComObject { }

    /// <summary>A texture that remembers only its size.</summary>
    public sealed class Texture : BaseTexture {
        private readonly int _width, _height;

        public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool) {
            _width = Math.Max(width, 1);
            _height = Math.Max(height, 1);
        }

        public Surface GetSurfaceLevel(int level) => new Surface(Math.Max(_width >> level, 1), Math.Max(_height >> level, 1));

        public static Texture FromFile(Device device, string fileName) => FromFile(device, fileName, Usage.None, Pool.Managed);

        /// <summary>Takes the image's size when System.Drawing can read it, 1x1 otherwise.</summary>
        public static Texture FromFile(Device device, string fileName, Usage usage, Pool pool) {
            if (!File.Exists(fileName)) { throw new FileNotFoundException("Texture file not found.", fileName); }
            Size size = new Size(1, 1);
            try {
                using (Image image = Image.FromFile(fileName)) { size = image.Size; }
            }
            catch (Exception) { }
            return new Texture(device, size.Width, size.Height, 1, usage, Format.X8R8G8B8, pool);
        }
    }

    /// <summary>A surface of a given size; its content is never drawn, so it is blank.</summary>
    public sealed class Surface : ComObject {
        internal Surface(int width, int height) { Width = width; Height = height; }

        internal int Width { get; }
        internal int Height { get; }

        /// <summary>Writes a blank image of the surface's size (the rectangle is not applied), black and opaque as an X8R8G8B8 back buffer is.</summary>
        public static Result ToFile(Surface surface, string fileName, ImageFileFormat format, Rectangle rectangle) {
            using (var bitmap = new Bitmap(surface.Width, surface.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                bitmap.Save(fileName, format == ImageFileFormat.Jpg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
            return new Result();
        }
    }

    public sealed class Sprite : ComObject {
        public Sprite(Device device) { }

        public Matrix Transform { get; set; } = Matrix.Identity;

        public Result Begin(SpriteFlags flags) => new Result();
        public Result End() => new Result();
        public Result OnLostDevice() => new Result();
        public Result OnResetDevice() => new Result();
    }

    public sealed class Font : ComObject {
        public Font(Device device, int height, int width, FontWeight weight, int mipLevels, bool italic, CharacterSet characterSet,
                    Precision precision, FontQuality quality, PitchAndFamily pitchAndFamily, string faceName) { }

        /// <summary>Draws nothing; returns 0, the height of the text drawn.</summary>
        public int DrawString(Sprite sprite, string text, int x, int y, Color4 color) => 0;
        public Result OnLostDevice() => new Result();
        public Result OnResetDevice() => new Result();
    }

    /// <summary>The device: keeps its state, draws nothing.</summary>
    public sealed class Device : ComObject {
        private readonly Dictionary<TransformState, Matrix> _transforms = new Dictionary<TransformState, Matrix>();
        private readonly Dictionary<RenderState, int> _renderStates = new Dictionary<RenderState, int>();
        private readonly Dictionary<int, Light> _lights = new Dictionary<int, Light>();
        private readonly Dictionary<(int, SamplerState), int> _samplerStates = new Dictionary<(int, SamplerState), int>();
        private readonly Dictionary<int, BaseTexture> _textures = new Dictionary<int, BaseTexture>();
        private readonly Dictionary<int, Surface> _renderTargets = new Dictionary<int, Surface>();
        private PresentParameters _presentParameters;

        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags,
                      params PresentParameters[] presentParameters) {
            Reset(presentParameters);
        }

        public Material Material { get; set; }
        public Viewport Viewport { get; set; }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexFormat VertexFormat { get; set; }

        /// <summary>Like Direct3D, a reset sets every state back to its default.</summary>
        public Result Reset(params PresentParameters[] presentParameters) {
            _presentParameters = presentParameters[0];
            _transforms.Clear();
            _renderStates.Clear();
            _lights.Clear();
            _samplerStates.Clear();
            _textures.Clear();
            _renderTargets.Clear();
            SetRenderState(RenderState.Lighting, true);
            SetRenderState(RenderState.ZWriteEnable, true);
            SetRenderState(RenderState.FillMode, FillMode.Solid);
            SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            Material = new Material();
            Viewport = new Viewport { Width = _presentParameters.BackBufferWidth, Height = _presentParameters.BackBufferHeight, MaxZ = 1f };
            Indices = null;
            VertexDeclaration = null;
            VertexFormat = VertexFormat.None;
            return new Result();
        }

        public Matrix GetTransform(TransformState state) => _transforms.TryGetValue(state, out Matrix m) ? m : Matrix.Identity;
        public Result SetTransform(TransformState state, Matrix value) { _transforms[state] = value; return new Result(); }

        public Result SetRenderState(RenderState state, int value) { _renderStates[state] = value; return new Result(); }
        public Result SetRenderState(RenderState state, bool value) => SetRenderState(state, value ? 1 : 0);
        public Result SetRenderState(RenderState state, float value) => SetRenderState(state, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        public Result SetRenderState<T>(RenderState state, T value) where T : struct => SetRenderState(state, Convert.ToInt32(value));

        /// <summary>Reads a state back as bool, float (its bits), int or an enum, as Direct3D stores them all as one DWORD.</summary>
        public T GetRenderState<T>(RenderState state) where T : struct {
            // A state never set reads 0 here. Direct3D gives each state its own default instead,
            // e.g. SourceBlend starts as One and ColorVertex as true.
            _renderStates.TryGetValue(state, out int value);
            if (typeof(T) == typeof(bool)) { return (T)(object)(value != 0); }
            if (typeof(T) == typeof(float)) { return (T)(object)BitConverter.ToSingle(BitConverter.GetBytes(value), 0); }
            if (typeof(T).IsEnum) { return (T)Enum.ToObject(typeof(T), value); }
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public Light GetLight(int index) => _lights.TryGetValue(index, out Light light) ? light : new Light();
        public Result SetLight(int index, Light light) { _lights[index] = light; return new Result(); }
        /// <summary>
        /// The enable flag is neither kept nor applied; in Direct3D it switches the light on or
        /// off.
        /// </summary>
        public Result EnableLight(int index, bool enable) => new Result();

        public BaseTexture GetTexture(int sampler) => _textures.TryGetValue(sampler, out BaseTexture texture) ? texture : null;
        public Result SetTexture(int sampler, BaseTexture texture) { _textures[sampler] = texture; return new Result(); }

        public Result SetRenderTarget(int index, Surface target) { _renderTargets[index] = target; return new Result(); }
        public Surface GetBackBuffer(int swapChain, int index) =>
            new Surface(Math.Max(_presentParameters.BackBufferWidth, 1), Math.Max(_presentParameters.BackBufferHeight, 1));

        /// <summary>
        /// Texture stage states are dropped and cannot be read back; Direct3D keeps and applies
        /// them.
        /// </summary>
        public Result SetTextureStageState(int stage, TextureStage type, TextureArgument value) => new Result();
        public Result SetTextureStageState(int stage, TextureStage type, TextureOperation value) => new Result();
        public int GetSamplerState(int sampler, SamplerState type) => _samplerStates.TryGetValue((sampler, type), out int value) ? value : 0;
        public Result SetSamplerState(int sampler, SamplerState type, TextureFilter value) { _samplerStates[(sampler, type)] = (int)value; return new Result(); }
        /// <summary>
        /// The stream binding is not kept; in Direct3D it sets the vertex buffer that later draws
        /// read.
        /// </summary>
        public Result SetStreamSource(int stream, VertexBuffer streamData, int offsetInBytes, int stride) => new Result();

        public Result BeginScene() => new Result();
        public Result EndScene() => new Result();
        public Result Clear(ClearFlags flags, Color4 color, float zdepth, int stencil) => new Result();
        public Result Present() => new Result();
        public Result Present(Rectangle sourceRectangle, Rectangle destinationRectangle, IntPtr windowOverride) => new Result();
        public Result DrawPrimitives(PrimitiveType primitiveType, int startIndex, int primitiveCount) => new Result();
        public Result DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertexIndex, int minimumVertexIndex, int numberOfVertices,
                                            int startIndex, int primitiveCount) => new Result();
        public Result DrawUserPrimitives<T>(PrimitiveType primitiveType, int primitiveCount, T[] data) where T : struct => new Result();
        public Result DrawIndexedUserPrimitives<S, T>(PrimitiveType primitiveType, int minimumVertexIndex, int vertexCount, int primitiveCount,
                                                      S[] indexData, Format indexDataFormat, T[] vertexData, int vertexStride)
            where S : struct where T : struct => new Result();
    }
}
