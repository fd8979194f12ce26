/*
 * Encrypts and decrypts strings with the RSA key in a named machine-level key container.
 * Ciphertext is exchanged as base64 and plaintext as UTF-8. Each call opens its own provider and
 * disposes it afterwards.
 */
using ElbeRix.Framework.Util;
using System;
using System.Security.Cryptography;
using System.Text;

namespace ElbeRix.Flow.Server.SharedServices
{
	public class RsaKeyProvider : IRsaKeyProvider
	{
		private readonly string _keyContainerName;

		public RsaKeyProvider(string keyContainerName)
		{
			_keyContainerName = keyContainerName;
		}

		/// <summary>
		/// Any exception in the try block, such as invalid base64, a wrong key or bad padding, is
		/// caught and returned as an empty maybe instead of being thrown.
		/// </summary>
		public IMaybe<string> DecryptValue(string value)
		{
			using (var rsa = GetProvider())
			{
				try
				{
					var encoder = new UTF8Encoding();
					var encryptedBytes = Convert.FromBase64String(value);
					// false selects PKCS#1 v1.5 padding instead of OAEP. EncryptValue uses the
					// same setting, so its output round-trips through here.
					var decryptedBytes = rsa.Decrypt(encryptedBytes, false);
					return encoder.GetString(decryptedBytes).ToMaybeIfNotEmpty();
				}
				catch
				{
					return Actually.No<string>();
				}
			}
		}

		public IMaybe<string> EncryptValue(string value)
		{
			using (var rsa = GetProvider())
			{
				try
				{
					var encoder = new UTF8Encoding();
					var password = encoder.GetBytes(value);
					return Convert.ToBase64String(rsa.Encrypt(password, false)).ToMaybeIfNotEmpty();
				}
				catch
				{
					return Actually.No<string>();
				}
			}
		}

		private RSACryptoServiceProvider GetProvider()
		{
			// UseMachineKeyStore places the container in the machine store rather than the current
			// user's store. If the container doesn't exist yet, the provider creates a new key in
			// it.
			return new RSACryptoServiceProvider(new CspParameters { KeyContainerName = _keyContainerName, Flags = CspProviderFlags.UseMachineKeyStore });
		}
	}
}
