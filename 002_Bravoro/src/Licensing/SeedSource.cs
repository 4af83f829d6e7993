/*
 * Holds a cryptographic random provider and a byte count for later use.
 */
using System;
using System.Security.Cryptography;

namespace Licensing {
    internal class SeedSource {
        private RNGCryptoServiceProvider provider;
        private int byteCount;
        internal SeedSource(RNGCryptoServiceProvider provider, int byteCount) {
            if (provider == null) throw new ArgumentNullException(@"random");
            // A count of zero or less throws, so ByteCount is always at least 1. A null provider
            // throws ArgumentNullException on the line above.
            if (byteCount < 1) throw new ArgumentException(@"inbits", @"Must be at least 1 werbits long.");
            this.provider = provider;
            this.byteCount = byteCount;
        }
        internal RNGCryptoServiceProvider Provider => this.provider;
        internal int ByteCount => this.byteCount;
    }
}
