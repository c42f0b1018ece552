/*
 * Gzip-compresses a whole file into a byte array held in memory.
 */
using System.IO;
using System.IO.Compression;

namespace Sylarel.Modules.src.Utils.Users
{
    internal static class CompressionHelper
    {
        /// <summary>The file's bytes, gzip-compressed.</summary>
        internal static byte[] CompressData(string path)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                using (var input = File.OpenRead(path))
                {
                    input.CopyTo(gzip);
                }
                // Read after the gzip stream is disposed, which writes its final block and footer;
                // ToArray still works on the closed MemoryStream.
                return output.ToArray();
            }
        }
    }
}
