// Stand-in for the CryptoPrefs plugin (PlayerPrefs with hidden keys and values): each int is kept in
// PlayerPrefs under "cp_" + the key in Base64, as a string with the value mixed with a key hash.
using System;
using System.Text;
using UnityEngine;

public static class CryptoPrefs
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        string stored = PlayerPrefs.GetString(PrefKey(key), "");
        if (stored.Length == 0 || !int.TryParse(stored, out int mixed))
        {
            return defaultValue;
        }
        return mixed ^ Mask(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(PrefKey(key), (value ^ Mask(key)).ToString());
    }

    private static string PrefKey(string key)
    {
        return "cp_" + Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
    }

    private static int Mask(string key)
    {
        int h = 17;
        foreach (char c in key)
        {
            h = unchecked(h * 31 + c);
        }
        return h;
    }
}
