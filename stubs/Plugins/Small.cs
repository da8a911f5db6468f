// Stand-ins for the small plug-ins: UnbiasedTime, ObscuredPrefs (Anti-Cheat Toolkit) and GoogleMobileAds' AdPosition.
using System;
using System.Text;
using UnityEngine;

namespace UnbiasedTimeManager
{
    public class UnbiasedTime
    {
        public static UnbiasedTime Instance { get { return Singleton<UnbiasedTime>.Instance; } }
        public DateTime Now() { return DateTime.Now; }
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // Keeps its values in PlayerPrefs under its own encoded keys.
    public static class ObscuredPrefs
    {
        const string secret = "LoopTaxi";

        static byte[] Xor(byte[] b)
        {
            for (int i = 0; i < b.Length; i++) b[i] ^= (byte)secret[i % secret.Length];
            return b;
        }

        static string Encode(string text) { return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text))); }
        static string Decode(string text) { return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text))); }

        static string Key(string key) { return "obscured:" + Encode(key); }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.HasKey(Key(key)) ? int.Parse(Decode(PlayerPrefs.GetString(Key(key)))) : defaultValue;
        }

        public static void SetInt(string key, int value) { PlayerPrefs.SetString(Key(key), Encode(value.ToString())); }
        public static bool GetBool(string key, bool defaultValue) { return GetInt(key, defaultValue ? 1 : 0) == 1; }
        public static void SetBool(string key, bool value) { SetInt(key, value ? 1 : 0); }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }
}
