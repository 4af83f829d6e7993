/*
 * Holds eight bit buffers and converts them to and from byte arrays. EncodePrivate writes all
 * eight fields and EncodePublic writes two, each after a 3-byte header, in the field format of
 * ForwardParameters. Parse reads back the eight-field form, and ParseKeyBlob builds an instance
 * from a binary key blob at a given offset.
 */
namespace Licensing {
    using System;
    using System.Security.Cryptography;
    using static Licensing.StringTable;

    internal sealed class PayloadReader : ForwardParameters {
        private readonly BitBuffer modulus;
        private readonly BitBuffer exponent;
        private readonly BitBuffer privateExponent;
        private readonly BitBuffer p;
        private readonly BitBuffer q;
        private readonly BitBuffer inverseQ;
        internal PayloadReader(BitBuffer primary, BitBuffer modulus, BitBuffer secondary, BitBuffer exponent, BitBuffer privateExponent, BitBuffer p, BitBuffer q, BitBuffer inverseQ) : base(true, primary, secondary) {
            this.modulus = modulus;
            this.exponent = exponent;
            this.privateExponent = privateExponent;
            this.p = p;
            this.q = q;
            this.inverseQ = inverseQ;
        }

        /// <summary>
        /// Header byte 0 is 1 here and 0 in EncodePublic. Bytes 1 and 2 hold the bit length of
        /// privateExponent, and the eight fields follow in constructor order.
        /// </summary>
        internal Byte[] EncodePrivate() {
            Byte[] array = this.primary.ToByteArray();
            Byte[] array2 = this.secondary.ToByteArray();
            Byte[] array3 = this.modulus.ToByteArray();
            Byte[] array4 = this.exponent.ToByteArray();
            Byte[] array5 = this.privateExponent.ToByteArray();
            Byte[] array6 = this.p.ToByteArray();
            Byte[] array7 = this.q.ToByteArray();
            Byte[] array8 = this.inverseQ.ToByteArray();
            // 19 is the 3 header bytes plus a 2-byte length prefix for each of the eight fields.
            Byte[] array9 = new Byte[19 + array.Length + array2.Length + array3.Length + array4.Length + array5.Length + array6.Length + array7.Length + array8.Length];
            array9[0] = 1;
            Byte[] bytes = BitConverter.GetBytes((Int16) this.privateExponent.BitLength);
            bytes.CopyTo(array9, 1);
            Int32 offset = 3;
            offset = ForwardParameters.WriteField(array, array9, offset);
            offset = ForwardParameters.WriteField(array2, array9, offset);
            offset = ForwardParameters.WriteField(array3, array9, offset);
            offset = ForwardParameters.WriteField(array4, array9, offset);
            offset = ForwardParameters.WriteField(array5, array9, offset);
            offset = ForwardParameters.WriteField(array6, array9, offset);
            offset = ForwardParameters.WriteField(array7, array9, offset);
            offset = ForwardParameters.WriteField(array8, array9, offset);
            return array9;
        }

        /// <summary>
        /// Writes only primary and secondary, yet still stores privateExponent's bit length in the
        /// header. Its output can therefore be read by ForwardParameters.Parse.
        /// </summary>
        internal Byte[] EncodePublic() {
            Byte[] array = this.primary.ToByteArray();
            Byte[] array2 = this.secondary.ToByteArray();
            // 7 is the 3 header bytes plus two 2-byte length prefixes.
            Byte[] array3 = new Byte[array.Length + array2.Length + 7];
            array3[0] = 0;
            Byte[] bytes = BitConverter.GetBytes((Int16) this.privateExponent.BitLength);
            bytes.CopyTo(array3, 1);
            Int32 offset = 3;
            offset = ForwardParameters.WriteField(array, array3, offset);
            offset = ForwardParameters.WriteField(array2, array3, offset);
            return array3;
        }

        /// <summary>
        /// Skips the 3-byte header without reading it and expects the eight fields in the order
        /// EncodePrivate writes them.
        /// </summary>
        internal static PayloadReader Parse(Byte[] payload) {
            Int32 startIndex = 3;
            Byte[] data = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data2 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data3 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data4 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data5 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data6 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data7 = ForwardParameters.ReadField(payload, ref startIndex);
            Byte[] data8 = ForwardParameters.ReadField(payload, ref startIndex);
            return new PayloadReader(new BitBuffer(1, data), new BitBuffer(1, data2), new BitBuffer(1, data3), new BitBuffer(1, data4), new BitBuffer(1, data5), new BitBuffer(1, data6), new BitBuffer(1, data7), new BitBuffer(1, data8));
        }

        /// <summary>
        /// Assembles four bytes with the lowest address as the least significant byte; for example,
        /// bytes 00 04 00 00 give 1024.
        /// </summary>
        private static Int32 ReadInt32(Byte[] buffer, Int32 offset) {
            return buffer[offset + 3] << 24 | buffer[offset + 2] << 16 | buffer[offset + 1] << 8 | buffer[offset];
        }

