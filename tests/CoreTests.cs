/*
 * xUnit tests covering Cryptographer round trips with the built-in and caller keys, hashing,
 * BinaryFormatter serialization of ValidationException fields and the format of
 * SharedData.Version. The tests share no state, so they can run in any order.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using MELDADEX.APP.Core;
using Xunit;

namespace MELDADEX.APP.Core.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ProtectRoundTrip()
        {
            string ciphertext = Cryptographer.Protect("machine secret");
            // Only checks that the output differs from the input and decrypts back; the ciphertext
            // format is not asserted.
            Assert.NotEqual("machine secret", ciphertext);
            Assert.Equal("machine secret", Cryptographer.Unprotect(ciphertext));
        }

        [Fact]
        public void EncryptWithBuiltInKeyRoundTrip()
        {
            string ciphertext = Cryptographer.Encrypt("hello world");
            Assert.NotEqual("hello world", ciphertext);
            Assert.Equal("hello world", Cryptographer.Decrypt(ciphertext));
        }

        [Fact]
        public void EncryptWithCallerKeyRoundTrip()
        {
            string ciphertext = Cryptographer.Encrypt("hello world", "my key");
            Assert.Equal("hello world", Cryptographer.Decrypt(ciphertext, "my key"));
        }

        [Fact]
        public void HashComparesTrueForSameText()
        {
            Assert.True(Cryptographer.CompareHash("pw1", Cryptographer.CreateHash("pw1")));
        }

        [Fact]
        public void MessageExceptionKeepsItsFieldsThroughSerialization()
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, new ValidationException("bad input", 7, "p1", "p2"));
            // The stream sits at its end after Serialize, so it must be rewound before
            // Deserialize.
            stream.Position = 0;
            var copy = Assert.IsType<ValidationException>(formatter.Deserialize(stream));
            Assert.Equal("bad input", copy.Message);
            Assert.Equal(7, copy.Result);
            Assert.Equal("p1", copy.Param);
            Assert.Equal("p2", copy.Param2);
            // FaultType is not among the constructor arguments, so this value must come from the
            // exception type itself.
            Assert.Equal("ValidationFault", copy.FaultType);
        }

        [Fact]
        public void VersionIsTheLibraryAssemblyVersion()
        {
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", SharedData.Version);
            Assert.Equal(typeof(SharedData).Assembly.GetName().Version.ToString(), SharedData.Version);
        }

        [Fact]
        public void DecryptWithBuiltInKeyHandsBackOtherText()
        {
            // For this input, which is not ciphertext, Decrypt with the built-in key returns the
            // text unchanged instead of throwing.
            Assert.Equal("plain value", Cryptographer.Decrypt("plain value"));
        }

        [Fact]
        public void CallerKeyUsesFirstSixteenCharactersAndWrongKeyFails()
        {
            // made by Encrypt("hello world", "0123456789abcdefXYZ")
            const string ciphertext = "1NwqQD2dr7f8s2b8zVrkfZbuD6sDhPkEgZucUpIJUos7Ggcz5nqT69x6Rf01B6eZ";
            // The ciphertext was made with a 19-character key, so decrypting it with only the
            // first 16 characters shows the remaining characters are ignored; changing the 16th
            // character must then fail.
            Assert.Equal("hello world", Cryptographer.Decrypt(ciphertext, "0123456789abcdef"));
            Assert.Throws<CryptographicException>(() => Cryptographer.Decrypt(ciphertext, "0123456789abcdeX"));
        }

        [Fact]
        public void NullAndEmptyInputs()
        {
            // A null or empty text gives null back, while a null key throws even when the text is
            // non-empty.
            Assert.Null(Cryptographer.Encrypt(null, "key"));
            Assert.Null(Cryptographer.Decrypt("", "key"));
            Assert.Throws<ArgumentNullException>(() => Cryptographer.Encrypt("text", null));
            Assert.Throws<ArgumentNullException>(() => Cryptographer.Decrypt("text", null));
        }

        [Fact]
        public void HashIsSaltedAndOtherTextDoesNotMatch()
        {
            string hash = Cryptographer.CreateHash("pw1");
            Assert.False(Cryptographer.CompareHash("pw2", hash));
            // Hashing the same text twice gives different strings, so a stored hash has to be
            // checked with CompareHash rather than by string equality.
            Assert.NotEqual(hash, Cryptographer.CreateHash("pw1"));
        }
    }
}
