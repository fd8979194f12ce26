/*
 * Provides AES encryption for strings and streams, password hashing, and the named secrets these
 * use. Each encryption draws a fresh salt, derives the key from the secret text with PBKDF2, and
 * writes salt and IV in front of the ciphertext, so DecryptStream can rebuild the same key from
 * the data alone. The string methods Base64-wrap the stream methods, and KeepOpenStream decides
 * whether disposing the CryptoStream also closes the caller's stream. HashProvider reuses
 * RandomBytes and stores its iteration count and salt inside the hash text.
 * StringEncrypterAndHasher exposes both behind an interface.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace ElbeRix.Cryptography
{
    /// <summary>
    /// AES-256 (CBC, PKCS7) encryption with keys derived from a secret by PBKDF2 (SHA-256), random salt and IV.
    /// The shared secrets come from the configuration that server and Studio share.
    /// </summary>
    public static class Crypto
    {
        /// <summary>
        /// The salt is 16 bytes and is written in front of every ciphertext.
        /// </summary>
        private const int SaltSize = 16;
        /// <summary>
        /// The PBKDF2 rounds are fixed here and are not stored with the data. Changing this value
        /// means data encrypted before the change no longer decrypts.
        /// </summary>
        private const int Iterations = 10000;

        /// <summary>
        /// A named secret. Its value is the appSettings entry "SharedSecret.&lt;Name&gt;"; without one it is
        /// derived from the "SharedSecret" entry and the name. Neither entry: not configured, an error.
        /// </summary>
        public sealed class SharedSecret
        {
            /// <summary>
            /// Each instance's name is both the suffix of its own appSettings key and the input of
            /// the derivation from the master entry. Renaming one therefore changes its derived
            /// value.
            /// </summary>
            public static readonly SharedSecret Default = new SharedSecret("Default");
            public static readonly SharedSecret AuthTicket = new SharedSecret(nameof(AuthTicket));
            public static readonly SharedSecret Bytes1to32 = new SharedSecret(nameof(Bytes1to32));
            public static readonly SharedSecret Connector = new SharedSecret(nameof(Connector));
            public static readonly SharedSecret ConnectorService = new SharedSecret(nameof(ConnectorService));
            public static readonly SharedSecret Credentials = new SharedSecret(nameof(Credentials));
            public static readonly SharedSecret Flow = new SharedSecret(nameof(Flow));
            public static readonly SharedSecret FlowServer = new SharedSecret(nameof(FlowServer));
            public static readonly SharedSecret IntegrationService = new SharedSecret(nameof(IntegrationService));
            public static readonly SharedSecret Message = new SharedSecret(nameof(Message));
            public static readonly SharedSecret NCPROTOCOL = new SharedSecret(nameof(NCPROTOCOL));
            public static readonly SharedSecret ORS = new SharedSecret(nameof(ORS));
            public static readonly SharedSecret ServiceCenter = new SharedSecret(nameof(ServiceCenter));
            public static readonly SharedSecret UserPassword = new SharedSecret(nameof(UserPassword));

            private SharedSecret(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>
            /// The secret's value.
            /// </summary>
            public override string ToString()
            {
                // Configuration is read on every call and nothing is cached. An empty own entry
                // counts as absent.
                var own = ConfigurationManager.AppSettings["SharedSecret." + Name];
                if (!string.IsNullOrEmpty(own))
                    return own;
                var master = ConfigurationManager.AppSettings["SharedSecret"];
                if (string.IsNullOrEmpty(master))
                    throw new ConfigurationErrorsException("The shared secret is not configured (appSettings key \"SharedSecret\").");
                // HMAC-SHA256 keyed with the master entry over the name gives 32 bytes, returned
                // as a 44-character Base64 string, so each name gets a different value from the
                // same master.
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(master)))
                    return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(Name)));
            }
        }

        public static string GetSharedSecret() => GetSharedSecret(SharedSecret.Default);

        public static string GetSharedSecret(SharedSecret secret) => secret.ToString();

        public static string EncryptStringAES(string plainText, string sharedSecret)
        {
            // An empty string is allowed; it encrypts to a single padding block.
            if (plainText == null)
                throw new ArgumentNullException(nameof(plainText));
            using (var output = new MemoryStream())
            {
                // leaveOpen is false, so disposing the CryptoStream closes output.
                // MemoryStream.ToArray still returns the bytes after the stream has been closed.
                // Example: "abc" gives 16 salt bytes, 16 IV bytes and one 16-byte block, which is
                // 48 bytes or 64 Base64 characters.
                EncryptStream(sharedSecret, output, s =>
                {
                    var bytes = Encoding.UTF8.GetBytes(plainText);
                    s.Write(bytes, 0, bytes.Length);
                });
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            // Unlike DecryptStringAESOrNull, this method treats empty input as an error.
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException(nameof(cipherText));
            string result = null;
            using (var input = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                // The result is captured in the closure, because the reader runs inside
                // DecryptStream and returns nothing itself.
                DecryptStream(sharedSecret, input, s =>
                {
                    using (var reader = new StreamReader(s, Encoding.UTF8))
                        result = reader.ReadToEnd();
                });
            }
            return result;
        }

        /// <summary>
        /// The plain text, or null when there is nothing to decrypt or it does not decrypt with this secret.
        /// </summary>
        public static string DecryptStringAESOrNull(string cipherText, string sharedSecret)
        {
            // Text that is not Base64 raises FormatException, and text that is too short or fails
            // the padding check raises CryptographicException. Both give null here, while any
            // other exception still propagates.
            if (string.IsNullOrEmpty(cipherText))
                return null;
            try
            {
                return DecryptStringAES(cipherText, sharedSecret);
            }
            catch (CryptographicException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes salt and IV to the output, then what the writer writes, encrypted (and deflated first when
        /// compress is set).
        /// </summary>
        public static void EncryptStream(string sharedSecret, Stream output, Action<Stream> write, bool compress = false, bool leaveOpen = false)
        {
            // A fresh salt on every call means the same text and secret encrypt differently each
            // time.
            var salt = RandomBytes(SaltSize);
            using (var aes = CreateAes(sharedSecret, salt))
            {
                aes.GenerateIV();
                // Salt and IV go out unencrypted before any ciphertext, in the order DecryptStream
                // reads them back.
                output.Write(salt, 0, salt.Length);
                output.Write(aes.IV, 0, aes.IV.Length);
                // The KeepOpenStream wrapper lets the caller choose whether disposing the
                // CryptoStream closes output.
                using (var crypto = new CryptoStream(new KeepOpenStream(output, leaveOpen), aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    if (compress)
                    {
                        // The DeflateStream leaves crypto open, and disposing it writes the
                        // compressed tail into crypto before FlushFinalBlock. Reversing that order
                        // would lose the end of the data.
                        using (var deflate = new DeflateStream(crypto, CompressionLevel.Optimal, true))
                            write(deflate);
                    }
                    else
                    {
                        write(crypto);
                    }
                    // FlushFinalBlock writes the last block with its PKCS7 padding. Without it the
                    // final partial block would not be written.
                    crypto.FlushFinalBlock();
                }
            }
        }

        /// <summary>
        /// Reads what EncryptStream wrote (with the same compress flag) and hands the plain stream to the reader.
        /// </summary>
        public static void DecryptStream(string sharedSecret, Stream input, Action<Stream> read, bool compress = false, bool leaveOpen = false)
        {
            // The salt must be read first, because the key cannot be derived without it.
            var salt = ReadExactly(input, SaltSize);
            using (var aes = CreateAes(sharedSecret, salt))
            {
                // For AES the block size is 128 bits, so the IV is 16 bytes and the ciphertext
                // starts at byte 32.
                aes.IV = ReadExactly(input, aes.BlockSize / 8);
                using (var crypto = new CryptoStream(new KeepOpenStream(input, leaveOpen), aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    if (compress)
                    {
                        // The compress flag must match the one used when encrypting. A mismatch
                        // gives wrong output or an exception.
                        using (var deflate = new DeflateStream(crypto, CompressionMode.Decompress, true))
                            read(deflate);
                    }
                    else
                    {
                        read(crypto);
                    }
                }
            }
        }

        /// <summary>
        /// The caller owns and disposes the returned Aes. Each call runs the full PBKDF2
        /// derivation, so every encryption and decryption pays for it.
        /// </summary>
        private static Aes CreateAes(string sharedSecret, byte[] salt)
        {
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException(nameof(sharedSecret));
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (var derive = new Rfc2898DeriveBytes(sharedSecret, salt, Iterations, HashAlgorithmName.SHA256))
                aes.Key = derive.GetBytes(32);
            return aes;
        }

        internal static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            // The bytes come from the cryptographic random number generator, which HashProvider
            // also uses for its salts.
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading until the
            // buffer is full.
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                // Reaching the end of the stream early means the data cannot hold the salt and IV.
                // For example, 20 bytes of input fail while the IV is being read.
                if (n == 0)
                    throw new CryptographicException("The encrypted data is too short.");
                read += n;
            }
            return buffer;
        }

        /// <summary>
        /// Passes everything to the inner stream; disposing closes the inner stream only when it is not to be left open.
        /// </summary>
        private sealed class KeepOpenStream : Stream
        {
            private readonly Stream _inner;
            private readonly bool _leaveOpen;

            public KeepOpenStream(Stream inner, bool leaveOpen)
            {
                _inner = inner;
                _leaveOpen = leaveOpen;
            }

            public override bool CanRead => _inner.CanRead;
            /// <summary>
            /// The wrapper does not support seeking, length or position; reads and writes pass
            /// straight through.
            /// </summary>
            public override bool CanSeek => false;
            public override bool CanWrite => _inner.CanWrite;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() => _inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => _inner.Write(buffer, offset, count);

            protected override void Dispose(bool disposing)
            {
                // When the inner stream is left open it is only flushed, so buffered bytes still
                // reach it while the caller keeps the stream usable.
                if (disposing && !_leaveOpen)
                    _inner.Dispose();
                else if (disposing)
                    _inner.Flush();
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Salted password hashes: PBKDF2 (SHA-256), stored as "iterations.salt.hash" (base64 parts).
    /// </summary>
    public static class HashProvider
    {
        /// <summary>
        /// This is the count for new hashes only; VerifyHash takes the count from the stored text.
        /// </summary>
        private const int Iterations = 10000;

        public static string ComputeHash(string plainText)
        {
            var salt = Crypto.RandomBytes(16);
            // Example layout: "10000." then 24 Base64 characters of salt, ".", then 44 Base64
            // characters of a 32-byte hash.
            return Iterations + "." + Convert.ToBase64String(salt) + "." + Convert.ToBase64String(Derive(plainText, salt, Iterations));
        }

        public static bool VerifyHash(string plainText, string hash)
        {
            if (plainText == null || string.IsNullOrEmpty(hash))
                return false;
            var parts = hash.Split('.');
            // Anything other than three dot-separated parts with a numeric first part is reported
            // as a non-match, not as an error.
            if (parts.Length != 3 || !int.TryParse(parts[0], out var iterations))
                return false;
            byte[] salt, expected;
            try
            {
                salt = Convert.FromBase64String(parts[1]);
                expected = Convert.FromBase64String(parts[2]);
            }
            catch (FormatException)
            {
                return false;
            }
            // Deriving with the stored salt and count lets hashes made with other iteration counts
            // still verify.
            var actual = Derive(plainText, salt, iterations);
            // The length difference is folded in first. The loop then ORs every byte difference
            // over the shorter length without stopping at the first mismatch, so the result is
            // zero only when length and all bytes agree.
            var difference = actual.Length ^ expected.Length;
            for (var i = 0; i < Math.Min(actual.Length, expected.Length); i++)
                difference |= actual[i] ^ expected[i];
            return difference == 0;
        }

        private static byte[] Derive(string plainText, byte[] salt, int iterations)
        {
            // The password is turned into UTF-8 bytes before derivation, so the same text hashes
            // the same way on any culture.
            using (var derive = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(plainText), salt, iterations, HashAlgorithmName.SHA256))
                return derive.GetBytes(32);
        }
    }

    /// <summary>
    /// Both hashing and AES encryption are offered behind one interface, so callers can depend on
    /// it instead of the static classes.
    /// </summary>
    public interface IStringEncrypterAndHasher
    {
        string ComputeHash(string plainText);
        bool VerifyHash(string plainText, string hash);
        string AESEncryptString(string plainText, string key);
        string AESDecryptString(string cipherText, string key);
    }
}

namespace ElbeRix.Cryptography.StringEncryption
{
    /// <summary>
    /// Every method delegates straight to the static classes. The key parameter is secret text run
    /// through PBKDF2, not raw AES key bytes.
    /// </summary>
    public class StringEncrypterAndHasher : IStringEncrypterAndHasher
    {
        public string ComputeHash(string plainText) => HashProvider.ComputeHash(plainText);
        public bool VerifyHash(string plainText, string hash) => HashProvider.VerifyHash(plainText, hash);
        public string AESEncryptString(string plainText, string key) => Crypto.EncryptStringAES(plainText, key);
        public string AESDecryptString(string cipherText, string key) => Crypto.DecryptStringAES(cipherText, key);
    }
}
