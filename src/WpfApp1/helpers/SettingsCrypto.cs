using System;
using System.Security.Cryptography;
using System.Text;

namespace WpfApp1.helpers
{
    /// <summary>
    /// Encrypts the values that settings.json stores (credentials, playlist ids) as Base64 text. The
    /// key and IV are fixed, so the same value always gives the same text; an empty or missing value
    /// stays "".
    /// </summary>
    public static class SettingsCrypto
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("WpfApp1.settings.key"));
        private static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes("WpfApp1.settings.iv"));

        public static string Encrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            using Aes aes = Aes.Create();
            aes.Key = Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(value), IV));
        }

        public static string Decrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            using Aes aes = Aes.Create();
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(value), IV));
        }
    }
}
