/*
 * Encrypts and decrypts byte arrays with AES under a 16-character string key, and hashes strings
 * with MD5. AesEncrypt puts the IV in front of the cipher text. AesDecrypt expects that layout: it
 * splits off the first block as the IV and decrypts the rest with the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace UWPUnityUtilities
{
    public class Security
    {
        public static byte[] AesEncrypt(string key, byte[] input)
        {
            // The check counts characters, not bytes. Sixteen ASCII characters become 16 UTF-8
            // bytes, which is an AES-128 key.
            if (string.IsNullOrEmpty(key) || key.Length != 16)
            {
                throw new Exception("Invalid Key, must provide 16bit string as key.");
            }
            if (input == null || input.Length == 0)
            {
                throw new Exception("Invalid input, input can't be null or empty.");
            }
            using (AesManaged aes = new AesManaged())
            {
                // A random IV for each message, sent ahead of the cipher text.
                byte[] keyBytes = Encoding.UTF8.GetBytes(key);
                // With the default CBC mode and PKCS7 padding, the cipher length rounds up to the
                // next multiple of 16 bytes. For example, 20 input bytes give 32, so the output is
                // 48.
                byte[] cipher = aes.CreateEncryptor(keyBytes, aes.IV).TransformFinalBlock(input, 0, input.Length);
                byte[] output = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(output, 0);
                cipher.CopyTo(output, aes.IV.Length);
                return output;
            }
        }
        public static byte[] AesDecrypt(string key, byte[] input)
        {
            if (string.IsNullOrEmpty(key) || key.Length != 16)
            {
                throw new Exception("Invalid Key, must provide 16bit string as key.");
            }
            if (input == null || input.Length == 0)
            {
                throw new Exception("Invalid input, input can't be null or empty.");
            }
            using (AesManaged aes = new AesManaged())
            {
                byte[] keyBytes = Encoding.UTF8.GetBytes(key);
                // BlockSize is 128 bits, so the first 16 input bytes become the IV and the rest is
                // treated as cipher text.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(input, iv, iv.Length);
                return aes.CreateDecryptor(keyBytes, iv).TransformFinalBlock(input, iv.Length, input.Length - iv.Length);
            }
        }
        public static byte[] Md5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // The string is hashed as its UTF-8 bytes, giving a 16-byte digest.
                return md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            }
        }
    }
}
