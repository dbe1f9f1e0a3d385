/*
 * Static AES encrypt and decrypt helpers that pass the key string and input bytes straight through
 * to UWPUnityUtilities.Security.
 */
namespace UnityUtilities.Security
{
  public class Cryptography
  {
    public static byte[] AesEncrypt(string key, byte[] input)
    {
      return UWPUnityUtilities.Security.AesEncrypt(key, input);
    }
    public static byte[] AesDecrypt(string key, byte[] input)
    {
      return UWPUnityUtilities.Security.AesDecrypt(key, input);
    }
  }
}
