/*
 * Encrypts and decrypts byte arrays block by block with modular exponentiation, and leaves the
 * arithmetic to BlockCipherCore. A static Encrypt or Decrypt call parses the key and initializes
 * one instance for a single direction. It then cuts the data into chunks of the input block size
 * and joins the transformed chunks in order. CreateGenerator is separate: it builds a
 * GeneratorState from a seed source backed by RNGCryptoServiceProvider.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
namespace Licensing {
    
    
    internal sealed class BlockCipher {
        
        /// <summary>
        /// The underlying cipher engine.
        /// </summary>
        private BlockCipherCore core;
        
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        internal string Title {
            get {
                return StringTable.GetString2(26030);
            }
        }
        
        /// <summary>
        /// The core is created on the first call only. Later calls re-initialize the same core with
        /// the new direction and key.
        /// </summary>
        internal void Initialize(bool forEncryption, CipherParameters parameters) {
            if ((core == null)) {
                core = new BlockCipherCore();
            }
            core.Initialize(forEncryption, parameters);
        }
        
        internal int GetInputBlockCount() {
            return core.GetInputBlockCount();
        }
        
        internal int GetOutputBlockCount() {
            return core.GetOutputBlockCount();
        }
        
        /// <summary>
        /// Initialize must run first, or this throws. Each chunk passes through three core steps:
        /// wrap the bytes as a number, exponentiate it, and turn the number back into bytes.
        /// </summary>
        internal byte[] TransformChunk(byte[] input, int offset, int length) {
            if ((core == null)) {
                throw new System.InvalidOperationException(StringTable.GetString2(26037));
            }
            return core.UnwrapBlock(core.Transform(core.WrapBlock(input, offset, length)));
        }
        
        /// <summary>
        /// The strength value goes to the seed source unchanged, so its meaning is set by
        /// SeedSource and GeneratorBuilder.
        /// </summary>
        internal static GeneratorState CreateGenerator(int strength) {
            GeneratorBuilder builder;
            builder = new GeneratorBuilder();
            builder.SetSpec(new SeedSource(new RNGCryptoServiceProvider(), strength));
            GeneratorState state;
            state = builder.BuildPair();
            return state;
        }
        
        internal static byte[] Encrypt(byte[] data, byte[] key) {
            BlockCipher cipher;
            cipher = new BlockCipher();
            CipherParameters parameters;
            // The first key byte chooses the parser: zero selects ForwardParameters and any other
            // value selects PayloadReader. An empty key throws here on key[0].
            if ((key[0] == 0)) {
                parameters = ForwardParameters.Parse(key);
            }
            else {
                parameters = PayloadReader.Parse(key);
            }
            cipher.Initialize(true, parameters);
            int blockSize;
            // When encrypting, the input block is one byte shorter than the modulus size, so each
            // chunk's value stays below the modulus. With a 1024-bit modulus, chunks are 127 bytes
            // and outputs are 128.
            blockSize = cipher.GetInputBlockCount();
            System.Collections.ArrayList output;
            output = new System.Collections.ArrayList();
            int position;
            position = 0;
            while ((position < data.Length)) {
                int count;
                // The last chunk may be shorter: 300 bytes with 127-byte blocks give chunks of
                // 127, 127 and 46.
                count = System.Math.Min(blockSize, (data.Length - position));
                output.AddRange(cipher.TransformChunk(data, position, count));
                position = (position + blockSize);
            }
            return ((byte[])(output.ToArray(typeof(byte))));
        }
        
        internal static byte[] Decrypt(byte[] data, byte[] key) {
            BlockCipher cipher;
            cipher = new BlockCipher();
            CipherParameters parameters;
            if ((key[0] == 0)) {
                parameters = ForwardParameters.Parse(key);
            }
            else {
                parameters = PayloadReader.Parse(key);
            }
            cipher.Initialize(false, parameters);
            int blockSize;
            // When decrypting, the input block count equals the encryption output count, so each
            // fixed-size block that Encrypt writes is read back as exactly one chunk.
            blockSize = cipher.GetInputBlockCount();
            System.Collections.ArrayList output;
            output = new System.Collections.ArrayList();
            int position;
            position = 0;
            while ((position < data.Length)) {
                int count;
                count = System.Math.Min(blockSize, (data.Length - position));
                output.AddRange(cipher.TransformChunk(data, position, count));
                position = (position + blockSize);
            }
            return ((byte[])(output.ToArray(typeof(byte))));
        }
    }
}
