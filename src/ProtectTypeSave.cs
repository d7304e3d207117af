/*
 * Keeps an int encrypted in PlayerPrefs under the key given to the constructor, using the password
 * held by DataManager. The stored string is the source of truth: every read of Value decrypts it
 * again, and every write encrypts it and stores it. Only writes refresh the plain copy returned by
 * GetDisplayValue.
 */
using UnityEngine;
using System;
using Security;

public class ProtectTypeSave
{
    // password.
    protected string password;

    // real value.
    protected int can_not_be_hacked;

    // key
    protected readonly string key;

    public ProtectTypeSave(string key)
    {
        this.key = key;
        this.Init();
    }


    /// <summary>
    /// initialize.
    /// </summary>
    public void Init()
    {
        password = DataManager.Instance.ProtectTypeSaveKey;
        // Unity's GetString returns an empty string for a missing key, so on a first run this
        // stores an encrypted 0 under the key.
        if (PlayerPrefs.GetString(key) == null || PlayerPrefs.GetString(key) == string.Empty)
        {
            Value = 0;
        }
        else
        {
            AESCipher aes = AESCipher.Instance;

            aes.Init(password, password);
            string val = aes.Decrypt(PlayerPrefs.GetString(key));
            // Assigning through Value writes the stored string back and fills the plain copy,
            // which would otherwise stay unset after loading.
            this.Value = Int32.Parse(val);
        }
    }

    /// <summary>
    /// return real value.
    /// real value security.
    /// </summary>
    public int Value
    {
        get
        {
            AESCipher aes = AESCipher.Instance;

            aes.Init(password, password);
            string val = aes.Decrypt(PlayerPrefs.GetString(key));
            return Int32.Parse(val);
        }
        set
        {
            // inspector value store.
            can_not_be_hacked = value;

            // string convert.
            string val = value.ToString();

            // using security algorithm(AES).
            AESCipher aes = AESCipher.Instance;
            // ini.

            aes.Init(password, password);
            // encryption.
            PlayerPrefs.SetString(key, aes.Encrypt(val));
        }
    }

    public int GetDisplayValue
    {
        get { return can_not_be_hacked; }
    }
}
