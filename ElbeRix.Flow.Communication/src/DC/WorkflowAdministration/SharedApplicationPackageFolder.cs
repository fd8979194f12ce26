/*
 * Extends the server folder with an application package identifier, a separate folder identifier,
 * a lock flag and a hashed key.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedApplicationPackageFolder : SharedFlowServerFolder
    {
        public Guid ApplicationPackageIdentifier { get; set; }
        /// <summary>
        /// Separate from the inherited Identifier. The constructor sets only this one, so
        /// Identifier stays Guid.Empty until SetFolderProperties copies it in.
        /// </summary>
        public Guid FolderIdentifier { get; set; }
        public bool Locked { get; set; }
        public SharedApplicationPackageFolder()
        {
        }

        public SharedApplicationPackageFolder(Guid folderIdentifier, string name, Guid parentIdentifierOrEmptyGuid, bool locked, Guid applicationPackageIdentifier, string hashedKey)
        {
            FolderIdentifier = folderIdentifier;
            Name = name;
            ParentIdentifierOrEmptyGuid = parentIdentifierOrEmptyGuid;
            Locked = locked;
            ApplicationPackageIdentifier = applicationPackageIdentifier;
            // The hashed key is stored exactly as given; nothing here computes or checks it.
            HashedKey = hashedKey;
        }

        public string HashedKey { get; set; }
        /// <summary>Takes name, parent and subscription link over from the server folder of the same identifier.</summary>
        public void SetFolderProperties(SharedFlowServerFolder folder)
        {
            // Copies four inherited values. IsSubscribed and this class's own fields stay as they
            // were, and a null folder throws NullReferenceException.
            Identifier = folder.Identifier;
            Name = folder.Name;
            ParentIdentifierOrEmptyGuid = folder.ParentIdentifierOrEmptyGuid;
            SubscriptionLinkOrNull = folder.SubscriptionLinkOrNull;
        }
    }
}
