using System;
using System.Security.Cryptography;
using System.Text;

// Encrypts the PlayerPrefs keys and values: AES with a fixed key and IV, so the same text always gives the same Base64.
public class AESKrypto
{
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("BombHunters-Save-Key-32-bytes!!!");
    private static readonly byte[] IV = Encoding.UTF8.GetBytes("BombHunters-IV16");

    public string Encrypt(string text)
    {
        using (Aes aes = Create())
        {
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), IV));
        }
    }

    public string Decrypt(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        try
        {
            using (Aes aes = Create())
            {
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), IV));
            }
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException)
        {
            return string.Empty;
        }
    }

    private static Aes Create()
    {
        Aes aes = Aes.Create();
        aes.Key = Key;
        return aes;
    }
}
