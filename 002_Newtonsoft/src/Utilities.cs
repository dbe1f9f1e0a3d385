/*
 * Provides Bezier point evaluation, string parsing and encoding extensions, and BZip2 compression
 * wrapped in Base64. The helpers pair as inverses: ToDictionary reads the "key,value|" text that
 * ToFormatString writes, and Compress and Decompress round-trip UTF-8 text through BZip2 and
 * Base64.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.IO;
using Ionic.BZip2;
using System;
using System.Globalization;


public class Bezier
{
	/// <summary>
	/// Uses the polynomial form a·t³ + b·t² + c·t + cp0 with coefficients derived from the control
	/// points; t = 0 gives cp0 and t = 1 sums to cp3.
	/// </summary>
	public static Vector2 PointOnCubicBezier( Vector2 cp0, Vector2 cp1, Vector2 cp2, Vector2 cp3, float t )
	{
		float     ax, bx, cx;
		float     ay, by, cy;
		float     tSquared, tCubed;
		Vector2  result = Vector2.zero ;
		
		/* 计算系数*/
		cx = 3.0f * (cp1.x - cp0.x);
		bx = 3.0f * (cp2.x - cp1.x) - cx;
		ax = cp3.x - cp0.x - cx - bx;
		
		cy = 3.0f * (cp1.y- cp0.y);
		by = 3.0f * (cp2.y - cp1.y) - cy;
		ay = cp3.y - cp0.y - cy - by;
		
		tSquared = t * t;
		tCubed = tSquared * t;
		
		result.x = (ax * tCubed) + (bx * tSquared) + (cx * t) + cp0.x;
		result.y = (ay * tCubed) + (by * tSquared) + (cy * t) + cp0.y;
		
		return result;
	}

	/// <summary>
	/// Quadratic Bezier in Bernstein form. At t = 0.5 the weights are 0.25, 0.5 and 0.25, so the
	/// points (0,0), (1,2) and (2,0) give (1,1).
	/// </summary>
	public static Vector2 PointOnTriangleBezier(Vector2 cp0, Vector2 cp1, Vector2 cp2,float t)
	{
		Vector2 PointOnCurve=Vector2.zero;
		PointOnCurve.x = Mathf.Pow(1f - t, 2f) * cp0.x + 2f * t * (1f - t) * cp1.x + t * t * cp2.x;
		PointOnCurve.y = Mathf.Pow(1f - t, 2f) * cp0.y + 2f * t * (1f - t) * cp1.y  + t * t * cp2.y;
		
		return PointOnCurve;

	}
}

public static  class Extensions{

	/// <summary>
	/// Splits on commas and strips spaces, so "1, 2,3" gives {1,2,3}. An empty entry such as a
	/// trailing comma makes int.Parse throw.
	/// </summary>
	public static int[] GetIntArrary(this string str){
		
		string[] strs = str.Split(',');
		int[] values = new int[strs.Length];
		for(int i=0;i<strs.Length;i++)
		{
			values[i]=int.Parse(strs[i].Replace(" ", ""),CultureInfo.InvariantCulture );
		}
		return values;
	}
	
	public static float[] GetFloatArrary(this string str){
		string[] strs = str.Split(',');
		float[] values = new float[strs.Length];
		for(int i=0;i<strs.Length;i++)
		{
			values[i]=float.Parse(strs[i].Replace(" ", ""),CultureInfo.InvariantCulture );
		}
		return values;
	}

	/// <summary>
	/// Parses "a,1|b,2|" into {a:1, b:2}. Empty segments, such as the one after the trailing bar
	/// ToFormatString writes, are skipped; a repeated key makes Dictionary.Add throw.
	/// </summary>
	public static Dictionary<string,int> ToDictionary( this string str){
		
		Dictionary<string,int> dic =  new Dictionary<string,int>();
		string[] strs=str.Split('|');
		
		for(int i=0;i<strs.Length;i++)
		{
			if(strs[i]==string.Empty)
			{
				continue;
			}
			dic.Add(strs[i].Split(',')[0],int.Parse(strs[i].Split(',')[1]));
		}
		
		
		return dic;

	}
	/// <summary>
	/// Writes each pair as key, comma, value, bar, so {a:1} becomes "a,1|"; an empty dictionary
	/// gives an empty string.
	/// </summary>
	public static string ToFormatString(this Dictionary<string,int> dic)
	{
		
		string str =string.Empty;
		
		foreach(KeyValuePair<string,int> i in dic)
		{
			str+=i.Key;
			str+=",";
			str+=i.Value;
			str+="|";
		}
		
		return str;
		
	}


