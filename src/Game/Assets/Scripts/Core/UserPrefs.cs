/*
 * Stores typed values in PlayerPrefs under transformed key names, keeping every value as a Base64
 * string produced by Security. Each getter recomputes the key transform, checks HasKey and decodes
 * the value with the matching Security method. The one-argument getters fall back to 0, empty or
 * false, and the two-argument getters fall back to the caller's default. A value must be read back
 * with the type it was written with; for example, a stored float "1.5" read through GetInt makes
 * int.Parse throw.
 */
using System;
using System.Text;
using UnityEngine;

public class UserPrefs
{
    /// <summary>
    /// This constant is cycled character by character as an additive key for secKey and unsecKey;
    /// changing it makes every previously stored key unreachable under the new names.
    /// </summary>
    private const string encrypt = "kf8!5s4D/8f#1d5W1*Ad?gB9+5W4q3";
    #region Public Functions
    public static void SetLong(string key, long val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secLong(val));
    }
    public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secInt(val));
    }
    public static void SetFloat(string key, float val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secFloat(val));
    }
    public static void SetString(string key, string val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secString(val));
    }
    public static void SetBool(string key, bool val)
    {
        // Booleans are stored as the integers 1 and 0.
        PlayerPrefs.SetString(secKey(key), Security.secInt(val ? 1 : 0));
    }

    public static long GetLong(string key, long def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecLong(PlayerPrefs.GetString(secKey(key)));
        }
        return def;
    }
    public static long GetLong(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecLong(PlayerPrefs.GetString(secKey(key)));
        }
        return 0;
    }
    public static int GetInt(string key, int def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecInt(PlayerPrefs.GetString(secKey(key)));
        }
        return def;
    }
    public static int GetInt(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecInt(PlayerPrefs.GetString(secKey(key)));
        }
        return 0;
    }
    public static float GetFloat(string key, float def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecFloat(PlayerPrefs.GetString(secKey(key)));
        }
        return def;
    }
    public static float GetFloat(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecFloat(PlayerPrefs.GetString(secKey(key)));
        }
        return 0f;
    }
    public static string GetString(string key, string def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecString(PlayerPrefs.GetString(secKey(key)));
        }
        return def;
    }
    public static string GetString(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecString(PlayerPrefs.GetString(secKey(key)));
        }
        return string.Empty;
    }
    public static bool GetBool(string key, bool def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            // Only a stored 1 reads as true; any other number reads as false.
            return (Security.unSecInt(PlayerPrefs.GetString(secKey(key))) == 1) ? true : false;
        }
        return def;
    }
    public static bool GetBool(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return (Security.unSecInt(PlayerPrefs.GetString(secKey(key))) == 1) ? true : false;
        }
        return false;
    }
    public static void DeleteKey(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            PlayerPrefs.DeleteKey(secKey(key));
        }
    }
    public static void DeleteAll()
    {
        // Clears every PlayerPrefs entry, including ones not written through this class.
        PlayerPrefs.DeleteAll();
    }
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(secKey(key));
    }
    #endregion

    #region Private Functions
    private static string secKey(string key)
    {
        string encKey = string.Empty;

        int index = 0;
        // Each character code is added to the constant's character at the same position, wrapping
        // back to the constant's start after its last character, and the sum is reduced modulo
        // 255; for example, codes 100 and 60 give 160, while 200 and 90 give 290 % 255 = 35.
        for (int i = 0; i <= key.Length - 1; i++)
        {
            encKey += Convert.ToChar((Convert.ToInt32(key[i]) + Convert.ToInt32(encrypt[index])) % 255);
            index++;
            if (index == encrypt.Length) index = 0;
        }
        return encKey;
    }
    private static string unsecKey(string encKey)
    {
        string key = string.Empty;
        int temp = 0;
        int index = 0;
        for (int i = 0; i <= encKey.Length - 1; i++)
        {
            temp = Convert.ToInt32(encKey[i]) - Convert.ToInt32(encrypt[index]);
            // Reverses secKey: a difference at or below 0 is lifted by 255, so 35 minus 90 gives
            // -55, and adding 255 gives back 200.
            if (temp <= 0) temp += 255;
            else temp %= 255;
            key += Convert.ToChar(temp);
            index++;
            if (index == encrypt.Length) index = 0;
        }
        return key;
    }
    #endregion
}
