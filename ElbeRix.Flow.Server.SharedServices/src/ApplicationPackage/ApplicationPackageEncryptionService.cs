/*
 * Locks and unlocks an application package by encrypting or decrypting the stored data of the
 * given flow server object versions. Locking encrypts each version's data under a random key. It
 * then stores that random key twice, once encrypted with a master key and once with a user key,
 * keeps a hash of the user key, and saves the package marked as locked. Unlocking checks the user
 * key against that hash unless the master key is used, recovers the random key from the matching
 * encrypted copy, decrypts the data and saves the package with the lock fields emptied. A wrong
 * key comes back as a user-error failure rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageEncryptionService : IApplicationPackageEncryptionService
    {
        public const string WRONG_KEY = "The key provided to unlock was not valid";
        private readonly IStringEncrypterAndHasher _stringEncypterAndHasher;

        public ApplicationPackageEncryptionService(IStringEncrypterAndHasher stringEncrypterAndHasher)
        {
            _stringEncypterAndHasher = stringEncrypterAndHasher;
        }

        /// <summary>
        /// Builds the failure returned for any rejected key, whether the hash check or a
        /// cryptographic error during decryption rejected it.
        /// </summary>
        private static FlowServerResponse<bool?> IncorrectKey()
        {
            var failure = WorkflowAdminFailure.WrongApplicationPackageKey();
            failure.DetailText = WRONG_KEY;
            failure.IsUserError = true;
            return new FlowServerResponse<bool?>(failure);
        }

        public async ValueTask<FlowServerResponse<bool?>> EncryptApplicationPackage(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, ServerApplicationPackage serverApplicationPackage, string masterEncryptionKey, string userEncryptionKey, string randomKey, List<Guid> fsoVersions)
        {
            // Data is rewritten before the package record changes, so if encryption throws, the
            // package is never saved as locked.
            await flowServerObjectSource.ProcessFlowServerObjectData(fsoVersions, (guid, input, output) =>
            {
                Crypto.EncryptStream(randomKey, output, input.CopyTo, false, true);
                return new ValueTask();
            });

            serverApplicationPackage.Locked = true;

            string userHashedKey = _stringEncypterAndHasher.ComputeHash(userEncryptionKey);
            serverApplicationPackage.HashedKey = userHashedKey;

            serverApplicationPackage.MasterEncryptedLockKey = _stringEncypterAndHasher.AESEncryptString(randomKey, masterEncryptionKey);
            serverApplicationPackage.UserEncryptedLockKey = _stringEncypterAndHasher.AESEncryptString(randomKey, userEncryptionKey);

            applicationPackageSource.InsertOrReplaceApplicationPackage(serverApplicationPackage);

            return true;
        }

        public async ValueTask<FlowServerResponse<bool?>> DecryptApplicationPackage(IApplicationPackageSource applicationPackageSource, IFlowServerObjectSource flowServerObjectSource, ServerApplicationPackage serverApplicationPackage, bool useMasterKey, string encryptionKey, List<Guid> fsoVersions)
        {
            var verified = _stringEncypterAndHasher.VerifyHash(encryptionKey, serverApplicationPackage.HashedKey);
            // With the master key the hash check is skipped, because the stored hash belongs to
            // the user key; a wrong master key is caught by the CryptographicException handler
            // instead.
            if (!verified && !useMasterKey)
            {
                return IncorrectKey();
            }

            try
            {
                // The encrypted copy must match the kind of key given: the master copy for the
                // master key, the user copy otherwise.
                var decryptedRandomKey = _stringEncypterAndHasher.AESDecryptString(
                    useMasterKey ? serverApplicationPackage.MasterEncryptedLockKey : serverApplicationPackage.UserEncryptedLockKey,
                    encryptionKey);

                await flowServerObjectSource.ProcessFlowServerObjectData(fsoVersions, (guid, input, output) =>
                {
                    Crypto.DecryptStream(decryptedRandomKey, input, s =>
                    {
                        s.CopyTo(output);
                    }, false, true);
                    return new ValueTask();
                });

                // The lock fields are cleared and saved only after all data has been decrypted, so
                // a failed unlock leaves the stored package record locked with its keys intact.
                serverApplicationPackage.Locked = false;
                serverApplicationPackage.HashedKey = "";
                serverApplicationPackage.UserEncryptedLockKey = "";
                serverApplicationPackage.MasterEncryptedLockKey = "";
                applicationPackageSource.InsertOrReplaceApplicationPackage(serverApplicationPackage);

                return true;
            }
            catch (CryptographicException)
            {
                return IncorrectKey();
            }
        }
    }
}
