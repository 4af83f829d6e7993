/*
 * Holds two bit buffers and provides the length-prefixed field format shared with PayloadReader:
 * each field is a 2-byte length followed by its bytes. Payloads start with a 3-byte header that
 * readers skip.
 */
namespace Licensing {
    using System;

    internal class ForwardParameters : FlagState {
        internal readonly BitBuffer primary;
        internal readonly BitBuffer secondary;
        internal ForwardParameters(Boolean isPrivate, BitBuffer primary, BitBuffer secondary) : base(isPrivate) {
            this.primary = primary;
            this.secondary = secondary;
        }

        internal BitBuffer Primary => this.primary;
        internal BitBuffer Secondary => this.secondary;

        /// <summary>
        /// Returns the offset just past the written field; for example, 3 bytes written at offset 3
        /// fill offsets 3 to 7 and return 8. A field must be under 32768 bytes for its length to
        /// fit the Int16 prefix.
        /// </summary>
        internal static Int32 WriteField(Byte[] data, Byte[] buffer, Int32 offset) {
            Byte[] bytes = new Byte[2];
            bytes = BitConverter.GetBytes((Int16) data.Length);
            bytes.CopyTo(buffer, offset);
            offset += 2;
            data.CopyTo(buffer, offset);
            offset += data.Length;
            return offset;
        }

        /// <summary>
        /// Advances offset past the prefix and the data, so successive calls walk the fields in
        /// order.
        /// </summary>
        internal static Byte[] ReadField(Byte[] buffer, ref Int32 offset) {
            Int32 num = BitConverter.ToInt16(buffer, offset);
            offset += 2;
            Byte[] dest = new Byte[num];
            Array.Copy(buffer, offset, dest, 0, num);
            offset += num;
            return dest;
        }

        /// <summary>
        /// Reads only the first two fields after the header, the layout EncodePublic writes.
        /// </summary>
        internal static ForwardParameters Parse(Byte[] payload) {
            Int32 startIndex = 3;
            Byte[] data = ReadField(payload, ref startIndex);
            Byte[] data2 = ReadField(payload, ref startIndex);
            return new ForwardParameters(false, new BitBuffer(1, data), new BitBuffer(1, data2));
        }
    }
}
