// Stand-in for the host's compression helpers (Sylarel.IO), handing on to System.IO.Compression.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Sylarel.IO
{
    public static class Compression
    {
        public static bool IsZipStream(string path)
        {
            var head = new byte[4];
            using (var stream = File.OpenRead(path))
            {
                return stream.Read(head, 0, 4) == 4 && head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4;
            }
        }

        /// <summary>Undoes a gzip compression.</summary>
        public static byte[] DecompressData(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        public static class GZip
        {
            /// <summary>Writes the one file of a gzip stream into the folder, under the name its header holds.</summary>
            public static void ExtractPath(Stream stream, string folder)
            {
                var data = new MemoryStream();
                stream.CopyTo(data);
                byte[] bytes = data.ToArray();
                string name = "data";
                int flags = bytes[3], pos = 10;
                if ((flags & 4) != 0) pos += 2 + bytes[pos] + (bytes[pos + 1] << 8);
                if ((flags & 8) != 0)
                {
                    int end = System.Array.IndexOf(bytes, (byte)0, pos);
                    name = Path.GetFileName(Encoding.GetEncoding("iso-8859-1").GetString(bytes, pos, end - pos));
                }
                File.WriteAllBytes(Path.Combine(folder, name), DecompressData(bytes));
            }
        }
    }

    public class ZipEntry
    {
        public string Name { get; set; }
        public byte[] ByteContent { get; set; }
    }

    public static class ZipFile
    {
        public static IEnumerable<ZipEntry> Open(Stream stream)
        {
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                foreach (var entry in archive.Entries)
                {
                    var content = new MemoryStream();
                    using (var s = entry.Open()) s.CopyTo(content);
                    yield return new ZipEntry { Name = entry.FullName, ByteContent = content.ToArray() };
                }
            }
        }
    }
}
