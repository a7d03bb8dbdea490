using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TelvaBex
{
	/// <summary>
	/// AES encryption of text under a key and IV taken from the password's SHA-512 hash; the
	/// result is Base64.
	/// </summary>
	public static class Cryptography
	{
		const int PasswordByteLength = 24;

		/// <summary>
		/// A new random password is made for every call; the same pair is needed to decrypt.
		/// </summary>
		public static void EncryptAesBase64(string plain, out string password, out string encrypted)
		{
			password = CreatePassword();
			using (var aes = CreateAes(password))
			using (var encryptor = aes.CreateEncryptor())
			{
				byte[] src = Encoding.UTF8.GetBytes(plain);
				encrypted = Convert.ToBase64String(encryptor.TransformFinalBlock(src, 0, src.Length));
			}
		}

		public static void DecryptAesBase64(string encrypted, string password, out string plain)
		{
			using (var aes = CreateAes(password))
			using (var decryptor = aes.CreateDecryptor())
			{
				byte[] src = Convert.FromBase64String(encrypted);
				plain = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(src, 0, src.Length));
			}
		}

		static Aes CreateAes(string password)
		{
			var aes = Aes.Create();
			// パスワードのハッシュから鍵(256bit)と初期化ベクトル(128bit)を取る
			using (var sha = SHA512.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
				aes.Key = hash.Take(32).ToArray();
				aes.IV = hash.Skip(32).Take(16).ToArray();
			}
			return aes;
		}

		static string CreatePassword()
		{
			var bytes = new byte[PasswordByteLength];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(bytes);
			}
			return Convert.ToBase64String(bytes);
		}
	}
}
