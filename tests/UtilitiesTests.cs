/*
 * Round-trips the GZip and AES helpers, checks their argument errors, and compares an MD5 digest
 * with a fixed hex string. The AES checks also require that data encrypted by the game's
 * `UnityUtilities` cryptography class decrypts with these helpers, and the reverse.
 */
using System;
using System.Text;
using UWPUnityUtilities;
using Xunit;

namespace Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void GZipRoundTrip()
        {
            byte[] input = Encoding.UTF8.GetBytes(new string('a', 2000) + "billiards");
            byte[] zipped = GZip.Zip(input);
            // 2000 repeated characters compress well, so the zipped form must be shorter than the
            // input.
            Assert.True(zipped.Length < input.Length);
            Assert.Equal(input, GZip.Unzip(zipped));
        }

        [Fact]
        public void AesRoundTripAndArgumentErrors()
        {
            byte[] input = Encoding.UTF8.GetBytes("table and cue");
            byte[] secret = Security.AesEncrypt("0123456789abcdef", input);
            Assert.NotEqual(input, secret);
            Assert.Equal(input, Security.AesDecrypt("0123456789abcdef", secret));
            // Encrypting the same input with the same key twice gives different ciphertext, so the
            // output is not a fixed function of key and data.
            Assert.NotEqual(secret, Security.AesEncrypt("0123456789abcdef", input));
            byte[] gameSecret = UnityUtilities.Security.Cryptography.AesEncrypt("0123456789abcdef", input);
            Assert.Equal(input, Security.AesDecrypt("0123456789abcdef", gameSecret));
            Assert.Equal(input, UnityUtilities.Security.Cryptography.AesDecrypt("0123456789abcdef", gameSecret));
            // Assert.Throws requires the exact type Exception, not a subclass. A key shorter than
            // 16 characters and an empty ciphertext must both raise it.
            Assert.Throws<Exception>(() => Security.AesEncrypt("short key", input));
            Assert.Throws<Exception>(() => Security.AesDecrypt("0123456789abcdef", new byte[0]));
        }

        [Fact]
        public void Md5OfKnownString()
        {
            // The digest bytes are written as hex and lowercased before being compared with the
            // expected string.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Convert.ToHexString(Security.Md5("abc")).ToLowerInvariant());
        }
    }
}
