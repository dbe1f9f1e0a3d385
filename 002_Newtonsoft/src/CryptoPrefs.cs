/*
 * Wraps PlayerPrefs so that string values are stored as Base64 text of their UTF-8 bytes passed
 * through GameDataManager.Encrypt with the fixed Key, and read back through
 * GameDataManager.Decrypt. Ints take the same string path as their decimal text, and HasKey and
 * Save go straight to PlayerPrefs.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are kept AES-encrypted.
/// </summary>
public static class CryptoPrefs
{
    private const string Key = "PoolPrefsAesKey1";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        string value = PlayerPrefs.GetString(key, null);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }
        return Encoding.UTF8.GetString(GameDataManager.Decrypt(Convert.FromBase64String(value), Key));
    }

    public static void SetString(string key, string value)
    {
        // A null or empty value is stored without encryption, so GetString later returns its
        // default for that key.
        PlayerPrefs.SetString(key, string.IsNullOrEmpty(value) ? value : Convert.ToBase64String(GameDataManager.Encrypt(Encoding.UTF8.GetBytes(value), Key)));
    }

    public static int GetInt(string key, int defaultValue)
    {
        int value;
        return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
