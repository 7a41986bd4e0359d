/*
 * Converts strings to and from Base64 of their UTF-8 bytes; the two methods are inverses, and each
 * wraps any failure in a plain Exception whose text appends the original message.
 */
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
				byte[] encData = System.Text.Encoding.UTF8.GetBytes(data);
				return Convert.ToBase64String(encData);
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
				// Invalid Base64 throws FormatException here, which the catch rewraps.
				byte[] decodedByte = Convert.FromBase64String(data);
				// Counting the characters first sizes the array to fit the decoded text exactly.
				int charCount = Decoder.GetCharCount(decodedByte, 0, decodedByte.Length);
				char[] decodedChar = new char[charCount];
				Decoder.GetChars(decodedByte, 0, decodedByte.Length,decodedChar, 0);
				return new String(decodedChar);
			}
			catch(Exception ex)
			{
				throw new Exception("Error in base64Decode" + ex.Message);
			}
		}
	}
}
