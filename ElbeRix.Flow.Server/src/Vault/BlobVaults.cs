/*
 * Builds the server's four vaults on Azure blob storage, one container each, and implements the
 * sector store they read and write through. AllVaults wraps a BlobStore per container in a
 * PersistentStorage. Each BlobStore keeps one lazily created container client, so the first call
 * that touches the container also creates it. Listings use the blob service's hierarchical listing
 * with "/" as delimiter, while DeleteFolder walks the flat listing under the folder's prefix and
 * deletes blob by blob.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Azure;
using Azure.Storage;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using ElbeRix.Framework.DotNet.Storage;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Server.Vault.Azure
{
    /// <summary>
    /// Vaults in containers of an Azure blob storage account.
    /// </summary>
    public static class VaultContainerFactory
    {
        public static VaultContainer AllVaults(VaultSettings settings)
        {
            // Every vault shares the account credentials and endpoint and differs only in its
            // container name.
            IPersistentStorage At(string name) => new PersistentStorage(new BlobStore(name, settings.AccountName, settings.AccountKey, settings.BlobEndpoint), true);
            return new VaultContainer(At("objectdata"), At("distributedversions"), At("executions"), At("logos"));
        }
    }

    /// <summary>
    /// A sector store in one container of an Azure blob storage account (the sector's name in lower case): entries
    /// are blobs named by their "/"-separated paths, folders the name prefixes up to a "/". The container is created
    /// on first use.
    /// </summary>
    public class BlobStore : ISectorStore
    {
        private readonly Lazy<BlobContainerClient> _container;

        /// <param name="blobEndpoint">the account's blob service address; empty for https://&lt;accountName&gt;.blob.core.windows.net</param>
        public BlobStore(string container, string accountName, string accountKey, string blobEndpoint)
        {
            var endpoint = new Uri(string.IsNullOrEmpty(blobEndpoint) ? "https://" + accountName + ".blob.core.windows.net" : blobEndpoint);
            var client = new BlobServiceClient(endpoint, new StorageSharedKeyCredential(accountName, accountKey)).GetBlobContainerClient(container.ToLowerInvariant());
            // PublicationOnly lets concurrent first callers each run CreateIfNotExists while only
            // one client is published; a failure is not cached, so the next access tries again.
            _container = new Lazy<BlobContainerClient>(() =>
            {
                client.CreateIfNotExists();
                return client;
            }, LazyThreadSafetyMode.PublicationOnly);
        }

        public bool CanGetDiskPaths => false;

        private IEnumerable<BlobHierarchyItem> Children(string folder)
        {
            // The root folder is passed as a null prefix; any other folder gets a trailing "/" so
            // that "a" lists "a/x" but not "ab/x". Direct blobs come back as blob items, deeper
            // levels as prefix items.
            return _container.Value.GetBlobsByHierarchy(BlobTraits.None, BlobStates.None, "/", folder.Length == 0 ? null : folder + "/", default);
        }

        private static string Name(string path)
        {
            // "a/b/c" gives "c"; a path without "/" gives itself, since LastIndexOf returns -1.
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        public IEnumerable<string> ListEntries(string folder)
        {
            return Children(folder).Where(i => i.IsBlob).Select(i => Name(i.Blob.Name)).ToList();
        }

        public IEnumerable<string> ListFolders(string folder)
        {
            // Prefixes end in "/", which is trimmed first: "a/b/" gives "b".
            return Children(folder).Where(i => i.IsPrefix).Select(i => Name(i.Prefix.TrimEnd('/'))).ToList();
        }

        public bool Exists(string path)
        {
            return _container.Value.GetBlobClient(path).Exists().Value;
        }

        public async ValueTask<Stream> Read(string path)
        {
            try
            {
                return await _container.Value.GetBlobClient(path).OpenReadAsync().ConfigureAwait(false);
            }
            catch (RequestFailedException e) when (e.Status == 404)
            {
                // Only a 404 becomes FileNotFoundException; other request failures propagate
                // unchanged.
                throw new FileNotFoundException("No entry " + path, path, e);
            }
        }

        /// <summary>
        /// The writer writes into memory first, so a failed write leaves the old entry in place.
        /// </summary>
        public async ValueTask Write(string path, Func<Stream, ValueTask> writer)
        {
            var buffer = new MemoryStream();
            await writer(buffer).ConfigureAwait(false);
            // ToArray copies the written bytes into a fresh stream at position zero, so the upload
            // starts from the beginning; true replaces an existing blob.
            await _container.Value.GetBlobClient(path).UploadAsync(new MemoryStream(buffer.ToArray()), true).ConfigureAwait(false);
        }

        public async ValueTask Delete(string path)
        {
            await _container.Value.DeleteBlobIfExistsAsync(path).ConfigureAwait(false);
        }

        public async ValueTask DeleteFolder(string folder)
        {
            // The whole listing is collected before the first delete; the "/" suffix keeps a
            // sibling such as "ab" out of folder "a".
            foreach (var blob in _container.Value.GetBlobs(BlobTraits.None, BlobStates.None, folder + "/", default).ToList())
                await _container.Value.DeleteBlobIfExistsAsync(blob.Name).ConfigureAwait(false);
        }

        public string GetDiskPath(string path, bool createDirectory)
        {
            throw new NotSupportedException("Blob storage has no disk paths.");
        }
    }
}
