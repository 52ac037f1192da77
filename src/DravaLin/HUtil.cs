/*
 * Shared helpers: the Onlined flag that chooses between offline and server paths, connection
 * probes, the string encryption used for every PlayerPrefs value here, the MD5 check code sent
 * with requests, and a random lowercase token generator. Encrypt and Decrypt form a pair: Rijndael
 * with a 256-bit key and block, CBC, zero padding and Base64 text. A value stored with one must be
 * read with the other using the same key and IV.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using Teltetor.WWW;
using MiniJSON;
using Teltetor.Services.Network.Json;
using AssemblyCSharp;
using LitJson;
using RSG;

namespace DravaLin
{
	/// <summary>
	/// Utility functions.
	/// </summary>
	public static class HUtil
	{
		/// <summary>
		/// Read by HUserData.Recovery to choose local heart regeneration over the server call.
		/// </summary>
		public static bool Onlined = false;

		public static bool GivenSerialPresent = false;

		public static bool GivenFbPresent = false;

		public static string sKy = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE";
		public static string sIV = "YOUR_32_BYTE_INITIAL_VECTOR_HERE";

		/// <summary>
		/// GETs confirm_connection.php and reports true on any successful response and false on
		/// error. CheckConnection is the same but uses HiddenAlertGET.
		/// </summary>
		public static void ConfirmConnection (Action<bool> onCompleted)
		{
			var http = new Http ();
			string url = HRequestParam.GetUrl () + "confirm_connection.php";
			http.GET (url, delegate(HttpResponse response) {
				Debug.Log ("success");
				onCompleted (true);
			}, delegate(HttpResponse errorResponse) {
				Debug.Log ("error");
				onCompleted (false);
			});
		}

		public static void CheckConnection (Action<bool> onCompleted)
		{
			var http = new Http ();
			string url = HRequestParam.GetUrl () + "confirm_connection.php";
			http.HiddenAlertGET (url, delegate(HttpResponse response) {
				Debug.Log ("success");
				onCompleted (true);
			}, delegate(HttpResponse errorResponse) {
				Debug.Log ("error");
				onCompleted (false);
			});
		}

		/// <summary>
		/// Encrypt the specified text.
		/// </summary>
		/// <param name="prm_text_to_encrypt">Text.</param>
		public static string Encrypt(string prm_text_to_encrypt,string prm_key = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE",string prm_iv =  "YOUR_32_BYTE_INITIAL_VECTOR_HERE") 
		{
			string sToEncrypt = prm_text_to_encrypt;

			// Rijndael with a 256-bit block is not the 128-bit-block AES. The key and IV strings
			// must each encode to 32 UTF-8 bytes for CreateEncryptor to accept them.
			RijndaelManaged myRijndael = new RijndaelManaged();
			// Zero padding fills the last block with NUL bytes: a 10-byte input becomes 32 bytes,
			// and a 32-byte input stays 32. Decrypted text can therefore end in NULs.
			myRijndael.Padding = PaddingMode.Zeros;
			myRijndael.Mode = CipherMode.CBC;
			myRijndael.KeySize = 256;
			myRijndael.BlockSize = 256;

			byte[] encrypted ;
			byte[] toEncryptArray;

			byte[] key = new byte[0];
			byte[] IV = new byte[0];
			key = System.Text.Encoding.UTF8.GetBytes(prm_key);
			IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

			ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

			MemoryStream msEncrypt = new MemoryStream();
			CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

			toEncryptArray = UTF8Encoding.UTF8.GetBytes(sToEncrypt);
			csEncrypt.Write(toEncryptArray, 0, toEncryptArray.Length);
			// FlushFinalBlock pads and writes the last block before the stream is read.
			csEncrypt.FlushFinalBlock();

			encrypted = msEncrypt.ToArray();

			return (Convert.ToBase64String(encrypted));
		}

		/// <summary>
		/// Decrypt the specified text.
		/// </summary>
		/// <param name="prm_text_to_decrypt">Text.</param>
		public static string Decrypt(string prm_text_to_decrypt,string prm_key = "YOUR_32_BYTE_ENCRYPTION_KEY_HERE",string prm_iv =  "YOUR_32_BYTE_INITIAL_VECTOR_HERE") 
		{
			string sEncryptedString = prm_text_to_decrypt;

			RijndaelManaged myRijndael = new RijndaelManaged();
			myRijndael.Padding = PaddingMode.Zeros;
			myRijndael.Mode = CipherMode.CBC;
			myRijndael.KeySize = 256;
			myRijndael.BlockSize = 256;

			byte[] key = new byte[0];
			byte[] IV = new byte[0];
			key = System.Text.Encoding.UTF8.GetBytes(prm_key);
			IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

			ICryptoTransform decryptor = myRijndael.CreateDecryptor(key, IV);

			byte[] sEncrypted = System.Convert.FromBase64String(sEncryptedString);
			// The buffer is as long as the ciphertext, so after the plaintext is read, any unused
			// tail stays zero. Together with zero padding this leaves trailing NULs, which callers
			// remove with TrimEnd('\0').
			byte[] fromEncryptArray = new byte[sEncrypted.Length];

			MemoryStream msDecrypt = new MemoryStream(sEncrypted);
			CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

			// A single Read call; its count is not used, and the whole buffer is decoded.
			int endpos = csDecrypt.Read(fromEncryptArray, 0, fromEncryptArray.Length);

			string sDecrypted = System.Text.Encoding.UTF8.GetString(fromEncryptArray);
			return sDecrypted;
		}

		public static void SetEncryptPlayerPrefs(string key, string value)
		{
			PlayerPrefs.SetString(key, Encrypt(value, HUtil.sKy, HUtil.sIV));
		}

		public static string GetEncryptPlayerPrefs(string key)
		{
			string val = String.Empty;
			try
			{
				// A missing key yields an empty string; a decrypt failure is logged and also
				// yields the empty string.
				if (!PlayerPrefs.HasKey(key))
				{
					return val;
				}
				val = HUtil.Decrypt(PlayerPrefs.GetString(key), HUtil.sKy, HUtil.sIV).TrimEnd('\0');
			}
			catch(Exception e)
			{
				Debug.LogError("Decrypt Failed:" + e + " key=" + key + " string=" + PlayerPrefs.GetString(key) );
			}

			return val;
		}

		/// <summary>
		/// Creates the check code.
		/// </summary>
		/// <returns>The check code.</returns>
		/// <param name="dateString">Date string.</param>
		public static string CreateCheckCode( string dateString, string verifyCode )
		{
			// The hash input is verifyCode followed by dateString, whatever the parameter names
			// suggest. Sync passes (loginDt, token), so the token comes first; Verify passes (time
			// text, verify code), so the verify code comes first. The output is the 32-character
			// lowercase hex MD5.
			string checkCode = verifyCode + dateString;

			MD5 md5 = MD5.Create();
			byte[] inputBytes = Encoding.UTF8.GetBytes( checkCode );
			byte[] hash = md5.ComputeHash(inputBytes);

			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash)
			{
				sb.Append(b.ToString("x2"));
			}
			
			return sb.ToString();
		}

		public static string PasswordGenerator( int iLength )  {
			RNGCryptoServiceProvider crypt_rnd = new RNGCryptoServiceProvider();
			byte[] arr = new byte[iLength];
			byte[] rnd = new byte[1];
			for (int i = 0; i < arr.Length; i++) {
				do {
					crypt_rnd.GetBytes(rnd);
				} while (rnd[0] >= 234);
				int num = rnd[0] % 26;
				// Adding 97 maps the remainder into ASCII 'a' to 'z': a byte of 30 gives 30 % 26 =
				// 4, then 101, the letter 'e'.
				num += 97;
				arr[i] = (byte)num;
			}
			return Encoding.GetEncoding("utf-8").GetString(arr);
		}
	}
}
