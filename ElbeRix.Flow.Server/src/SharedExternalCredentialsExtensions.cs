using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server
{
  public static class SharedExternalCredentialsExtensions
  {
    /// <summary>
    /// Gets the unencrypted credential.
    /// WARNING! This is insecure! Unencrypted password should not pass outside of JS!
    /// </summary>
    /// <param name="credential">The credential.</param>
    public static SharedExternalCredential GetUnencryptedCredential(this SharedExternalCredential credential, IRsaKeyProvider rsaKeyProvider)
    {
      if (credential == null)
      {
        return null;
      }

      // Unencrypted credentials, or ones with an empty password, pass through unchanged.
      if (credential.Encrypted &&
          !string.IsNullOrEmpty(credential.Password))
      {
        // A failed decryption aborts the call instead of leaving the ciphertext in place as a
        // password.
        if (rsaKeyProvider.DecryptValue(credential.Password).TryGetValue(out var decoded))
        {
          // The credential object is changed in place and the same instance is returned.
          credential.Password = decoded;
        }
        else
        {
          throw new Exception("Unable to decrypt incoming password");
        }
      }

      return credential;
    }

    /// <summary>
    /// Gets the unencrypted credentials.
    /// WARNING! This is insecure! Unencrypted password should not pass outside of JS!
    /// </summary>
    /// <param name="credentials">The credentials.</param>
    public static ICollection<SharedExternalCredential> GetUnencryptedCredentials(this IEnumerable<SharedExternalCredential> credentials, IRsaKeyProvider rsaKeyProvider)
    {
      // A null input yields an empty list, never null.
      if (credentials == null)
      {
        return ImmutableList<SharedExternalCredential>.Empty;
      }

      // The list is built eagerly so every password is decrypted here and any decryption failure
      // surfaces at this call; null items stay null.
      return
          credentials.Select(c => c.GetUnencryptedCredential(rsaKeyProvider))
              .ToList();
    }
  }
}