        private static UInt32 ReadUInt32(Byte[] buffer, Int32 offset) {
            return (UInt32) buffer[offset + 3] << 24 | (UInt32) buffer[offset + 2] << 16 | (UInt32) buffer[offset + 1] << 8 | buffer[offset];
        }

        private static Byte[] TrimLeadingZeros(Byte[] data) {
            for (Int32 i = 0; i < data.Length; i++)
                if (data[i] != 0) {
                    Byte[] array = new Byte[data.Length - i];
                    Buffer.BlockCopy(data, i, array, 0, array.Length);
                    return array;
                }

            return null;
        }

        /// <summary>
        /// Reads a header, then a bit length, then fields laid out back to back and sized from that
        /// length. Each field is reversed after copying, which flips its byte order. A null blob or
        /// an offset past the end throws before parsing. Any other failure, including a header
        /// mismatch or a read past the end, surfaces as a CryptographicException that wraps the
        /// cause.
        /// </summary>
        internal static PayloadReader ParseKeyBlob(Byte[] blob, Int32 offset) {
            if (blob == null) throw new ArgumentNullException(GetString2(25918));
            if (offset >= blob.Length) throw new ArgumentException(GetString2(25927));
            try {
                // The first four bytes and the 32-bit value at offset 8 must match these constants
                // exactly.
                if (blob[offset] != 7 || blob[offset + 1] != 2 || blob[offset + 2] != 0 || blob[offset + 3] != 0 || ReadUInt32(blob, offset + 8) != 843141970u) throw new CryptographicException(GetString2(25964));
                // The bit length at offset 12 sets every later field size.
                Int32 num = ReadInt32(blob, offset + 12);
                Byte[] dst = new Byte[4];
                // The 4 bytes at offset 16 are a field of fixed size, independent of the bit
                // length.
                Buffer.BlockCopy(blob, offset + 16, dst, 0, 4);
                Array.Reverse(dst);
                Int32 position = offset + 20;
                // Full-size fields are bitLength/8 bytes and half-size fields half that. For 1024
                // bits that is 128 and 64 bytes, so all the fields after the 20-byte header span
                // 128 + 5×64 + 128 = 596 bytes.
                Int32 num2 = num >> 3;
                Byte[] array = new Byte[num2];
                Buffer.BlockCopy(blob, position, array, 0, num2);
                Array.Reverse(array);
                position += num2;
                Int32 num3 = num2 >> 1;
                Byte[] src = new Byte[num3];
                Buffer.BlockCopy(blob, position, src, 0, num3);
                Array.Reverse(src);
                position += num3;
                Byte[] dst2 = new Byte[num3];
                Buffer.BlockCopy(blob, position, dst2, 0, num3);
                Array.Reverse(dst2);
                position += num3;
                Byte[] dst3 = new Byte[num3];
                Buffer.BlockCopy(blob, position, dst3, 0, num3);
                Array.Reverse(dst3);
                position += num3;
                Byte[] dst4 = new Byte[num3];
                Buffer.BlockCopy(blob, position, dst4, 0, num3);
                Array.Reverse(dst4);
                position += num3;
                Byte[] dst5 = new Byte[num3];
                Buffer.BlockCopy(blob, position, dst5, 0, num3);
                Array.Reverse(dst5);
                position += num3;
                Byte[] dst6 = new Byte[num2];
                // The final full-size field is copied only when this bound check passes; otherwise
                // it stays a zero-filled array of the same size.
                if (position + num2 + offset <= blob.Length) {
                    Buffer.BlockCopy(blob, position, dst6, 0, num2);
                    Array.Reverse(dst6);
                }

                // The argument order places the first full-size field in primary, the 4-byte field
                // in modulus, the final field in secondary, and the five half-size fields in the
                // remaining slots in blob order.
                return new PayloadReader(new BitBuffer(1, array), new BitBuffer(1, dst), new BitBuffer(1, dst6), new BitBuffer(1, src), new BitBuffer(1, dst2), new BitBuffer(1, dst3), new BitBuffer(1, dst4), new BitBuffer(1, dst5));
            }
            catch (Exception ex) {
                throw new CryptographicException(GetString2(26003), ex);
            }
        }

        internal BitBuffer Modulus => this.modulus;
        /// <summary>
        /// Each accessor returns the field named in its body, not a field matching its own name; P,
        /// for example, returns the value stored as exponent.
        /// </summary>
        internal BitBuffer P => this.exponent;
        internal BitBuffer Q => this.privateExponent;
        internal BitBuffer DP => this.p;
        internal BitBuffer DQ => this.q;
        internal BitBuffer QInv => this.inverseQ;
    }
}
