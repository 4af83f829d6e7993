/*
 * Wraps a Direct3D9 vertex buffer and copies arrays of structs into and out of it. The buffer's
 * size is the marshalled size of one vertex type times a vertex count. Construction also changes
 * the shared device's vertex declaration and vertex format, so creating a store affects later
 * draws on that device. Each read or write locks the whole buffer, copies from offset zero and
 * unlocks again. Dispose releases only the buffer.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Geometry
{
    public sealed class VertexStore : IDisposable
    {
        private readonly GraphicsDevice device;
        private int vertexCount;
        private Type vertexType;
        private VertexBuffer buffer;

        /// <summary>
        /// The size in bytes is count times Marshal.SizeOf(type). For example, 100 vertices of a
        /// 32-byte struct give a 3200-byte buffer. Pool.Managed has Direct3D keep a system-memory
        /// copy, so the contents survive a device reset.
        /// </summary>
        public VertexStore(GraphicsDevice graphicsDevice, Type type, VertexElement[] elements, int count)
        {
            device = graphicsDevice;
            InternalBuffer = new VertexBuffer(GraphicsDevice.ExtractDevice(device), count * Marshal.SizeOf(type), Usage.None, VertexFormat.None, Pool.Managed);
            // These assignments set state on the device that every store shares, not on this
            // buffer.
            device.InternalDevice.VertexDeclaration = graphicsDevice.VertexDeclarationPCNT;
            device.InternalDevice.VertexFormat = VertexFormat.None;
            VertexCount = count;
            Type = type;
        }

        public int VertexCount
        {
            get
            {
                return vertexCount;
            }
            private set
            {
                vertexCount = value;
            }
        }

        public Type Type
        {
            get
            {
                return vertexType;
            }
            private set
            {
                vertexType = value;
            }
        }

        public VertexBuffer InternalBuffer
        {
            get
            {
                return buffer;
            }
            private set
            {
                buffer = value;
            }
        }

        /// <summary>
        /// The device is only borrowed from the caller, so it is left alone here.
        /// </summary>
        public void Dispose()
        {
            InternalBuffer.Dispose();
        }

        /// <summary>
        /// The list is first copied to an array by ToArray and then written like the array
        /// overload, starting at the buffer's first byte. The data has to fit in the size chosen at
        /// construction.
        /// </summary>
        public void WriteData<T>(List<T> data) where T : struct
        {
            InternalBuffer.Lock(0, 0, LockFlags.None).WriteRange(data.ToArray());
            InternalBuffer.Unlock();
        }

        public void WriteData<T>(T[] data) where T : struct
        {
            InternalBuffer.Lock(0, 0, LockFlags.None).WriteRange(data);
            InternalBuffer.Unlock();
        }

        /// <summary>
        /// The caller allocates the array, and its length sets how many vertices are read from the
        /// start of the buffer.
        /// </summary>
        public void ReadData<T>(T[] data) where T : struct
        {
            SlimDX.DataStream stream = InternalBuffer.Lock(0, 0, LockFlags.None);
            stream.ReadRange(data, 0, data.Length);
            InternalBuffer.Unlock();
        }
    }
}
