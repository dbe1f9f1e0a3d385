namespace UnityUtilities.Security
{
  public class Cryptography
  {
    public static byte[] AesEncrypt(string key, byte[] input)
    {
      System.Console.WriteLine("Cryptography.AesEncrypt() is not implement.");
      return input;
    }
    public static byte[] AesDecrypt(string key, byte[] input)
    {
      System.Console.WriteLine("Cryptography.AesDecrypt() is not implement.");
      return input;
    }
  }
}
