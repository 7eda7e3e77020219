/*
 * Encrypts and decrypts strings with DES, deriving both the key and the IV from one secret string.
 * Crypt returns Base64 of the encrypted UTF-16 bytes and Decrypt reverses each step, so both sides
 * must use the same secret.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class KeyChainCrypto {
	/// <summary>
	/// The key takes the first eight secret bytes and repeats the last byte if the secret is
	/// shorter. The IV takes the bytes in reverse and repeats the first one. For "abc" this gives
	/// key abcccccc and IV cbaaaaaa.
	/// </summary>
	private static void GetKeys(string secret, out byte[] key, out byte[] iv) {
		byte[] secretAsBytes = Encoding.UTF8.GetBytes(secret);
		key = new byte[8];
		iv = new byte[8];

		for (int i = 0; i < key.Length; i++)
		{
			if (secretAsBytes.Length <= i)
				key[i] = secretAsBytes[secretAsBytes.Length - 1];
			else
				key[i] = secretAsBytes[i];
		}

		for (int i = 0; i < iv.Length; i++)
		{
			if ((secretAsBytes.Length - 1 - i) < 0)
				iv[i] = secretAsBytes[0];
			else
				iv[i] = secretAsBytes[secretAsBytes.Length - 1 - i];
		}
	}

	public static string Crypt(string text, string secret) {
		byte[] key, iv;
		GetKeys(secret, out key, out iv);
		SymmetricAlgorithm symAlgorithm = DES.Create();
		ICryptoTransform desdecrypt = symAlgorithm.CreateEncryptor(key, iv);
		byte[] inBlock = Encoding.Unicode.GetBytes(text);
		byte[] outBlock = desdecrypt.TransformFinalBlock(inBlock, 0, inBlock.Length);

		return Convert.ToBase64String(outBlock);
	}

	public static string Decrypt(string text, string secret) {
		byte[] key, iv;
		GetKeys(secret, out key, out iv);
		SymmetricAlgorithm symAlgorithm = DES.Create();
		ICryptoTransform desdecrypt = symAlgorithm.CreateDecryptor(key, iv);
		// A wrong secret can make the final block fail its padding check and throw a
		// CryptographicException.
		byte[] inBlock = Convert.FromBase64String(text);
		byte[] outBlock = desdecrypt.TransformFinalBlock(inBlock, 0, inBlock.Length);

		return Encoding.Unicode.GetString(outBlock);
	}
}
