/*
 * Accumulates strings into a UTF-8 byte record, with each value escaped and followed by a
 * separator. The result is read out with ToBytes.
 */
namespace Licensing
{
    using System;
    using System.IO;
    using System.Text;

    internal sealed class RecordWriter
    {
        /// <summary>
        /// Written bytes collect in the buffer, result caches the bytes from ToBytes or SetBytes,
        /// and scratch is a reusable encoding area.
        /// </summary>
        internal System.IO.MemoryStream buffer;
        internal byte[] result;
        internal byte[] scratch = new byte[200];

        internal RecordWriter()
        {
            buffer = new System.IO.MemoryStream();
        }

        private static byte[] separatorBytes = System.Text.Encoding.UTF8.GetBytes(ByteHelper.Separator);
        private static byte[] emptyMarkerBytes = System.Text.Encoding.UTF8.GetBytes(StringTable.GetString2(25350));

        internal void WriteString(string value)
        {
            // Null is written as a separator alone, which SplitKeys reads back as an empty token
            // and turns into null.
            if (value == null)
            {
                buffer.Write(separatorBytes, 0, separatorBytes.Length);
                return;
            }

            // An empty string is written as the marker string, so it can be told apart from null
            // when read back.
            if (value.Length == 0)
            {
                buffer.Write(emptyMarkerBytes, 0, emptyMarkerBytes.Length);
                buffer.Write(separatorBytes, 0, separatorBytes.Length);
                return;
            }

            // A real one-character value equal to the marker is swapped for a substitute, which
            // SplitKeys maps back to the marker.
            if (value.Length == 1 && value == StringTable.GetString2(25350))
            {
                value = StringTable.GetString2(25353);
            }

            value = ByteHelper.Escape(value);
            int byteCount = System.Text.Encoding.UTF8.GetByteCount(value);
            if (byteCount > scratch.Length)
            {
                // Scratch grows to at least double its size. Example: from 200 bytes, a 300-byte
                // value grows it to 400, and a 500-byte value grows it to 500.
                scratch = new byte[System.Math.Max(byteCount, scratch.Length * 2)];
            }

            int count = System.Text.Encoding.UTF8.GetBytes(value, 0, value.Length, scratch, 0);
            buffer.Write(scratch, 0, count);
            buffer.Write(separatorBytes, 0, separatorBytes.Length);
        }

        internal byte[] ToBytes()
        {
            // Once computed or set, the cached array is returned on later calls, even if more
            // strings have been written since.
            if (result != null)
            {
                return result;
            }

            // A writer that never wrote anything yields null, not an empty array.
            if (buffer.Position == 0L)
            {
                return null;
            }

            result = buffer.ToArray();
            return result;
        }

        internal void SetBytes(byte[] data)
        {
            result = data;
        }
    }
}
