using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SlimDX.Direct3D9;

namespace Geometry
{
    /// <summary>
    /// Wraps a managed-pool index buffer sized for a given count of one index type; the twin of
    /// VertexStore.
    /// </summary>
    public sealed class IndexBuffer : IDisposable
    {
        public IndexBuffer(GraphicsDevice device, Type type, int count)
        {
            // The size is in bytes: 300 ushort indices take 600 bytes. Only ushort selects 16-bit
            // indices; any other type gives 32-bit.
            InternalBuffer = new SlimDX.Direct3D9.IndexBuffer(GraphicsDevice.ExtractDevice(device), count * Marshal.SizeOf(type), Usage.None, Pool.Managed, type == typeof(ushort));
            IndexCount = count;
        }

        public int IndexCount { get; private set; }

        public SlimDX.Direct3D9.IndexBuffer InternalBuffer { get; private set; }

        public void WriteData<T>(List<T> data) where T : struct
        {
            // Offset 0 and size 0 lock the whole buffer; the lock must be released before the
            // buffer is drawn.
            InternalBuffer.Lock(0, 0, LockFlags.None).WriteRange(data.ToArray());
            InternalBuffer.Unlock();
        }

        public void ReadData<T>(T[] data) where T : struct
        {
            InternalBuffer.Lock(0, 0, LockFlags.None).ReadRange(data, 0, data.Length);
            InternalBuffer.Unlock();
        }

        public void Dispose()
        {
            InternalBuffer.Dispose();
        }
    }
}
