/// <summary>
/// Xml helper.
/// </summary>
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Security.Cryptography;


public class XmlHelper  {
	/// <summary>
	/// Encrypt and Decrypt both derive the AES key from this field. Changing it makes every file
	/// already written by CreateXML unreadable.
	/// </summary>
	private string privatekey="12345678901234567890123456789012";
	public XmlHelper(){}
	/// <summary>
	/// 加密并创建XML字符串.
	/// </summary>
	public void CreateXML(string fileName,string thisData){
		// The file holds Base64 ciphertext rather than XML text. File.CreateText overwrites any
		// existing file, and LoadXML reverses the whole process.
		string endata = Encrypt(thisData);//加密
		
		StreamWriter SW = File.CreateText(fileName);
		
		SW.Write(endata);//写入文件前先进行加密操作
		SW.Close();
	}
	/// <summary>
	/// 读取并Decrypt解密XML
	/// </summary>
	/// <returns>The XM.</returns>
	/// <param name="fileName">File name.</param>
	public string LoadXML(string fileName){
		
		StreamReader sr = File.OpenText(fileName);
		string endata = sr.ReadToEnd();//读出文件内容
		sr.Close();
		
		return Decrypt(endata);//解密
	}
	
	/// <summary>
	/// 判断名为fileName的xml文档是否存在
	/// </summary>
	/// <returns><c>true</c>, if excit was filed, <c>false</c> otherwise.</returns>
	/// <param name="fileName">File name.</param>
	public bool FileExists(string fileName){
		return File.Exists(fileName);
	}
	
	//加密
	public string Encrypt(string plainText)
	{
		byte[] keyArray;
	
		byte[] toEncryptArray = Encoding.UTF8.GetBytes(plainText);
		
		RijndaelManaged rijndael = new RijndaelManaged();
		// The UTF-8 bytes of the key must come to 16, 24 or 32, or setting Key throws.
		keyArray = Encoding.UTF8.GetBytes(this.privatekey);
		rijndael.Key = keyArray;
		// ECB uses no IV, so the same text and key always yield the same output, and Decrypt needs
		// nothing stored besides the key.
		rijndael.Mode = CipherMode.ECB;
		rijndael.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rijndael.CreateEncryptor();
		// PKCS7 pads to the 16-byte block size. For example, 5 input bytes become 16 cipher bytes,
		// which encode to 24 Base64 characters.
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0,toEncryptArray.Length);
		return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}
	//解密
	public string Decrypt(string cipherText)
	{
		byte[] keyArray;
		// Text that is not Base64 throws a FormatException here. A different key or altered data
		// generally fails the padding check in TransformFinalBlock.
		byte[] toDecryptArray = System.Convert.FromBase64String(cipherText);
		
		RijndaelManaged rijndael = new RijndaelManaged();
		keyArray = Encoding.UTF8.GetBytes(this.privatekey);
		rijndael.Key = keyArray;
		rijndael.Mode = CipherMode.ECB;
		rijndael.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rijndael.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
		return Encoding.UTF8.GetString(resultArray);
	}

	//Public methods
	public string UTF8ByteArrayToString(byte[] characters)
	{
		
		// With the default constructor, invalid byte sequences decode to replacement characters
		// instead of throwing.
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetString(characters);
	}
	public byte[] StringToUTF8ByteArray(string pXmlString)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		return encoding.GetBytes(pXmlString);
	}
}
