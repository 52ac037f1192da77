// Stand-in for the game server: the protocol's encryption (256-bit Rijndael, zero padding) and check codes.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn
{
	/// <summary>
	/// The same format as the game's HUtil: verify codes travel encrypted with its key and IV,
	/// and a check code is the MD5 of a one-time value followed by a date string.
	/// </summary>
	public static class ProtocolCrypto
	{
		public const string Key = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";
		public const string IV = "YOUR_32_BYTE_INITIAL_VECTOR_HERE";

		static RijndaelManaged Create()
		{
			var rijndael = new RijndaelManaged();
			rijndael.Padding = PaddingMode.Zeros;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = 256;
			rijndael.BlockSize = 256;
			return rijndael;
		}

		public static string Encrypt(string text)
		{
			using (var rijndael = Create())
			using (var encryptor = rijndael.CreateEncryptor(Encoding.UTF8.GetBytes(Key), Encoding.UTF8.GetBytes(IV)))
			using (var memory = new MemoryStream())
			{
				using (var crypto = new CryptoStream(memory, encryptor, CryptoStreamMode.Write))
				{
					byte[] bytes = Encoding.UTF8.GetBytes(text);
					crypto.Write(bytes, 0, bytes.Length);
					crypto.FlushFinalBlock();
				}
				return Convert.ToBase64String(memory.ToArray());
			}
		}

		/// <summary>
		/// MD5 in lower-case hex of value + date, as the game's HUtil.CreateCheckCode makes it.
		/// </summary>
		public static string CheckCode(string value, string date)
		{
			using (var md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value + date));
				var text = new StringBuilder();
				foreach (byte b in hash)
				{
					text.Append(b.ToString("x2"));
				}
				return text.ToString();
			}
		}

		public static string RandomLetters(Random random, int length)
		{
			var text = new StringBuilder();
			for (int i = 0; i < length; i++)
			{
				text.Append((char)('a' + random.Next(26)));
			}
			return text.ToString();
		}
	}
}
