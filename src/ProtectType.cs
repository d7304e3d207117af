/*
 * Keeps an int encrypted in memory with a plain copy beside it. Each instance builds its own
 * random 16-character password. Setting Value encrypts the number's decimal text with that
 * password, reading Value decrypts and parses it, and GetDisplayValue returns the plain copy
 * without using the cipher.
 */
using UnityEngine;
using System;
using Security;

public class ProtectType
{
	// password.
	protected string password;

	// encrypted value.
	protected string encryptedValue;

	// real value.
	protected long do_not_hacking;

	/// <summary>
	/// default constructor.
	/// </summary>
	public ProtectType()
	{
		Init(0);
	}

	public ProtectType(int val)
	{
		Init(val);		
	}

	protected static string words = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	/// <summary>
	/// initialize.
	/// </summary>
	public void Init(int val)
	{
		// password generate.
		for( int i = 0 ; i < 16 ; ++i )
		{
			// The int overload of Random.Range excludes its upper bound 62, so every index falls
			// inside the 62-character table; a second Init call appends 16 more characters to the
			// existing password.
			this.password += words[UnityEngine.Random.Range(0,words.Length)];
		}
		
		// initialize.
		do_not_hacking = val;
		Value = val;
	}

	/// <summary>
	/// return real value.
	/// real value security.
	/// </summary>
	public int Value
	{
		set
		{
			// inspector value store.
			do_not_hacking = value;

			// string convert.
			string val = value.ToString();
			
			// using security algorithm(AES).
			AESCipher aes = AESCipher.Instance;
			// ini.
			
			aes.Init(password, password);
			// encryption.
			encryptedValue = aes.Encrypt( val);
		}
		get 
		{
			AESCipher aes = AESCipher.Instance;

			// The cipher is set to this object's password before each decrypt, so the result never
			// depends on what an earlier call left in it.
			aes.Init(password,password);
			string val = aes.Decrypt( encryptedValue );
			return Int32.Parse( val );
		}
	}

	public long GetDisplayValue
	{
		get{return do_not_hacking;}
	}
}
