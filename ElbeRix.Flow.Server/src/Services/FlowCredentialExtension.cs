/*
 * Turns a flow credential's external credential entries into copies whose passwords are encrypted
 * with the given RSA key provider, yielded lazily as the caller enumerates. Null inputs or a
 * missing list yield nothing. Entries with an empty password, or whose encryption fails, are left
 * out rather than returned unencrypted.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.Services;

public static class FlowCredentialExtension
{
    public static IEnumerable<SharedExternalCredential> EncryptCredentials(this SharedFlowCredential credential,
        IRsaKeyProvider provider)
    {
        // Because this is an iterator, these checks run when enumeration starts, not when the
        // method is called.
        if (credential is null || provider is null)
        {
            yield break;
        }
        
        if(credential.ExternalCredentialInfos == null)
        {
            yield break;
        }

        foreach (var externalCredential in credential.ExternalCredentialInfos)
        {
            if (!string.IsNullOrEmpty(externalCredential.Password) &&
                provider.EncryptValue(externalCredential.Password).TryGetValue(out var encryptedPassword))
            {
                yield return new SharedExternalCredential
                {
                    Domain = externalCredential.Domain,
                    UserName = externalCredential.UserName,
                    Password = encryptedPassword,
                    Encrypted = true,
                    IsFlowDomain = externalCredential.IsFlowDomain
                };
            }
        }
    }
}
