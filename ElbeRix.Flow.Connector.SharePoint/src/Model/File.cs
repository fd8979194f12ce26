using MSSPClient = Microsoft.SharePoint.Client;
using System;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// A File.
    /// </summary>
    public class File
    {
        /// <summary>
        /// Wrapped client File. Scalar getters read it directly, so they throw if the property was
        /// not loaded.
        /// </summary>
        private readonly MSSPClient.File file;

        internal File(MSSPClient.File file)
        {
            this.file = file;
        }

        /// <summary>
        /// An User representing the Author of the file.
        /// </summary>
        public User Author
        {
            get
            {
                // Returns null when Author was not loaded or the server reports no such user, so
                // callers must null-check. The check on instantiation must come first, because
                // reading an unloaded object property throws.
                if (file.IsObjectPropertyInstantiated("Author") && file.Author.ServerObjectIsNull != true)
                {
                    return new User(file.Author);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// An optional user representing current checked out user.
        /// </summary>
        public User CheckedOutByUser
        {
            get
            {
                // Null means either not loaded or not checked out; callers cannot tell the two
                // apart.
                if (file.IsObjectPropertyInstantiated("CheckedOutByUser") && file.CheckedOutByUser.ServerObjectIsNull != true)
                {
                    return new User(file.CheckedOutByUser);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// An optional user representing current locked user.
        /// </summary>
        public User LockedByUser
        {
            get
            {
                // Follows the same null rule as CheckedOutByUser: null when not loaded or when
                // there is no lock.
                if (file.IsObjectPropertyInstantiated("LockedByUser") && file.LockedByUser.ServerObjectIsNull != true)
                {
                    return new User(file.LockedByUser);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// An optional user representing the last modifier of this file.
        /// </summary>
        public User ModifiedBy
        {
            get 
            {
                // Null when not loaded or when the server returned no user.
                if (file.IsObjectPropertyInstantiated("ModifiedBy") && file.ModifiedBy.ServerObjectIsNull != true)
                {
                    return new User(file.ModifiedBy);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The Check-In Comment of this file.
        /// </summary>
        public string CheckInComment { get { return this.file.CheckInComment; } }

        /// <summary>
        /// The type of Sharepoint checkout of this file.
        /// </summary>
        public CheckOutType CheckOutType { get { return this.file.CheckOutType.ToSPCheckOutType(); } }

        /// <summary>
        /// The content tag of this file.
        /// </summary>
        public string ContentTag { get { return this.file.ContentTag; } }

        /// <summary>
        /// CustomizedPageStatus of this file.
        /// </summary>
        public CustomizedPageStatus CustomizedPageStatus { get { return this.file.CustomizedPageStatus.ToSPCustomizedPageStatus(); } }

        /// <summary>
        /// The ETag of this file.
        /// </summary>
        public string ETag { get { return this.file.ETag; } }

        /// <summary>
        /// If the file exists.
        /// </summary>
        public bool Exists { get { return this.file.Exists; } }

        /// <summary>
        /// Length of the file.
        /// </summary>
        public long Length { get { return this.file.Length; } }

        /// <summary>
        /// The file level of this file.
        /// </summary>
        public FileLevel Level { get { return this.file.Level.ToSPFileLevel(); } }

        /// <summary>
        /// The major version of this file.
        /// </summary>
        public int MajorVersion { get { return this.file.MajorVersion; } }

        /// <summary>
        /// The minor version of this file.
        /// </summary>
        public int MinorVersion { get { return this.file.MinorVersion; } }

        /// <summary>
        /// The name of this file.
        /// </summary>
        public string Name { get { return this.file.Name; } }

        /// <summary>
        /// The server-relative URL of this file.
        /// </summary>
        public string ServerRelativeUrl { get { return this.file.ServerRelativeUrl; } }

        /// <summary>
        /// The time this file is created.
        /// </summary>
        public DateTime TimeCreated { get { return this.file.TimeCreated; } }

        /// <summary>
        /// The time this file was last modified.
        /// </summary>
        public DateTime TimeLastModified { get { return this.file.TimeLastModified; } }

        /// <summary>
        /// The title of the file.
        /// </summary>
        public string Title { get { return this.file.Title; } }

        /// <summary>
        /// The UI version number of this file.
        /// </summary>
        public int UIVersion { get { return this.file.UIVersion; } }

        /// <summary>
        /// The UI version label of this file.
        /// </summary>
        public string UIVersionLabel { get { return this.file.UIVersionLabel; } }
    }
}