	/// <summary>
	/// Accepts only ASCII digits (bytes 48 to 57). Signs, decimal points and non-ASCII characters,
	/// which ASCIIEncoding turns into '?', all return false.
	/// </summary>
	public static bool IsNumeric(this string str)
	{
		if (str == null || str.Length == 0)
			return false;
		System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
		byte[] bytestr = ascii.GetBytes(str);
		foreach (byte c in bytestr)
		{
			if (c < 48 || c > 57)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Concatenates every run of digits, or only the first run when isbreak is true: "a12b34" gives
	/// "1234" or "12". A string without digits comes back unchanged.
	/// </summary>
	public static string GetNumeric(this string str,bool isbreak)
	{
		Regex reg = new Regex(@"\d+");//\d+
		MatchCollection result = reg.Matches(str);
		if (result.Count > 0)
		{
			var matches = (from m in result.OfType<Match>() select m).ToArray();
			var sb = new StringBuilder();
			foreach (var v in matches)
			{
				sb.Append(v.Value);
				if (isbreak)
					return sb.ToString();
			}
			return sb.ToString();
		}
		else
			return str;
	}
	
	/// <summary>
	/// Encodes the text as GB2312, converts those bytes to UTF-8 and decodes them as UTF-8;
	/// characters GB2312 cannot represent are replaced during GetBytes.
	/// </summary>
	public static string GB2312ToUTF8(this string text)
	{
		//声明字符集   
		System.Text.Encoding utf8, gb2312;
		//gb2312   
		gb2312 = System.Text.Encoding.GetEncoding("gb2312");
		//utf8   
		utf8 = System.Text.Encoding.GetEncoding("utf-8");
		byte[] gb;
		gb = gb2312.GetBytes(text);
		gb = System.Text.Encoding.Convert(gb2312, utf8, gb);
		//返回转换后的字符   
		return utf8.GetString(gb);
	}

	public static string UTF8ToGB2312(this string text)
	{
		//声明字符集   
		System.Text.Encoding utf8, gb2312;
		utf8 = System.Text.Encoding.GetEncoding("utf-8");
		gb2312 = System.Text.Encoding.GetEncoding("gb2312");
		byte[] utf;
		utf = utf8.GetBytes(text);
		utf = System.Text.Encoding.Convert(utf8, gb2312, utf);
		//返回转换后的字符   
		return gb2312.GetString(utf);
	}
}





[System.Serializable]
public class GZipHelper 
{

	public static string Compress(string input)
	{		
		return System.Convert.ToBase64String(CompressToByte(input));
	}
	
	/// <summary>
	/// The BZip2 stream is disposed before ms.ToArray is read, so the compressed output is complete
	/// in ms.
	/// </summary>
	public static byte[] CompressToByte(string input){
		using (MemoryStream ms = new MemoryStream()){
			using (Stream s = new BZip2OutputStream(ms)){
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input);
				s.Write(bytes, 0, bytes.Length);
			}
			return ms.ToArray();
		}
	}
	
	public static string Decompress(string input, bool replaceSymbol = false)
	{
		// Stripping double quotes lets a Base64 value that still carries surrounding quotes
		// decode.
		if(replaceSymbol)
			input = input.Replace("\"", "");
		return DecompressFromByte(System.Convert.FromBase64String(input));
	}
	
	public static string DecompressFromByte(byte[] input){
		using (MemoryStream ms = new MemoryStream(input)){
			using (Stream s = new BZip2InputStream(ms)){
				using (MemoryStream outStream = new MemoryStream()){
					int size = 0;
					byte[] writeData = new byte[2048];
					// Copies the decompressed stream in 2048-byte chunks until Read returns 0,
					// then decodes all collected bytes as UTF-8 at once.
					while((size = s.Read(writeData, 0, writeData.Length)) > 0){
						outStream.Write(writeData, 0, size);
					}
					byte[] ret = outStream.ToArray();
					return System.Text.Encoding.UTF8.GetString(ret, 0, ret.Length);
				}
			}
		}	
	}
}
