// Stand-in for SlimDX's base types: Result, ComObject and DataStream (a real stream over a byte
// buffer, reading and writing structs by marshalling), plus the SlimDX.Windows namespace.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX {
    /// <summary>The outcome of a call; the stand-in never fails, so every value is success.</summary>
    public struct Result { }

    /// <summary>Base of the Direct3D objects; nothing native is held, so Dispose releases nothing.</summary>
    public abstract class ComObject : IDisposable {
        public void Dispose() { }
    }

    /// <summary>A stream over a window of a byte array (a locked buffer's memory).</summary>
    public class DataStream : Stream {
        private readonly byte[] _buffer;
        private readonly int _start, _length;
        private long _position;

        internal DataStream(byte[] buffer, int offset, int count) {
            _buffer = buffer;
            _start = offset;
            _length = count;
        }

        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => true;
        public override long Length => _length;

        public override long Position {
            get { return _position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override long Seek(long offset, SeekOrigin origin) {
            long target = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? _position + offset : _length + offset;
            if (target < 0 || target > _length) { throw new ArgumentOutOfRangeException(nameof(offset)); }
            return _position = target;
        }

        public override int Read(byte[] buffer, int offset, int count) {
            int n = (int)Math.Min(count, _length - _position);
            Array.Copy(_buffer, _start + _position, buffer, offset, n);
            _position += n;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count) {
            Reserve(count);
            Array.Copy(buffer, offset, _buffer, _start + _position, count);
            _position += count;
        }

        public override void Flush() { }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        /// <summary>Reads one struct at the current position and moves past it.</summary>
        public T Read<T>() where T : struct {
            int size = Marshal.SizeOf(typeof(T));
            if (_position + size > _length) { throw new EndOfStreamException(); }
            T value = ReadAt<T>(_start + (int)_position);
            _position += size;
            return value;
        }

        /// <summary>Reads up to <paramref name="count"/> structs into the array; returns how many were read.</summary>
        public int ReadRange<T>(T[] data, int offset, int count) where T : struct {
            int size = Marshal.SizeOf(typeof(T));
            int n = (int)Math.Min(count, (_length - _position) / size);
            for (int i = 0; i < n; i++) {
                data[offset + i] = ReadAt<T>(_start + (int)_position);
                _position += size;
            }
            return n;
        }

        /// <summary>Writes the structs at the current position; they must fit in the stream.</summary>
        public unsafe void WriteRange<T>(T[] data) where T : struct {
            int size = Marshal.SizeOf(typeof(T));
            Reserve((long)size * data.Length);
            fixed (byte* p = _buffer) {
                foreach (T item in data) {
                    Marshal.StructureToPtr(item, (IntPtr)(p + _start + _position), false);
                    _position += size;
                }
            }
        }

        private unsafe T ReadAt<T>(int index) where T : struct {
            fixed (byte* p = _buffer) {
                return (T)Marshal.PtrToStructure((IntPtr)(p + index), typeof(T));
            }
        }

        private void Reserve(long count) {
            if (_position + count > _length) { throw new EndOfStreamException("The data does not fit in the stream."); }
        }
    }
}

namespace SlimDX.Windows {
    /// <summary>Only the namespace is imported by the project; nothing in it is used.</summary>
    public static class MessagePump { }
}
