/*
 * Turns numbers and strings into Base64 text of their UTF-8 form and back. The timer, score and
 * coin values are held only in that form in static fields and converted on every property get and
 * set. The get helpers convert loosely typed objects, using null and empty defaults, and Md5Sum
 * produces a lowercase hex digest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;

public class Security
{
    /// <summary>
    /// These stay empty until first set; the decoders map empty to 0, so timer, score and coin read
    /// 0 before any assignment.
    /// </summary>
    private static string _timer = string.Empty;
    private static string _score = string.Empty;
    private static string _coin = string.Empty;
    public static float timer
    {
        get
        {
            return unSecFloat(_timer);
        }
        set
        {
            _timer = secFloat(value);
        }
    }
    public static int score
    {
        get
        {
            return unSecInt(_score);
        }
        set
        {
            _score = secInt(value);
        }
    }
    public static int coin
    {
        get
        {
            return unSecInt(_coin);
        }
        set
        {
            _coin = secInt(value);
        }
    }

    /// <summary>
    /// Example: 42 becomes the text "42", then its UTF-8 bytes, then the Base64 string "NDI=".
    /// </summary>
    public static string secLong(long val)
    {
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(val.ToString());
        string str = Convert.ToBase64String(encbuff);
        return str;
    }
    public static string secInt(int val)
    {        
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(val.ToString());
        string str = Convert.ToBase64String(encbuff);
        return str;
    }
    public static string secFloat(float val)
    {
        // float.ToString and float.Parse both use the current culture, so the text round-trips
        // while that culture stays the same.
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(val.ToString());
        string str = Convert.ToBase64String(encbuff);
        return str;
    }
    public static string secString(string val)
    {
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(val);
        string str = Convert.ToBase64String(encbuff);
        return str;
    }
    public static long unSecLong(string sec)
    {
        if (sec != string.Empty)
        {
            byte[] decbuff = Convert.FromBase64String(sec);
            string str = System.Text.Encoding.UTF8.GetString(decbuff);
            // Throws if the decoded text is not a valid long, for example text written by secFloat
            // such as "1.5".
            return long.Parse(str);
        }
        return 0;
    }
    public static int unSecInt(string sec)
    {
        if (sec != string.Empty)
        {
            byte[] decbuff = Convert.FromBase64String(sec);
            string str = System.Text.Encoding.UTF8.GetString(decbuff);
            return int.Parse(str);
        }
        return 0;
    }
    public static float unSecFloat(string sec)
    {
        if (sec != string.Empty)
        {
            byte[] decbuff = Convert.FromBase64String(sec);
            string str = System.Text.Encoding.UTF8.GetString(decbuff);
            return float.Parse(str);
        }
        return 0;
    }
    public static string unSecString(string sec)
    {
        if (sec != string.Empty)
        {
            byte[] decbuff = Convert.FromBase64String(sec);
            string str = System.Text.Encoding.UTF8.GetString(decbuff);
            return str;
        }
        return string.Empty;
    }
    public static string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits; for example, 10 gives "a", padded to
            // "0a", and 16 bytes give 32 characters.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
    public static string getString(object val)
    {
        if (val != null)
            return val.ToString();
        return string.Empty;
    }
    public static int getInt(object val)
    {
        if (val != null)
        {
            // Empty text maps to 0; any other non-numeric text makes int.Parse throw.
            if (val.ToString() != string.Empty)
                return int.Parse(val.ToString());
            return 0;
        }
        return 0;
    }
    public static float getFloat(object val)
    {
        if (val != null)
        {
            if (val.ToString() != string.Empty)
                return float.Parse(val.ToString());
            return 0f;
        }
        return 0f;
    }
    public static bool getBool(object val)
    {
        // This is an unboxing cast, so a value that is not a boxed bool throws
        // InvalidCastException.
        if (val != null)
            return (bool)val;
        return false;
    }
    public static ArrayList getArray(object val)
    {
        if (val != null)
            return (ArrayList)val;
        // Null gives a new empty list rather than null, so callers can iterate without a check.
        return new ArrayList();
    }
}
