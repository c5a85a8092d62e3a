using System;
using System.IO;
using System.Security.Cryptography;

namespace TalbeRel.NelementsSystem.Setup
{
	public class EncryptionTool
	{
		/// <summary>
		/// Reads what "openssl enc -aes-256-cbc -pbkdf2 -salt" writes: "Salted__", an 8-byte salt,
		/// then AES-256-CBC with PKCS7 padding, keyed by PBKDF2 (HMAC-SHA256, 10000 iterations).
		/// </summary>
		public bool DecryptFile(string inputFile, string outputFile, string password)
		{
			if (password == null)
				return false;
			byte[] packed = File.ReadAllBytes(inputFile);
			byte[] salt = new byte[8];
			Array.Copy(packed, 8, salt, 0, 8);
			byte[] keyAndIV = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256).GetBytes(48);
			using (Aes aes = Aes.Create())
			{
				byte[] key = new byte[32], iv = new byte[16];
				Array.Copy(keyAndIV, key, 32);
				Array.Copy(keyAndIV, 32, iv, 0, 16);
				try
				{
					byte[] unpacked = aes.CreateDecryptor(key, iv).TransformFinalBlock(packed, 16, packed.Length - 16);
					File.WriteAllBytes(outputFile, unpacked);
					return true;
				}
				catch (CryptographicException)
				{
					// A wrong password leaves the padding wrong.
					return false;
				}
			}
		} // DecryptFile
	} // public class EncryptionTool
}
