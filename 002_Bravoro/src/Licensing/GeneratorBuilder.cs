/*
 * Generates an RSA key pair. SetSpec sets the size, the random provider, the public exponent and
 * the primality certainty. BuildPair then draws primes p and q, forms n = p·q, the private
 * exponent d and the CRT values, and wraps them in a GeneratorState. CellWriter stands apart and
 * forwards each written cell to a DiagramSynchronizer.
 */
namespace Licensing
{
    internal sealed class GeneratorState
    {
        private readonly FlagState leftEnd;
        private readonly FlagState rightEnd;

        internal GeneratorState(FlagState leftEnd, FlagState rightEnd)
        {
            // An active left end or an inactive right end throws ArgumentException before any
            // field is set.
            if (leftEnd.IsActive)
            {
                throw new System.ArgumentException(StringTable.GetString2(25669), StringTable.GetString2(25712));
            }
            if (!rightEnd.IsActive)
            {
                throw new System.ArgumentException(StringTable.GetString2(25743), StringTable.GetString2(25788));
            }
            this.leftEnd = leftEnd;
            this.rightEnd = rightEnd;
        }

        internal FlagState LeftEnd { get { return leftEnd; } }

        internal FlagState RightEnd { get { return rightEnd; } }
    }

    internal class FlagState : CipherParameters
    {
        private readonly bool isActive;

        internal FlagState(bool isActive) { this.isActive = isActive; }

        internal bool IsActive { get { return isActive; } }
    }

    internal sealed class CellWriter
    {
        private DiagramSynchronizer synchronizer;

        public CellWriter(DiagramSynchronizer synchronizer) { this.synchronizer = synchronizer; }

        public void Write(Microsoft.Office.Interop.Visio.Cell cell) { synchronizer.OnCellChanged(cell); }
    }

    internal sealed class GeneratorBuilder
    {
        private const int DefaultCertainty = 12;

        private KeyedRandomSource spec;

        private static readonly BitBuffer DefaultExponent = BitBuffer.ValueOf(65537L);

        public GeneratorBuilder()
        { }

        /// <summary>
        /// A KeyedRandomSource is kept as given. Any other source keeps its provider and ByteCount
        /// but gets exponent 65537 and certainty 12. BuildPair reads spec, so this must run first.
        /// </summary>
        internal void SetSpec(SeedSource source)
        {
            if (source is KeyedRandomSource)
            {
                spec = (KeyedRandomSource)source;
                return;
            }
            spec = new KeyedRandomSource(DefaultExponent, source.Provider, source.ByteCount, DefaultCertainty);
        }

        internal GeneratorState BuildPair()
        {
            BitBuffer p, q, n, d, exponent, pSub1, qSub1, phi;

            // p takes the odd bit: a ByteCount of 1025 gives pBits 513 and qBits 512.
            int pBits = (spec.ByteCount + 1) / 2;
            int qBits = spec.ByteCount - pBits;

            exponent = spec.Key;

            while (true)
            {
                p = new BitBuffer(pBits, 1, spec.Provider);

                // If p ≡ 1 mod exponent, then p−1 has the exponent as a factor and d could not
                // exist; the gcd test below rejects any other shared factor.
                if (p.Mod(exponent).Equals(BitBuffer.One)) { continue; }
                if (!p.IsProbablePrime(spec.Index)) { continue; }
                if (exponent.Gcd(p.Subtract(BitBuffer.One)).Equals(BitBuffer.One)) { break; }
            }

            while (true)
            {
                q = new BitBuffer(qBits, 1, spec.Provider);

                if (q.Equals(p)) { continue; }
                if (q.Mod(exponent).Equals(BitBuffer.One)) { continue; }
                if (!q.IsProbablePrime(spec.Index)) { continue; }
                if (!exponent.Gcd(q.Subtract(BitBuffer.One)).Equals(BitBuffer.One)) { continue; }

                n = p.Multiply(q);
                // n must have exactly ByteCount bits; when it falls short, the larger prime is
                // kept as p and a new q is drawn.
                if (n.BitLength == spec.ByteCount) { break; }

                p = p.Max(q);
            }

            // Putting p above q fits the CRT form, where qInv = q⁻¹ mod p is used together with dP
            // and dQ.
            if (p.CompareTo(q) < 0)
            {
                BitBuffer swap = p;
                p = q;
                q = swap;
            }

            pSub1 = p.Subtract(BitBuffer.One);
            qSub1 = q.Subtract(BitBuffer.One);

            phi = pSub1.Multiply(qSub1);
            d = exponent.ModInverse(phi);

            BitBuffer dP = d.Remainder(pSub1);
            BitBuffer dQ = d.Remainder(qSub1);
            BitBuffer qInv = q.ModInverse(p);
            return new GeneratorState(new ForwardParameters(false, n, exponent), new PayloadReader(n, exponent, d, p, q, dP, dQ, qInv));
        }
    }
}
