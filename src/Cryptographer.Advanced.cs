/*
 * Wraps a RijndaelManaged instance with a fixed key so byte arrays are encrypted into one buffer
 * laid out as the IV followed by the ciphertext, and decrypted from that same layout. Encrypt sets
 * the key, runs the encryptor through CryptoUtil.RunTransform and prepends the IV. Decrypt splits
 * the IV off the front, installs it on the same algorithm object and then runs the decryptor.
 * CryptoUtil supplies byte helpers for comparing, joining, random filling and zeroing buffers,
 * plus the stream-based transform both directions share.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal class RijndaelCipher : IDisposable
{
    RijndaelManaged crypt;
    /// <summary>
    /// UTF-16 bytes of the key string, two per character, so a 16-character key becomes 32 bytes, a
    /// valid 256-bit Rijndael key.
    /// </summary>
    byte[] key;
    public RijndaelCipher(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        this.key = Encoding.Unicode.GetBytes(key);
        this.crypt = new RijndaelManaged();
    }

    #region Dispose Method Implementation and Cleanup

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clears and drops the algorithm object; afterwards Encrypt and Decrypt fail because crypt is
    /// null, while a repeated Dispose does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (crypt != null)
        {
            crypt.Clear();
            crypt = null;
        }
    }

    #endregion Dispose Method Implementation and Cleanup

    #region Encryption

    public byte[] Encrypt(byte[] plainBytes)
    {
        byte[] encodedBytes = null;
        byte[] cipherBytes = null;

        this.crypt.Key = key;
        using (ICryptoTransform crypto = this.crypt.CreateEncryptor())
        {
            encodedBytes = Transform(crypto, plainBytes);
        }

        // Output length is IV length plus ciphertext length; with the default 128-bit block, an
        // empty input gives a 16-byte IV plus one 16-byte padded block, 32 bytes in all.
        cipherBytes = new byte[CryptIVLen() + encodedBytes.Length];
        Buffer.BlockCopy(crypt.IV, 0, cipherBytes, 0, CryptIVLen());
        Buffer.BlockCopy(encodedBytes, 0, cipherBytes, CryptIVLen(), encodedBytes.Length);
        CryptoUtil.ClearBytes(crypt.Key);
        return cipherBytes;
    }

    public byte[] Decrypt(byte[] cipherBytes)
    {
        byte[] encodedBytes = GetBufferAndSetCryptIV(cipherBytes);
        byte[] plainBytes = null;
        this.crypt.Key = key;
        using (ICryptoTransform crypto = this.crypt.CreateDecryptor())
        {
            plainBytes = Transform(crypto, encodedBytes);
        }
        CryptoUtil.ClearBytes(crypt.Key);
        return plainBytes;
    }

    private static byte[] Transform(ICryptoTransform crypto, byte[] inputBytes)
    {
        return CryptoUtil.RunTransform(crypto, inputBytes);
    }

    /// <summary>
    /// Because the IV is kept on crypt, the IV that Encrypt copies into its output is the one in
    /// place when the encryptor was created.
    /// </summary>
    private int CryptIVLen()
    {
        if (crypt.IV == null)
        {
            crypt.GenerateIV();
        }
        return crypt.IV.Length;
    }

    private byte[] GetBufferAndSetCryptIV(byte[] cipherBytes)
    {
        byte[] ivBytes = new byte[CryptIVLen()];

        // Input must hold the IV plus at least one byte; with a 16-byte IV, anything under 17
        // bytes throws before any decryption.
        if (cipherBytes.Length < CryptIVLen() + 1)
        {
            throw new CryptographicUnexpectedOperationException();
        }

        byte[] encodedBytes = new byte[cipherBytes.Length - CryptIVLen()];
        Buffer.BlockCopy(cipherBytes, 0, ivBytes, 0, CryptIVLen());
        Buffer.BlockCopy(cipherBytes, CryptIVLen(), encodedBytes, 0, encodedBytes.Length);
        // The IV read from the input must be on crypt before CreateDecryptor runs, which is why
        // Decrypt calls this method first.
        crypt.IV = ivBytes;
        return encodedBytes;
    }

    #endregion Encryption
}

internal static class CryptoUtil
{
    /// <summary>
    /// Returns false if either array is null or the lengths differ, and true for two empty arrays;
    /// otherwise it compares byte by byte and stops at the first difference.
    /// </summary>
    public static bool CompareBytes(byte[] bytesA, byte[] bytesB)
    {
        bool bEquals;
        if (bytesA == null || bytesB == null)
        {
            bEquals = false;
        }
        else if (bytesA.Length != bytesB.Length)
        {
            bEquals = false;
        }
        else
        {
            bEquals = true;
            for (int i = 0; i < bytesA.Length; i++)
            {
                if (bytesA[i] != bytesB[i])
                {
                    bEquals = false;
                    break;
                }
            }
        }

        return bEquals;
    }

    /// <summary>
    /// Returns a new array holding first, then second; neither argument may be null.
    /// </summary>
    public static byte[] ConcatBytes(byte[] first, byte[] second)
    {
        byte[] buffer = new byte[first.Length + second.Length];
        Buffer.BlockCopy(first, 0, buffer, 0, first.Length);
        Buffer.BlockCopy(second, 0, buffer, first.Length, second.Length);
        return buffer;
    }

    public static byte[] GenerateRandomBytes(int length)
    {
        byte[] buffer = new byte[length];
        FillRandom(buffer);
        return buffer;
    }

    public static void FillRandom(byte[] buffer)
    {
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(buffer);
        }
    }

    /// <summary>
    /// Zeroes the buffer in place; null is ignored.
    /// </summary>
    public static void ClearBytes(byte[] buffer)
    {
        if (buffer != null)
        {
            Array.Clear(buffer, 0, buffer.Length);
        }
    }

    /// <summary>
    /// Writes the whole input through a CryptoStream onto a memory stream; FlushFinalBlock must
    /// come before ToArray so the last block, padding included, reaches the stream.
    /// </summary>
    internal static byte[] RunTransform(ICryptoTransform transform, byte[] inputBuffer)
    {
        byte[] outputBuffer = null;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            System.Security.Cryptography.CryptoStream cryptoStream = null;
            try
            {
                cryptoStream = new System.Security.Cryptography.CryptoStream(stream, transform, System.Security.Cryptography.CryptoStreamMode.Write);
                cryptoStream.Write(inputBuffer, 0, inputBuffer.Length);
                cryptoStream.FlushFinalBlock();
                outputBuffer = stream.ToArray();
            }
            finally
            {
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                    cryptoStream.Dispose();
                }
            }
        }
        return outputBuffer;
    }
}
