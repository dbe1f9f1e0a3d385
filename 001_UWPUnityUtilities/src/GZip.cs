/*
 * Converts whole byte arrays to and from gzip format in memory. Each method wraps its input in a
 * MemoryStream and copies it through a GZipStream into a second MemoryStream.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UWPUnityUtilities
{
    public class GZip
    {
        public static byte[] Unzip(byte[] input)
        {
            using (MemoryStream inMs = new MemoryStream(input))
            {
                using (GZipStream gzip = new GZipStream(inMs, CompressionMode.Decompress))
                {
                    using (MemoryStream outMs = new MemoryStream())
                    {
                        byte[] buffer = new byte[512];
                        int readCount = 0;
                        // Read returns 0 only at the end of the decompressed data, so the copy
                        // runs in chunks of up to 512 bytes; 1200 output bytes arrive as 512, 512
                        // and 176.
                        while ((readCount = gzip.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            outMs.Write(buffer, 0, readCount);
                        }
                        return outMs.ToArray();
                    }
                }
            }
        }
        public static byte[] Zip(byte[] input)
        {
            using (MemoryStream inMs = new MemoryStream(input))
            {
                using (MemoryStream outMs = new MemoryStream())
                {
                    using (GZipStream gzip = new GZipStream(outMs, CompressionMode.Compress))
                    {
                        byte[] buffer = new byte[512];
                        int readCount = 0;
                        while ((readCount = inMs.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            gzip.Write(buffer, 0, readCount);
                        }
                    }
                    // The array is taken after the GZipStream using block ends, because disposing
                    // it writes the last compressed bytes and the gzip footer into outMs.
                    return outMs.ToArray();
                }
            }
        }
    }
}
