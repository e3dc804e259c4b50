/*
 * Decrypts data with Rijndael, using a key and IV derived by PBKDF2 from an embedded password and
 * salt, after checking the caller's password against a second embedded string. The two Decrypt
 * overloads share one path: the file overload opens the file and delegates to the stream overload,
 * which buffers the whole plaintext in memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quadeno.OxcDecryptor
{
    /// <summary>
    /// Decrypt encrypted data.
    /// </summary>
    public static class Decryptor
    {
        /// <summary>
        /// Decrypt the encrypted data in the specified file.
        /// </summary>
        /// <param name="path">The path of the file to be decrypted.</param>
        /// <param name="password">The password.</param>
        /// <returns>The decrypted data.</returns>
        public static Stream Decrypt(string path, string password)
        {
            // Closing the file when the method returns is harmless, because the plaintext has
            // already been copied into memory.
            using (var encryptedStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return Decrypt(encryptedStream, password);
            }
        }

        /// <summary>
        /// Decrypt the encrypted data received from the input stream.
        /// </summary>
        /// <param name="inputStream">The encrypted data.</param>
        /// <param name="password">The password.</param>
        /// <returns>The decrypted data.</returns>
        public static Stream Decrypt(Stream inputStream, string password)
        {
            // The caller's password only unlocks decryption; the key material comes from Password
            // and Salt instead.
            if (!(CheckPassword(password)))
            {
                throw new ArgumentException("The password is wrong.", "password");
            }

            using (var rijndael = CreateRijndael())
            {
                using (var decryptor = rijndael.CreateDecryptor())
                {
                    // A wrong key or corrupt data usually surfaces as a CryptographicException
                    // during CopyTo, when the final block's padding is checked.
                    using (var cryptoInputStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
                    {
                        // This stream is not disposed here; the caller owns it.
                        var plainStream = new MemoryStream();
                        cryptoInputStream.CopyTo(plainStream);

                        plainStream.Flush();
                        // The position is rewound so the caller reads from the first byte rather
                        // than from the end.
                        plainStream.Position = 0;
                        return plainStream;
                    }
                }
            }
        }

        private static RijndaelManaged CreateRijndael()
        {
            // The key and IV come from one derivation stream in sequence, so swapping the two
            // GetBytes calls would change both values.
            using (var deriveBytes = new Rfc2898DeriveBytes(Password, Salt, 1000))
            {
                var rijndael = new RijndaelManaged();
                rijndael.Key = deriveBytes.GetBytes(rijndael.KeySize / 8);
                rijndael.IV = deriveBytes.GetBytes(rijndael.BlockSize / 8);
                return rijndael;
            }
        }

        private static bool CheckPassword(string password)
        {
            var stringBuilder = new StringBuilder();

            var encoded = "S|WxzU_j5Wc*EV=Q^3r(";
            for (var i = 0; i < encoded.Length / 2; i++)
            {
                // Working backwards in pairs, each output character is 256 minus the sum of two
                // codes; for example, codes 100 and 60 give 96.
                stringBuilder.Append((char)(256 - (encoded[encoded.Length - i * 2 - 1] + encoded[encoded.Length - i * 2 - 2])));
            }

            // The comparison is ordinal, so a null password returns false and leads to the
            // ArgumentException.
            return password == stringBuilder.ToString();
        }

        private static string Password
        {
            get
            {
                var stringBuilder = new StringBuilder();

                var encoded = "QDs*IHO>]+z%m&";
                for (var i = 0; i < encoded.Length / 2; i++)
                {
                    stringBuilder.Append((char)(256 - (encoded[encoded.Length - i * 2 - 1] + encoded[encoded.Length - i * 2 - 2])));
                }

                return stringBuilder.ToString();
            }
        }

        private static byte[] Salt
        {
            get
            {
                var stringBuilder = new StringBuilder();

                var encoded = "$a-eX$Ck%geq~%~}Y?";
                for (var i = 0; i < encoded.Length; i++)
                {
                    // Each character is 12576 minus a code, read from the end, so the decoded text
                    // comes out reversed.
                    stringBuilder.Append((char)(12576 - encoded[encoded.Length - i - 1]));
                }

                return Encoding.UTF8.GetBytes(stringBuilder.ToString());
            }
        }
    }
}
