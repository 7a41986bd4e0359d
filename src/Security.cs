using System;
using System.Text;

namespace Torrerix.Core
{
	public class Security
	{
		public Security()
		{
		}
		
		public static string EncodePassword(string data)
		{
			try
			{
				byte[] encData = new byte[data.Length];
				encData = System.Text.Encoding.UTF8.GetBytes(data);
				string str = Convert.ToBase64String(encData);
				return str;
			} 
			catch(Exception ex)
			{
				throw new Exception("Error in base64Encode" + ex.Message);
			}

		}

		public static string DecodePassword(string data)
		{
			try
			{
				System.Text.UTF8Encoding encodeData = new System.Text.UTF8Encoding();
				System.Text.Decoder Decoder = encodeData.GetDecoder();
				byte[] decodedByte = Convert.FromBase64String(data);
				int charCount = Decoder.GetCharCount(decodedByte, 0, decodedByte.Length);
				char[] decodedChar = new char[charCount];
				Decoder.GetChars(decodedByte, 0, decodedByte.Length,decodedChar, 0);
				string result = new String(decodedChar);
				return result;
			}
			catch(Exception ex)
			{
				throw new Exception("Error in base64Decode" + ex.Message);
			}
		}
	}
}
