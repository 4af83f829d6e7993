using System;
using System.Numerics;
using System.Security.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Immutable signed big integer over System.Numerics.BigInteger, with the operations the RSA
    /// classes call. Byte arrays are big-endian; Mod and ModPow give results in [0, m).
    /// </summary>
    internal sealed class BitBuffer : IComparable<BitBuffer>
    {
        /// <summary>
        /// One shared instance is enough because instances are immutable.
        /// </summary>
        internal static readonly BitBuffer One = new BitBuffer(BigInteger.One);

        private readonly BigInteger value;

        private BitBuffer(BigInteger value)
        {
            this.value = value;
        }

        /// <summary>
        /// sign is -1, 0 or 1; magnitude is the unsigned big-endian value.
        /// </summary>
        internal BitBuffer(int sign, byte[] magnitude)
        {
            if (sign < -1 || sign > 1)
                throw new FormatException("Invalid sign value");
            // The extra top byte stays zero so BigInteger reads the reversed bytes as
            // non-negative. For example, {0x80} becomes {0x80, 0x00}, which is 128 and not -128.
            byte[] little = new byte[magnitude.Length + 1];
            for (int i = 0; i < magnitude.Length; i++)
                little[i] = magnitude[magnitude.Length - 1 - i];
            BigInteger m = new BigInteger(little);
            // Sign 0 is accepted only with a zero magnitude. An empty magnitude reads as zero.
            if (sign == 0 && !m.IsZero)
                throw new FormatException("Zero sign with non-zero magnitude");
            value = sign < 0 ? -m : m;
        }

        /// <summary>
        /// A random probable prime of exactly bitLength bits.
        /// </summary>
        internal BitBuffer(int bitLength, int certainty, RNGCryptoServiceProvider random)
        {
            if (bitLength < 2)
                throw new ArithmeticException("bitLength < 2");
            // Example: bitLength 10 gives 2 bytes and excess 6. The mask 0x03 keeps the low two
            // bits of the first byte, and 0x02 sets bit 9, so every candidate has exactly 10 bits.
            byte[] bytes = new byte[(bitLength + 7) / 8];
            int excess = bytes.Length * 8 - bitLength;
            while (true)
            {
                random.GetBytes(bytes);
                bytes[0] &= (byte)(0xFF >> excess);
                bytes[0] |= (byte)(0x80 >> excess);
                // Setting the lowest bit makes every candidate odd. The loop runs until one passes
                // the test.
                bytes[bytes.Length - 1] |= 1;
                BitBuffer candidate = new BitBuffer(1, bytes);
                if (candidate.IsProbablePrime(certainty))
                {
                    value = candidate.value;
                    return;
                }
            }
        }

        internal static BitBuffer ValueOf(long value)
        {
            return new BitBuffer(new BigInteger(value));
        }

        internal int BitLength
        {
            get
            {
                // Bits of the value without its sign, as in two's complement.
                byte[] bytes = (value.Sign < 0 ? -value - 1 : value).ToByteArray();
                // ToByteArray is little-endian, so zero bytes are dropped from the end. For
                // example, 255 gives {0xFF, 0x00}, which leaves top 0 and 8 bits. Zero and -1 both
                // give 0.
                int top = bytes.Length - 1;
                while (top >= 0 && bytes[top] == 0)
                    top--;
                if (top < 0)
                    return 0;
                int bits = 8 * top;
                for (int b = bytes[top]; b != 0; b >>= 1)
                    bits++;
                return bits;
            }
        }

        internal BitBuffer Add(BitBuffer other)
        {
            return new BitBuffer(value + other.value);
        }

        internal BitBuffer Subtract(BitBuffer other)
        {
            return new BitBuffer(value - other.value);
        }

        internal BitBuffer Multiply(BitBuffer other)
        {
            return new BitBuffer(value * other.value);
        }

        internal BitBuffer Remainder(BitBuffer divisor)
        {
            // The remainder takes the dividend's sign. Mod below moves a negative remainder into
            // [0, m).
            return new BitBuffer(BigInteger.Remainder(value, divisor.value));
        }

        internal BitBuffer Mod(BitBuffer modulus)
        {
            if (modulus.value.Sign <= 0)
                throw new ArithmeticException("Modulus must be positive");
            BigInteger r = BigInteger.Remainder(value, modulus.value);
            // Example: -7 mod 5 has remainder -2, which gives 3.
            return new BitBuffer(r.Sign < 0 ? r + modulus.value : r);
        }

        internal BitBuffer ModPow(BitBuffer exponent, BitBuffer modulus)
        {
            if (modulus.value.Sign <= 0)
                throw new ArithmeticException("Modulus must be positive");
            if (exponent.value.Sign < 0)
                return ModInverse(modulus).ModPow(new BitBuffer(-exponent.value), modulus);
            BigInteger r = BigInteger.ModPow(value, exponent.value, modulus.value);
            // BigInteger.ModPow returns a negative result for a negative base, hence the shift.
            return new BitBuffer(r.Sign < 0 ? r + modulus.value : r);
        }

        internal BitBuffer ModInverse(BitBuffer modulus)
        {
            if (modulus.value.Sign <= 0)
                throw new ArithmeticException("Modulus must be positive");
            // Extended Euclid on the reduced value. x1 tracks the coefficient of the value, so it
            // holds the inverse when a reaches 1. Example: 3 mod 7 gives 5, since 15 = 2*7 + 1. A
            // value that reduces to 0, including every value with modulus 1, throws.
            BigInteger a = Mod(modulus).value, m = modulus.value;
            BigInteger x0 = BigInteger.Zero, x1 = BigInteger.One;
            while (a > BigInteger.One)
            {
                if (m.IsZero)
                    throw new ArithmeticException("Not invertible");
                BigInteger q = BigInteger.DivRem(a, m, out BigInteger r);
                a = m;
                m = r;
                BigInteger t = x1 - q * x0;
                x1 = x0;
                x0 = t;
            }
            if (!a.IsOne)
                throw new ArithmeticException("Not invertible");
            return new BitBuffer(x1).Mod(modulus);
        }

        internal BitBuffer Gcd(BitBuffer other)
        {
            return new BitBuffer(BigInteger.GreatestCommonDivisor(value, other.value));
        }

        internal BitBuffer Max(BitBuffer other)
        {
            // On a tie this instance is returned.
            return CompareTo(other) >= 0 ? this : other;
        }

        public int CompareTo(BitBuffer other)
        {
            return value.CompareTo(other.value);
        }

        public override bool Equals(object obj)
        {
            BitBuffer other = obj as BitBuffer;
            return other != null && value.Equals(other.value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Miller-Rabin with (certainty + 1) / 2 random bases, so a composite passes with
        /// probability below 2^-certainty. A certainty below 1 accepts anything.
        /// </summary>
        internal bool IsProbablePrime(int certainty)
        {
            // The sign is ignored, so -7 tests like 7.
            BigInteger n = BigInteger.Abs(value);
            if (certainty < 1)
                return true;
            if (n < 2)
                return false;
            if (n < 4)
                return true;
            if (n.IsEven)
                return false;
            BigInteger d = n - 1;
            int s = 0;
            while (d.IsEven)
            {
                d >>= 1;
                s++;
            }
            // The buffer has n's byte length. Clearing the top byte's high bit keeps each random
            // value non-negative.
            byte[] bytes = n.ToByteArray();
            using (RNGCryptoServiceProvider random = new RNGCryptoServiceProvider())
            {
                // Example: certainty 100 runs 50 rounds. Each round lets a composite pass with
                // probability at most 1/4.
                for (int round = 0; round < (certainty + 1) / 2; round++)
                {
                    random.GetBytes(bytes);
                    bytes[bytes.Length - 1] &= 0x7F;
                    // The remainder lies in [0, n-4], so the base lies in [2, n-2]. For n = 7 the
                    // bases are 2 to 5.
                    BigInteger a = BigInteger.Remainder(new BigInteger(bytes), n - 3) + 2;
                    BigInteger x = BigInteger.ModPow(a, d, n);
                    if (x.IsOne || x == n - 1)
                        continue;
                    bool composite = true;
                    // Squares at most s-1 times. Reaching n-1 means this base gives no proof of
                    // compositeness.
                    for (int i = 1; i < s && composite; i++)
                    {
                        x = BigInteger.ModPow(x, 2, n);
                        if (x == n - 1)
                            composite = false;
                    }
                    if (composite)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Big-endian two's complement in the fewest bytes (zero gives one 0 byte).
        /// </summary>
        internal byte[] ToByteArray()
        {
            // Example: 128 gives {0x00, 0x80}. The sign byte is kept.
            byte[] bytes = value.ToByteArray();
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>
        /// Big-endian magnitude without a sign byte (zero gives an empty array).
        /// </summary>
        internal byte[] ToByteArrayUnsigned()
        {
            byte[] bytes = BigInteger.Abs(value).ToByteArray();
            int length = bytes.Length;
            // Drops high-order zero bytes, including the sign byte BigInteger adds. For example,
            // 128 gives {0x80}.
            while (length > 0 && bytes[length - 1] == 0)
                length--;
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
                result[i] = bytes[length - 1 - i];
            return result;
        }
    }
}
