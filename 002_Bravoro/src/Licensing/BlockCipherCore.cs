/*
 * Does the per-block arithmetic for BlockCipher: it turns byte slices into BitBuffer numbers and
 * back, and raises them to a key exponent modulo the key's Primary value. Initialize must be
 * called before the other members. It stores the key, the direction and the modulus bit length,
 * and both block sizes depend on these.
 */
using System;
using System.Collections.Generic;
namespace Licensing {
    internal sealed class BlockCipherCore {
        
        /// <summary>
        /// The key parameters.
        /// </summary>
        private ForwardParameters parameters;
        
        /// <summary>
        /// Encryption mode flag
        /// </summary>
        private bool forEncryption;
        
        /// <summary>
        /// Size of the key modulus, in bits
        /// </summary>
        private int bitLength;
        
        public BlockCipherCore() {
        }
        
        internal void Initialize(bool forEncryption, CipherParameters parameters) {
            // The cast throws unless the parameters are a ForwardParameters. Transform later
            // checks for a PayloadReader among them.
            this.parameters = ((ForwardParameters)(parameters));
            this.forEncryption = forEncryption;
            this.bitLength = this.parameters.Primary.BitLength;
        }
        
        /// <summary>
        /// (bitLength - 1) / 8 is the largest byte count whose value always stays below the
        /// modulus. (bitLength + 7) / 8 is the byte count needed to hold any residue. For 1024 bits
        /// these are 127 and 128. Encryption reads the smaller size and writes the larger one, and
        /// decryption does the reverse.
        /// </summary>
        internal int GetInputBlockCount() {
            if (forEncryption) {
                return (((bitLength - 1) 
                            / 8));
            }
            return (((bitLength + 7) 
                        / 8));
        }
        
        internal int GetOutputBlockCount() {
            if (forEncryption) {
                return (((bitLength + 7) 
                            / 8));
            }
            return (((bitLength - 1) 
                        / 8));
        }
        
        internal BitBuffer WrapBlock(byte[] input, int offset, int length) {
            byte[] block;
            // The input is copied only when a slice is requested. When the whole array is
            // requested, the caller's own array goes to BitBuffer directly.
            if (((offset != 0) 
                        || (length != input.Length))) {
                block = new byte [(int)(length)];
                System.Array.Copy(input, offset, block, 0, length);
            }
            else {
                block = input;
            }
            BitBuffer result;
            result = new BitBuffer(1, block);
            return result;
        }
        
        internal byte[] UnwrapBlock(BitBuffer value) {
            byte[] bytes;
            bytes = value.ToByteArrayUnsigned();
            // An encrypted number with leading zero bytes comes back shorter. It is therefore
            // left-padded with zeros to the full output size, so every encrypted block has the
            // same length.
            if ((forEncryption 
                        && (bytes.Length 
                        < GetOutputBlockCount()))) {
                int outputSize;
                outputSize = GetOutputBlockCount();
                byte[] padded;
                padded = new byte [(int)(outputSize)];
                bytes.CopyTo(padded, (padded.Length - bytes.Length));
                bytes = padded;
            }
            return bytes;
        }
        
        internal BitBuffer Transform(BitBuffer input) {
            // For PayloadReader keys the result comes from the Chinese remainder theorem. The
            // input is exponentiated separately modulo p and q, then recombined as h*q + mq, where
            // h = (mp - mq)*qInv mod p. Example: p=5, q=3, mp=2, mq=1 and qInv=2 give h=2 and a
            // result of 7, which is 2 mod 5 and 1 mod 3.
            if ((this.parameters is PayloadReader)) {
                PayloadReader key;
                key = ((PayloadReader)(this.parameters));
                BitBuffer p;
                p = key.P;
                BitBuffer q;
                q = key.Q;
                BitBuffer dp;
                dp = key.DP;
                BitBuffer dq;
                dq = key.DQ;
                BitBuffer qInv;
                qInv = key.QInv;
                BitBuffer mp;
                mp = input.Remainder(p).ModPow(dp, p);
                BitBuffer mq;
                mq = input.Remainder(q).ModPow(dq, q);
                BitBuffer difference;
                difference = mp.Subtract(mq);
                BitBuffer product;
                product = difference.Multiply(qInv);
                BitBuffer h;
                h = product.Mod(p);
                BitBuffer scaled;
                scaled = h.Multiply(q);
                BitBuffer result;
                result = scaled.Add(mq);
                return result;
            }
            // All other keys use one exponentiation, with Secondary as the exponent and Primary as
            // the modulus.
            return input.ModPow(this.parameters.Secondary, this.parameters.Primary);
        }
    }
}
