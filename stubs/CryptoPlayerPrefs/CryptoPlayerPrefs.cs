// Stand-in for the CryptoPlayerPrefs asset: typed preferences stored through UnityEngine.PlayerPrefs under
// keys hashed with the salt, with values scrambled as chosen by useXor (XOR with a salt-derived key
// stream) and useRijndael (AES from the framework, key derived from the salt), stored as base64 strings.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptoPlayerPrefs
{
    static int _salt = int.MaxValue;
    static bool _rijndael = true;
    static bool _xor = true;

    public static void setSalt(int salt) => _salt = salt;
    public static void useRijndael(bool use) => _rijndael = use;
    public static void useXor(bool use) => _xor = use;

    public static bool HasKey(string key) => PlayerPrefs.HasKey(Hash(key));
    public static void Save() => PlayerPrefs.Save();

    public static void SetString(string key, string value) => Put(key, value ?? "");
    public static string GetString(string key) => Take(key) ?? "";

    public static void SetInt(string key, int value) => Put(key, value.ToString(CultureInfo.InvariantCulture));
    public static int GetInt(string key) =>
        int.TryParse(Take(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

    public static void SetLong(string key, long value) => Put(key, value.ToString(CultureInfo.InvariantCulture));
    public static long GetLong(string key) =>
        long.TryParse(Take(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : 0L;

    static void Put(string key, string plain) => PlayerPrefs.SetString(Hash(key), Encrypt(plain));

    /// <summary>The stored value decrypted, or null when there is none or it does not decrypt with the current settings.</summary>
    static string Take(string key)
    {
        string hashed = Hash(key);
        if (!PlayerPrefs.HasKey(hashed)) return null;
        try { return Decrypt(PlayerPrefs.GetString(hashed)); }
        catch (FormatException) { return null; }
        catch (CryptographicException) { return null; }
    }

    /// <summary>The stored key: SHA-256 of the salted key, hex.</summary>
    static string Hash(string key) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(_salt.ToString(CultureInfo.InvariantCulture) + ":" + key)));

    static byte[] Derive(string purpose) =>
        SHA256.HashData(Encoding.UTF8.GetBytes(purpose + ":" + _salt.ToString(CultureInfo.InvariantCulture)));

    static byte[] Xor(byte[] data)
    {
        byte[] pad = Derive("xor");
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++) result[i] = (byte)(data[i] ^ pad[i % pad.Length] ^ (byte)(i * 31));
        return result;
    }

    static string Encrypt(string plain)
    {
        byte[] data = Encoding.UTF8.GetBytes(plain);
        if (_xor) data = Xor(data);
        if (_rijndael)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Derive("aes");
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(data, aes.IV);
                byte[] joined = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(joined, 0);
                cipher.CopyTo(joined, aes.IV.Length);
                data = joined;
            }
        }
        return Convert.ToBase64String(data);
    }

    static string Decrypt(string stored)
    {
        byte[] data = Convert.FromBase64String(stored);
        if (_rijndael)
        {
            if (data.Length < 32) throw new CryptographicException("too short");
            using (Aes aes = Aes.Create())
            {
                aes.Key = Derive("aes");
                data = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
            }
        }
        if (_xor) data = Xor(data);
        return Encoding.UTF8.GetString(data);
    }
}

namespace ZKWCryptoPlayerPrefs
{
    /// <summary>Holds the namespace the game imports; the asset's types live in the global namespace here.</summary>
    internal static class NamespaceMarker { }
}
