using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MyTextIsTreasure
{
	/// <summary>
	/// AES encryption of a treasure with a key derived from the password. The file holds the salt,
	/// the IV and then the encrypted text.
	/// </summary>
	public class CryptWarrior
	{
		private const int SALT_SIZE = 16;
		private const int ITERATIONS = 10000;

		public static void EncryptToFile(string content, string filename, string password)
		{
			byte[] salt = new byte[SALT_SIZE];
			using(RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}
			using(Aes aes = CreateAes(password, salt))
			{
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(content);
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
				using(FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
				{
					fs.Write(salt, 0, salt.Length);
					fs.Write(aes.IV, 0, aes.IV.Length);
					fs.Write(cipher, 0, cipher.Length);
				}
			}
		}

		/// <summary>
		/// A wrong password throws a CryptographicException or gives bytes that are not the text.
		/// </summary>
		public static string DecryptFromFile(string filename, string password)
		{
			byte[] data = File.ReadAllBytes(filename);
			byte[] salt = new byte[SALT_SIZE];
			Array.Copy(data, salt, SALT_SIZE);
			using(Aes aes = CreateAes(password, salt))
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				Array.Copy(data, SALT_SIZE, iv, 0, iv.Length);
				aes.IV = iv;
				int start = SALT_SIZE + iv.Length;
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, start, data.Length - start);
				return Encoding.UTF8.GetString(plain);
			}
		}

		private static Aes CreateAes(string password, byte[] salt)
		{
			Aes aes = Aes.Create();
			using(Rfc2898DeriveBytes keyMaker = new Rfc2898DeriveBytes(password, salt, ITERATIONS))
			{
				aes.Key = keyMaker.GetBytes(32);
			}
			return aes;
		}
	}
}
