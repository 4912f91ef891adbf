using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FenviDex
{
    /// <summary>
    /// Passphrase encryption of strings, shared with both updaters (same key derivation and
    /// initialisation vector), so a file written here is read there. Rijndael in CBC mode with
    /// PKCS7 padding; the text is UTF-8, the cipher text Base64.
    /// A wrong passphrase throws a CryptographicException in _Get.
    /// </summary>
    public static class StringC
    {
        private const String initVector = "k32ai9e0jz8igh45";
        private const int keysize = 256;

        public static string _Set(string plainText, string passPhrase)
        {
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // The password is stretched into a 32-byte key (256 / 8) with no salt.
            var pkeyPass = new PasswordDeriveBytes(passPhrase, null);
            var keyBytes = pkeyPass.GetBytes((keysize / 8));
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string _Get(string cipherText, string passPhrase)
        {
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var cipherTextBytes = Convert.FromBase64String(cipherText);
            var pkeyPass = new PasswordDeriveBytes(passPhrase, null);
            var keyBytes = pkeyPass.GetBytes((keysize / 8));
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // CBC decryption never yields more bytes than its input, so a buffer the size of
            // the ciphertext is enough.
            var plainTextBytes = new byte[cipherTextBytes.Length];
            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            memoryStream.Close();
            cryptoStream.Close();
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }
}
