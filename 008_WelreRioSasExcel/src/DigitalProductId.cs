using System;
using Microsoft.Win32;

namespace WelreRio.Sas.Excel
{
	/// <summary>
	/// Reads the Windows product id that the machine id of a licence is computed from.
	/// </summary>
	internal static class DigitalProductId
	{
		internal enum Key
		{
			XP
		}

		private const string ProductIdKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
		private const string KeyChars = "BCDFGHJKMPQRTVWXY2346789";

		/// <summary>
		/// The 15 key bytes of the DigitalProductId registry value; empty where the value is absent.
		/// </summary>
		internal static byte[] GetKey(Key key)
		{
			byte[] productId = Registry.GetValue(ProductIdKey, "DigitalProductId", null) as byte[];
			byte[] result = new byte[15];
			if (productId == null || productId.Length < 52 + result.Length)
				return new byte[0];
			Array.Copy(productId, 52, result, 0, result.Length);
			return result;
		}

		/// <summary>
		/// Spells length bytes from start as a 25-character key in groups of five.
		/// </summary>
		internal static string DecodeKey(byte[] data, int start, int length)
		{
			byte[] digits = new byte[length];
			Array.Copy(data, start, digits, 0, length);
			char[] chars = new char[25];
			for (int i = chars.Length - 1; i >= 0; i--)
			{
				int current = 0;
				for (int j = digits.Length - 1; j >= 0; j--)
				{
					current = (current << 8) | digits[j];
					digits[j] = (byte)(current / KeyChars.Length);
					current %= KeyChars.Length;
				}
				chars[i] = KeyChars[current];
			}
			string key = new string(chars);
			return string.Join("-", key.Substring(0, 5), key.Substring(5, 5), key.Substring(10, 5), key.Substring(15, 5), key.Substring(20, 5));
		}
	}
}
