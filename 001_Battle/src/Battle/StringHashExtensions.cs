using System;
using System.Security.Cryptography;
using System.Text;

namespace Battle
{
	public static class StringHashExtensions
	{
		/// <summary>
		/// The first four bytes (little-endian) of the SHA-256 digest of the UTF-8 text, so the same
		/// text gives the same seed on every machine.
		/// </summary>
		public static int GetSha2256HashCode(this string text)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToInt32(hash, 0);
		}
	}
}
