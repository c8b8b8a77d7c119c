/*
 * Provides string-level protection helpers. Protect and Unprotect wrap Windows DPAPI with machine
 * scope and Base64. Encrypt and Decrypt run UTF-16 text through RijndaelCipher with a key forced
 * to 16 characters. CreateHash and CompareHash produce and check salted SHA-256 hashes stored as
 * Base64 of a 16-byte salt followed by the 32-byte digest. The single-argument Encrypt and Decrypt
 * take their key from the class's Guid attribute through GetGlobalSecretKey, so stored ciphertexts
 * depend on that attribute.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;

namespace MELDADEX.APP.Core
{
    /// <summary>
    /// typeof(Cryptographer).GUID returns this value, so changing it changes the derived key;
    /// earlier Encrypt output then no longer decrypts, and Decrypt returns it unchanged.
    /// </summary>
    [Guid("B1B2AA2E-DDEF-4dd1-87AA-3A3660C76EC9")]
    public static class Cryptographer
    {

        public static string Protect(string plaintext)
        {
            // Protect and Unprotect must use the same entropy bytes, or Unprotect throws a
            // CryptographicException.
            byte[] additionalEntropy = new byte[5] { 1, 2, 3, 4, 5 };

            byte[] data = Encoding.Unicode.GetBytes(plaintext);
            // LocalMachine scope ties the result to this computer rather than to one user account.
            byte[]  cipher = ProtectedData.Protect(data, additionalEntropy, DataProtectionScope.LocalMachine);
            string ciphertext = Convert.ToBase64String(cipher);

            return ciphertext;
        }

        public static string Unprotect(string ciphertext)
        {
            byte[] additionalEntropy = new byte[5] { 1, 2, 3, 4, 5 };

            byte[] cipher = Convert.FromBase64String(ciphertext);
            byte[] data = ProtectedData.Unprotect(cipher, additionalEntropy, DataProtectionScope.LocalMachine);
            string plaintext = Encoding.Unicode.GetString(data);

            return plaintext;
        }

        private static string GetGlobalSecretKey()
        {
            // The "N" format gives 32 hex digits without hyphens, and Substring(7) leaves 25
            // characters; Encrypt then keeps only the first 16.
            string secret = typeof(Cryptographer).GUID.ToString("N").Substring(7);
            return secret;
        }

        public static string Encrypt(string plainText)
        {
            string ciphertext = Encrypt(plainText, GetGlobalSecretKey());
            return ciphertext;
        }

        public static string Decrypt(string ciphertext)
        {
            string plaintext;
            try
            {
                // Any failure, such as input that isn't Base64 or is shorter than an IV plus one
                // byte, lands in the catch, so such values pass through unchanged.
                plaintext = Decrypt(ciphertext, GetGlobalSecretKey());
            }
            catch
            {
                plaintext = ciphertext;
            }
            return plaintext;
        }

        public static string Encrypt(string plaintext, string secretkey)
        {
            // A null plaintext returns null, but an empty string is still encrypted and yields 32
            // bytes, which is 44 Base64 characters.
            if (plaintext == null)
            {
                return null;
            }
            if (secretkey == null)
            {
                throw new ArgumentNullException("secretkey");
            }
            // Keys are padded with '0' or cut to exactly 16 characters, so "abc" becomes "abc"
            // followed by thirteen '0' characters; Decrypt applies the same rule to arrive at the
            // same key.
            if (secretkey.Length < 16)
            {
                secretkey = secretkey.PadRight(16, '0');
            }
            if (secretkey.Length > 16)
            {
                secretkey = secretkey.Substring(0, 16);
            }

            byte[] plainBytes = Encoding.Unicode.GetBytes(plaintext);
            byte[] cipherBytes = null;
            using (RijndaelCipher aes = new RijndaelCipher(secretkey))
            {
                cipherBytes = aes.Encrypt(plainBytes);
            }
            string ciphertext = Convert.ToBase64String(cipherBytes);

            return ciphertext;
        }

        public static string Decrypt(string ciphertext, string secretkey)
        {
            // Both null and empty ciphertext give null rather than an exception.
            if (string.IsNullOrEmpty(ciphertext))
            {
                return null;
            }
            if (secretkey == null)
            {
                throw new ArgumentNullException("secretkey");
            }
            if (secretkey.Length < 16)
            {
                secretkey = secretkey.PadRight(16, '0');
            }
            if (secretkey.Length > 16)
            {
                secretkey = secretkey.Substring(0, 16);
            }

            byte[] cipherBytes = Convert.FromBase64String(ciphertext);
            byte[] plainBytes = null;
            using (RijndaelCipher aes = new RijndaelCipher(secretkey))
            {
                plainBytes = aes.Decrypt(cipherBytes);
            }
            string plaintext = Encoding.Unicode.GetString(plainBytes);

            return plaintext;
        }

        public static string CreateHash(string plaintext)
        {
            if (plaintext == null)
            {
                throw new ArgumentNullException("plaintext");
            }
            byte[] plainBytes = Encoding.Unicode.GetBytes(plaintext);
            // A null salt makes GetHash generate a fresh random one, so hashing the same text
            // twice gives different strings.
            byte[] hashBytes = GetHash(plainBytes, null);
            string hashedtext = Convert.ToBase64String(hashBytes);
            return hashedtext;
        }

        public static bool CompareHash(string plaintext, string hashedtext)
        {
            if (plaintext == null)
            {
                throw new ArgumentNullException("plaintext");
            }
            if (hashedtext == null)
            {
                throw new ArgumentNullException("hashedtext");
            }

            byte[] hashBytes = Convert.FromBase64String(hashedtext);
            // A stored hash of 16 bytes or fewer yields no salt; GetHash then makes a random one
            // and returns 48 bytes, and that length mismatch makes the comparison false.
            byte[] saltValue = GetSaltValue(hashBytes);
            byte[] plainBytes = Encoding.Unicode.GetBytes(plaintext);
            byte[] hash2Bytes = GetHash(plainBytes, saltValue);

            // Clearing the salt here leaves the comparison intact because ConcatBytes already
            // copied it into hash2Bytes.
            CryptoUtil.ClearBytes(saltValue);
            var result = CryptoUtil.CompareBytes(hash2Bytes, hashBytes);
            return result;
        }

        /// <summary>
        /// Hashes the salt followed by the text, then returns the salt followed by the 32-byte
        /// digest, 48 bytes in all, which is the layout GetSaltValue reads back.
        /// </summary>
        private static byte[] GetHash(byte[] plainBytes, byte[] saltValue)
        {
            AppendSaltIfNeeded(ref saltValue, ref plainBytes);

            byte[] hashBytes = null;
            using (SHA256Managed hash = new SHA256Managed())
            {
                hashBytes = hash.ComputeHash(plainBytes);
            }

            AddSaltBytes(saltValue, ref hashBytes);

            return hashBytes;
        }

        private static byte[] GetSaltValue(byte[] hashBytes)
        {
            byte[] saltValue = null;
            if (hashBytes.Length > 16)
            {
                saltValue = new byte[16];
                Buffer.BlockCopy(hashBytes, 0, saltValue, 0, 16);
            }

            return saltValue;
        }

        private static void AddSaltBytes(byte[] saltValue, ref byte[] hashBytes)
        {
            hashBytes = CryptoUtil.ConcatBytes(saltValue, hashBytes);
        }

        private static void AppendSaltIfNeeded(ref byte[] saltValue, ref byte[] plainBytes)
        {
            if (saltValue == null)
            {
                saltValue = CryptoUtil.GenerateRandomBytes(16);
            }
            plainBytes = CryptoUtil.ConcatBytes(saltValue, plainBytes);
        }

    }
}
