using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// RSA encryption of stored values. A failure comes back as an empty Maybe rather than an
  /// exception.
  /// </summary>
  public interface IRsaKeyProvider
  {
    /// <summary>
    /// Decrypts value.
    /// </summary>
    /// <param name="value">Value to decrypt.</param>
    /// <returns>Null if value was not decrypted.</returns>
    IMaybe<string> DecryptValue(string value);


    /// <summary>
    /// Encrypts value and writes it to error if not.
    /// </summary>
    /// <param name="value">Value to encrypt.</param>
    /// <returns>Null if value was not encrypted.</returns>
    IMaybe<string> EncryptValue(string value);
  }
}
