/*
 * Extends SeedSource, which holds a random provider and byte count, with a key buffer and an
 * integer index, both read-only.
 */
namespace Licensing {
    using System.Security.Cryptography;

    internal sealed class KeyedRandomSource : SeedSource {
        private readonly BitBuffer key;
        private readonly int index;
        internal KeyedRandomSource(BitBuffer key, RNGCryptoServiceProvider provider, int byteCount, int index) : base(provider, byteCount) {
            this.key = key;
            this.index = index;
        }

        internal BitBuffer Key => this.key;
        internal int Index => this.index;
    }
}
