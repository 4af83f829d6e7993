using System;
using System.Security.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Incremental MD5 (algorithm id 0x8003): Update with any number of chunks, then Finish writes
    /// the 16-byte digest and starts over.
    /// </summary>
    internal sealed class ChunkHasher
    {
        private readonly MD5 md5 = MD5.Create();

        internal void Update(byte[] input, int offset, int length)
        {
            md5.TransformBlock(input, offset, length, null, 0);
        }

        internal void Finish(byte[] output, int offset)
        {
            md5.TransformFinalBlock(new byte[0], 0, 0);
            Buffer.BlockCopy(md5.Hash, 0, output, offset, md5.Hash.Length);
            md5.Initialize();
        }
    }
}
