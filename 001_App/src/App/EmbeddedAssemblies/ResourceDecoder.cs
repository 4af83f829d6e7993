using System.IO;

namespace App.EmbeddedAssemblies
{
    /// <summary>
    /// Turns the stream of an embedded assembly into its bytes. The program embeds no packed
    /// assembly, so the bytes are read as they are.
    /// </summary>
    internal static class ResourceDecoder
    {
        internal static byte[] c05f6f2c2ea469aefcb8d03ef0ffc1c57(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
