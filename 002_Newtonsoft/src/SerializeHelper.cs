/*
 * Converts objects of type T to and from XML with XmlSerializer, writing either to files or to
 * strings, and uses XmlHelper for the UTF-8 conversions. ReadData loads a save from the persistent
 * data path. On first run it copies a bundled Resources asset into place and then reads that copy,
 * so first and later runs share one code path. T must be a type XmlSerializer can handle.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;


public class SerializeHelper<T>
{
	
	private XmlHelper xmlHelper =new XmlHelper();
	public SerializeHelper ()
	{
	}
	
	public void SerializeObjectToFile(T pObject, string pXmlizedFile)
	{
		//Write Xml file
		XmlSerializer xs = new XmlSerializer(typeof(T));

		// FileMode.Create truncates any existing file, so the previous content is replaced rather
		// than appended to.
		FileStream streamw = new FileStream(pXmlizedFile,FileMode.Create);
		xs.Serialize(streamw, pObject);
		
		streamw.Close();
	}
	
	public string SerializeObjectToString(T pObject)
	{
		string outXml = null;
		MemoryStream streamw =new MemoryStream();
		XmlSerializer xs = new XmlSerializer(typeof(T));
        XmlTextWriter textwriter = new XmlTextWriter(streamw, Encoding.UTF8); 
        xs.Serialize(textwriter, pObject);
   		// BaseStream is the same MemoryStream passed in above, and casting it back gives access to
   		// the written bytes.
   		streamw = (MemoryStream) textwriter.BaseStream;
        outXml = xmlHelper.UTF8ByteArrayToString(streamw.ToArray());

		return outXml;
	}
	
	public T DeserializeObjectToFile(string pXmlizedFile) 
	{
		
		XmlSerializer xs = new XmlSerializer(typeof(T));
		using (FileStream streamr = new FileStream(pXmlizedFile,FileMode.Open))
		{
			return (T)xs.Deserialize(streamr);
		}
		
	}
	
	public T DeserializeObjectToString(string pXmlizedString)
	{
		XmlSerializer xs = new XmlSerializer(typeof(T)); 
		MemoryStream memoryStream = new MemoryStream(xmlHelper.StringToUTF8ByteArray(pXmlizedString));  
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, new UTF8Encoding(false));  
		T save =(T) xs.Deserialize(memoryStream);
		memoryStream.Close();
		xmlTextWriter.Close();
		return save;
	}
	
	
	
	public T ReadData( string _fileNameEx)
	{
		// The file name is joined to the persistent data folder with a literal "//".
		string fileName = Application.persistentDataPath + "//" + _fileNameEx;  
		FileInfo fileinfo =new FileInfo(fileName);
		T save = default (T) ;

		if (fileinfo.Exists) {
			save = DeserializeObjectToFile (fileName);
		} else {
			
			// The extension is removed because Resources.Load takes extensionless paths. For
			// example, "save.xml" loads "AD/save". A name with no dot makes LastIndexOf return -1,
			// and Substring then throws.
			string resourceName = _fileNameEx.Substring(0, _fileNameEx.LastIndexOf("."));
			UnityEngine.Object defaultAsset = Resources.Load<UnityEngine.Object>("AD/" + resourceName);

			FileStream fileStream = File.OpenWrite(fileName);
			try {
				// ToString on the loaded asset supplies the text that is written out. GetBytes
				// never emits the UTF-8 preamble, even though the encoding was created with true.
				var bytes = new UTF8Encoding(true).GetBytes(defaultAsset.ToString());
				fileStream.Write(bytes, 0, bytes.Length);
			} finally {
				if (fileStream != null)
					fileStream.Dispose();
			}
			
			// The new file is read back instead of the asset being parsed directly, so that later
			// runs take the same code path.
			save = DeserializeObjectToFile (fileName);
		}

		return save;
	}
}
