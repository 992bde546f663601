// The client's AES-256 codec: game-server replies (AESDecrypt256, see README.md, the wire format) and its own stored files (Encrypt/Decrypt).
using System;
using System.Security.Cryptography;
using System.Text;

namespace VALMEBEX.Core.IO
{
	public static class StringCipher
	{
		/// <summary>
		/// Decodes Base64 of IV (16 bytes) followed by the AES-256-CBC cipher text; the key string's UTF-8 bytes, cut or
		/// zero-padded to 32, are the key. A text that is not Base64 is not cipher text either: CryptographicException.
		/// </summary>
		public static byte[] AESDecrypt256(string cipherText, string key)
		{
			byte[] all;
			try
			{
				all = Convert.FromBase64String(cipherText);
			}
			catch (FormatException e)
			{
				throw new CryptographicException(e.Message, e);
			}
			if (all.Length < 32 || all.Length % 16 != 0)
			{
				throw new CryptographicException("not an AES-256 cipher text");
			}

			using (Aes aes = Aes.Create())
			{
				aes.Key = KeyBytes(key);
				byte[] iv = new byte[16];
				Array.Copy(all, iv, 16);
				return aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv, PaddingMode.PKCS7);
			}
		}

		/// <summary>
		/// Encrypts a text for storing: Base64 of a random IV followed by the AES-256-CBC cipher text of its UTF-8 bytes,
		/// keyed by the SHA-256 of the pass phrase.
		/// </summary>
		public static string Encrypt(string plainText, string passPhrase)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(passPhrase));
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV, PaddingMode.PKCS7);
				byte[] all = new byte[16 + cipher.Length];
				aes.IV.CopyTo(all, 0);
				cipher.CopyTo(all, 16);
				return Convert.ToBase64String(all);
			}
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			byte[] all = Convert.FromBase64String(cipherText.Trim());
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(passPhrase));
				byte[] iv = new byte[16];
				Array.Copy(all, iv, 16);
				return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv, PaddingMode.PKCS7));
			}
		}

		private static byte[] KeyBytes(string key)
		{
			byte[] bytes = new byte[32];
			byte[] raw = Encoding.UTF8.GetBytes(key ?? string.Empty);
			Array.Copy(raw, bytes, Math.Min(raw.Length, 32));
			return bytes;
		}
	}
}
