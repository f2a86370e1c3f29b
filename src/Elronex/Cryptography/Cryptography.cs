/*
 * Encrypts and decrypts strings as Base64 text with AES in CBC mode and PKCS7 padding. Each pair
 * of methods derives its key and IV from a fixed pass phrase and salt through PBKDF2, so
 * encrypting the same text twice gives the same Base64. Encrypt and Decrypt use a 128-bit key, and
 * the Rijndael pair a 256-bit one. Decryption failures are logged and return an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Elronex.Cryptography
{
	public static class Cryptography
	{
		private const string passPhrase = "Teldavik-WNTGD-0x307110";
		private const string rijndaelPassPhrase = "Teldavik-WNTGD-Discord-Rijndael";
		private static readonly byte[] salt = Encoding.UTF8.GetBytes("Elronex.Salt.307110");

		public static string Encrypt(string plainText)
		{
			return EncryptWithPass(plainText, passPhrase, 128);
		}

		public static string Decrypt(string cipherText)
		{
			return DecryptWithPass(cipherText, passPhrase, 128);
		}

		public static string EncryptRijndael(string plainText)
		{
			return EncryptWithPass(plainText, rijndaelPassPhrase, 256);
		}

		public static string DecryptRijndael(string cipherText)
		{
			return DecryptWithPass(cipherText, rijndaelPassPhrase, 256);
		}

		private static Aes CreateAes(string pass, int keySize)
		{
			Aes aes = Aes.Create();
			aes.KeySize = keySize;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			// One PBKDF2 call with SHA-256 and 1000 iterations yields both key and IV: for a
			// 256-bit key that is 32 + 16 = 48 bytes, split 32 to the key and 16 to the IV.
			byte[] derived = Rfc2898DeriveBytes.Pbkdf2(pass, salt, 1000, HashAlgorithmName.SHA256, keySize / 8 + 16);
			byte[] key = new byte[keySize / 8];
			byte[] iv = new byte[16];
			Buffer.BlockCopy(derived, 0, key, 0, key.Length);
			Buffer.BlockCopy(derived, key.Length, iv, 0, iv.Length);
			aes.Key = key;
			aes.IV = iv;
			return aes;
		}

		private static string EncryptWithPass(string plainText, string pass, int keySize)
		{
			if (plainText == null)
			{
				// Null is treated as empty, which still encrypts to one full 16-byte padding
				// block.
				plainText = string.Empty;
			}
			using (Aes aes = CreateAes(pass, keySize))
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);
				byte[] cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
				return Convert.ToBase64String(cipherBytes);
			}
		}

		private static string DecryptWithPass(string cipherText, string pass, int keySize)
		{
			// Null input, malformed Base64 and padding that fails its check all throw into the
			// catch, so callers get an empty string instead of an exception.
			try
			{
				using (Aes aes = CreateAes(pass, keySize))
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] cipherBytes = Convert.FromBase64String(cipherText);
					byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
					return Encoding.UTF8.GetString(plainBytes);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Could not decrypt text when running Cryptography.Decrypt(): " + e.Message);
				return string.Empty;
			}
		}
	}
}
