using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Licensing
{
    /// <summary>
    /// Byte and text helpers of the licence code. Key texts use base32 (A-Z, 2-7); when read back,
    /// characters other than letters and digits are taken as separators and skipped.
    /// </summary>
    internal static class ByteHelper
    {
        private const string KeyAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        /// <summary>
        /// Ends every record written by RecordWriter; ShapeDataCache.SplitKeys splits on the same
        /// character.
        /// </summary>
        internal static readonly string Separator = "`";

        /// <summary>
        /// Marks a separator inside a record (ShapeDataCache.SplitKeys).
        /// </summary>
        private const string EscapeMark = "~";

        internal static bool IsNullOrEmpty(string text)
        {
            return text == null || text.Length == 0;
        }

        internal static bool IsNullOrEmpty(byte[] data)
        {
            return data == null || data.Length == 0;
        }

        internal static byte[] Copy(byte[] data)
        {
            return data == null ? null : (byte[])data.Clone();
        }

        /// <summary>
        /// True when both ranges exist and hold the same bytes.
        /// </summary>
        internal static bool BytesEqual(byte[] a, int offsetA, byte[] b, int offsetB, int count)
        {
            if (a == null || b == null || offsetA + count > a.Length || offsetB + count > b.Length)
                return false;
            for (int i = 0; i < count; i++)
                if (a[offsetA + i] != b[offsetB + i])
                    return false;
            return true;
        }

        internal static void SplitAt(byte[] data, out byte[] first, out byte[] second, int count)
        {
            first = new byte[count];
            second = new byte[data.Length - count];
            Buffer.BlockCopy(data, 0, first, 0, count);
            Buffer.BlockCopy(data, count, second, 0, second.Length);
        }

        internal static byte[] Concat(byte[][] parts)
        {
            int length = 0;
            foreach (byte[] part in parts)
                length += part.Length;
            byte[] result = new byte[length];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        /// <summary>
        /// Folds a digest to half its length by XOR of its two halves (MD5: 16 to 8 bytes).
        /// </summary>
        internal static byte[] Shorten(byte[] hash)
        {
            byte[] result = new byte[hash.Length / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = (byte)(hash[i] ^ hash[i + result.Length]);
            return result;
        }

        /// <summary>
        /// Undoes the server's scrambling of a reply in place: every byte is inverted.
        /// </summary>
        internal static void Unscramble(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)~data[i];
        }

        /// <summary>
        /// Bytes to key text (base32, no padding).
        /// </summary>
        internal static string ToText(byte[] data)
        {
            if (data == null)
                return null;
            StringBuilder text = new StringBuilder((data.Length * 8 + 4) / 5);
            int buffer = 0, bits = 0;
            foreach (byte b in data)
            {
                buffer = ((buffer << 8) | b) & 0xFFFF;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    text.Append(KeyAlphabet[(buffer >> bits) & 31]);
                }
            }
            if (bits > 0)
                text.Append(KeyAlphabet[(buffer << (5 - bits)) & 31]);
            return text.ToString();
        }

        /// <summary>
        /// Key text to bytes, ignoring case and separators; null when the text is null or holds a
        /// letter or digit outside the alphabet.
        /// </summary>
        internal static byte[] ToBytes(string text)
        {
            if (text == null)
                return null;
            System.IO.MemoryStream result = new System.IO.MemoryStream();
            int buffer = 0, bits = 0;
            foreach (char c in text)
            {
                if (!char.IsLetterOrDigit(c))
                    continue;
                int index = KeyAlphabet.IndexOf(char.ToUpperInvariant(c));
                if (index < 0)
                    return null;
                buffer = ((buffer << 5) | index) & 0xFFFF;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    result.WriteByte((byte)(buffer >> bits));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Puts separator between every group of groupSize characters: ("ABCDEFG", "-", 5) gives
        /// "ABCDE-FG".
        /// </summary>
        internal static string InsertSeparator(string text, string separator, int groupSize)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i += groupSize)
            {
                if (i > 0)
                    result.Append(separator);
                result.Append(text, i, Math.Min(groupSize, text.Length - i));
            }
            return result.ToString();
        }

        internal static string[] Split(string text, string[] separators)
        {
            return text.Split(separators, StringSplitOptions.None);
        }

        /// <summary>
        /// A registry key name for a text: the hex MD5 of its UTF-8 bytes.
        /// </summary>
        internal static string ToKeyName(string text)
        {
            byte[] hash = SecurityHelper.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty), 0x8003);
            return BitConverter.ToString(hash).Replace("-", string.Empty);
        }

        /// <summary>
        /// A name made of letters and digits only: the key text of the MD5 of the text when hashed,
        /// otherwise the text without its other characters.
        /// </summary>
        internal static string ToIdentifier(string text, bool hashed)
        {
            text = text ?? string.Empty;
            if (hashed)
                return ToText(SecurityHelper.ComputeHash(Encoding.UTF8.GetBytes(text), 0x8003));
            StringBuilder result = new StringBuilder();
            foreach (char c in text)
                if (char.IsLetterOrDigit(c))
                    result.Append(c);
            return result.ToString();
        }

        /// <summary>
        /// A wildcard pattern ('*' any text, '?' one character) as an anchored regular expression.
        /// </summary>
        internal static string ToPattern(string wildcard)
        {
            return "^" + Regex.Escape(wildcard).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
        }

        internal static string CombineUrl(string baseUrl, string action)
        {
            return baseUrl.TrimEnd('/') + "/" + action.TrimStart('/');
        }

        /// <summary>
        /// name=value pairs joined by '&amp;'; the values arrive already escaped (EscapeValue) or
        /// as Base64.
        /// </summary>
        internal static string BuildQuery(string[] names, string[] values)
        {
            StringBuilder query = new StringBuilder();
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                    query.Append('&');
                query.Append(names[i]).Append('=').Append(values[i]);
            }
            return query.ToString();
        }

        /// <summary>
        /// Marks each separator in a record so that SplitKeys keeps it in the token.
        /// </summary>
        internal static string Escape(string text)
        {
            return text.Replace(Separator, EscapeMark + Separator);
        }

        internal static string Unescape(string text)
        {
            return text.Replace(EscapeMark + Separator, Separator);
        }
    }
}
