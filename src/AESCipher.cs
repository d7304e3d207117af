/*
 * AES (CBC, PKCS7) over strings, shared by ProtectType and ProtectTypeSave. Init takes the password
 * as key and IV (the first 16 UTF-8 bytes of each, zero-padded when shorter); Encrypt returns the
 * cipher text as base64 and Decrypt turns that back into the plain string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
	public class AESCipher
	{
		static AESCipher _instance;

		public static AESCipher Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new AESCipher();
				}
				return _instance;
			}
		}

		readonly Aes aes = Aes.Create();
		byte[] iv;

		public void Init(string key, string iv)
		{
			aes.Key = ToBlock(key);
			this.iv = ToBlock(iv);
		}

		public string Encrypt(string plain)
		{
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv));
		}

		public string Decrypt(string cipher)
		{
			return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), iv));
		}

		static byte[] ToBlock(string password)
		{
			byte[] block = new byte[16];
			byte[] bytes = Encoding.UTF8.GetBytes(password);
			Array.Copy(bytes, block, Math.Min(bytes.Length, block.Length));
			return block;
		}
	}
}
