/*
 * Holds the in-memory object tree behind the stub context: a Web owns lists, and each list owns a
 * root folder tree and a flat item list. Every created file or folder also gets its own list item.
 * Changes apply as the calls run, so the Update methods here only touch timestamps or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public class Web : ClientObject
    {
        private readonly InMemorySite site;

        internal Web(InMemorySite site, string serverRelativeUrl)
        {
            this.site = site;
            ServerRelativeUrl = serverRelativeUrl;
            Lists = new ListCollection(this);
        }

        public string Title { get; set; } = "Site";
        public string ServerRelativeUrl { get; }
        public uint Language { get; set; } = 1033;
        public ListCollection Lists { get; }
        public UserCollection SiteUsers { get; } = new UserCollection();
        public GroupCollection SiteGroups { get; } = new GroupCollection();
        /// <summary>
        /// Always the first site user, the administrator added by Register, not whichever account
        /// signed in; EnsureUser appends users, so this stays the administrator unless that user is
        /// removed.
        /// </summary>
        public User CurrentUser => SiteUsers.Items.First();

        /// <summary>Finds the user, adding a login the site does not know yet.</summary>
        public User EnsureUser(string logonName)
        {
            var user = SiteUsers.Items.FirstOrDefault(u => string.Equals(u.LoginName, logonName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                // Any login is accepted and given an id one above the highest user or group id
                // (users 1 and 3 with group 5 give 6), whereas SharePoint fails for a login it
                // cannot resolve.
                user = new User { Id = SiteUsers.Items.Concat<Principal>(SiteGroups.Items).Max(p => p.Id) + 1, LoginName = logonName, Title = logonName };
                SiteUsers.Add(user);
            }
            return user;
        }

        public User GetUserById(int userId) => SiteUsers.GetById(userId);

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl) =>
            AllFolders().FirstOrDefault(f => SameUrl(f.ServerRelativeUrl, serverRelativeUrl))
            ?? throw new ServerException($"File Not Found: {serverRelativeUrl}", -2147024894, "System.IO.FileNotFoundException");

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => FindFile(serverRelativeUrl) ?? throw ServerException.FileNotFound(serverRelativeUrl);

        internal File FindFile(string serverRelativeUrl) => AllFolders().SelectMany(f => f.Files.Items).FirstOrDefault(f => SameUrl(f.ServerRelativeUrl, serverRelativeUrl));

        internal IEnumerable<Folder> AllFolders() => Lists.Items.SelectMany(l => l.RootFolder.SelfAndDescendants());

        internal static bool SameUrl(string a, string b) => string.Equals(Uri.UnescapeDataString(a ?? "").TrimEnd('/'), Uri.UnescapeDataString(b ?? "").TrimEnd('/'), StringComparison.OrdinalIgnoreCase);

        /// <summary>Splits a server-relative URL into its folder (which must exist) and leaf name.</summary>
        internal (Folder Folder, string Name) Locate(string serverRelativeUrl)
        {
            var slash = serverRelativeUrl.TrimEnd('/').LastIndexOf('/');
            return (GetFolderByServerRelativeUrl(serverRelativeUrl.Substring(0, Math.Max(slash, 0))), serverRelativeUrl.Substring(slash + 1));
        }
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        private readonly Web web;

        internal ListCollection(Web web)
        {
            this.web = web;
        }

        public List GetByTitle(string title) =>
            Items.FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase))
            ?? throw new ServerException($"List '{title}' does not exist at site with URL '{web.ServerRelativeUrl}'.", -2130575322, "System.ArgumentException");

        public List GetById(Guid id) => Items.FirstOrDefault(l => l.Id == id) ?? throw new ServerException("List does not exist.", -2130575322, "System.ArgumentException");

        /// <summary>Adds a list: a library at {web}/{url}, another list at {web}/Lists/{url}.</summary>
        public List Create(string title, BaseType baseType, string url = null)
        {
            var list = new List(web, title, baseType, web.ServerRelativeUrl + (baseType == BaseType.DocumentLibrary ? "/" : "/Lists/") + (url ?? title));
            Add(list);
            return list;
        }
    }

    public class List : ClientObject
    {
        private int lastId;

        internal List(Web web, string title, BaseType baseType, string url)
        {
            ParentWeb = web;
            Title = title;
            BaseType = baseType;
            BaseTemplate = baseType == BaseType.DocumentLibrary ? 101 : 100;
            RootFolder = new Folder(this, null, url.Substring(url.LastIndexOf('/') + 1), url);
            Fields = new FieldCollection();
            // A new list gets only these seven columns, far fewer than SharePoint creates, so
            // built-in names such as Author or Editor are unknown to ParseAndSetFieldValue and
            // GetByInternalNameOrTitle.
            foreach (var (name, kind) in new[] { ("ID", FieldType.Counter), ("Title", FieldType.Text), ("Created", FieldType.DateTime), ("Modified", FieldType.DateTime),
                ("FileLeafRef", FieldType.File), ("FileRef", FieldType.Lookup), ("Attachments", FieldType.Attachments) })
            {
                Fields.AddField(name, kind);
            }
        }

        public Web ParentWeb { get; }
        public Guid Id { get; } = Guid.NewGuid();
        public string Title { get; set; }
        public string Description { get; set; } = "";
        public BaseType BaseType { get; }
        public int BaseTemplate { get; }
        public bool AllowContentTypes { get; set; } = true;
        public bool ContentTypesEnabled { get; set; }
        public DateTime Created { get; } = DateTime.Now;
        public Folder RootFolder { get; }
        public FieldCollection Fields { get; }
        internal List<ListItem> Items { get; } = new List<ListItem>();
        public int ItemCount => Items.Count;

        public ListItem GetItemById(int id) => Items.FirstOrDefault(i => i.Id == id) ?? throw ServerException.ItemDoesNotExist();

        public ListItem GetItemById(string id) => GetItemById(int.Parse(id, CultureInfo.InvariantCulture));

        public ListItemCollection GetItems(CamlQuery query) => Caml.Query(this, query);

        public ListItem AddItem(ListItemCreationInformation information)
        {
            var folder = string.IsNullOrEmpty(information.FolderUrl) ? RootFolder : ParentWeb.GetFolderByServerRelativeUrl(information.FolderUrl);
            if (information.UnderlyingObjectType == FileSystemObjectType.Folder)
            {
                return folder.Folders.Add(information.LeafName).ListItemAllFields;
            }
            return NewItem(folder, FileSystemObjectType.File, information.LeafName);
        }

        internal ListItem NewItem(Folder folder, FileSystemObjectType type, string leafName)
        {
            var item = new ListItem(this, ++lastId, folder) { FileSystemObjectType = type };
            item.FieldValues["Title"] = null;
            if (leafName != null)
            {
                item.FieldValues["FileLeafRef"] = leafName;
                item.FieldValues["FileRef"] = folder.ServerRelativeUrl + "/" + leafName;
            }
            Items.Add(item);
            return item;
        }

        /// <summary>
        /// Empty, because property changes on a list already took effect when they were set.
        /// </summary>
        public void Update()
        {
        }

        public void DeleteObject() => ParentWeb.Lists.Items.Remove(this);
    }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        internal ListItemCollection(IEnumerable<ListItem> items)
        {
            Items.AddRange(items);
        }
    }

    public class ListItem : ClientObject
    {
        internal ListItem(List list, int id, Folder folder)
        {
            ParentList = list;
            Id = id;
            InFolder = folder;
            FieldValues["ID"] = id;
            FieldValues["Created"] = FieldValues["Modified"] = DateTime.Now;
            FieldValues["Attachments"] = false;
            AttachmentFiles = new AttachmentCollection { Item = this };
        }

        internal Folder InFolder { get; }
        public List ParentList { get; }
        public int Id { get; }
        public Dictionary<string, object> FieldValues { get; } = new Dictionary<string, object>();
        public FileSystemObjectType FileSystemObjectType { get; internal set; }
        public File File { get; internal set; }
        public Folder Folder { get; internal set; }
        public AttachmentCollection AttachmentFiles { get; }
        public bool HasUniqueRoleAssignments { get; set; }
        public string DisplayName => Convert.ToString(FieldValues.TryGetValue("Title", out var title) && title != null ? title : FieldValues.TryGetValue("FileLeafRef", out var leaf) ? leaf : Id, CultureInfo.InvariantCulture);
        public FieldStringValues FieldValuesAsText => new FieldStringValues(FieldValues.ToDictionary(p => p.Key, p => Text(p.Value)));
        /// <summary>
        /// FieldValuesAsHtml and FieldValuesForEdit return the same plain text as
        /// FieldValuesAsText, without the HTML encoding SharePoint applies.
        /// </summary>
        public FieldStringValues FieldValuesAsHtml => FieldValuesAsText;
        public FieldStringValues FieldValuesForEdit => FieldValuesAsText;

        public object this[string fieldName]
        {
            get => FieldValues.TryGetValue(fieldName, out var value) ? value : null;
            set => FieldValues[fieldName] = value;
        }

        /// <summary>Sets a field from its text, converted to the field's type.</summary>
        public void ParseAndSetFieldValue(string fieldName, string value)
        {
            var field = ParentList.Fields.Items.FirstOrDefault(f => f.InternalName == fieldName || f.StaticName == fieldName)
                ?? throw new ServerException($"Column '{fieldName}' does not exist. It may have been deleted by another user.", -2147024809, "System.ArgumentException");
            FieldValues[field.InternalName] = field.Parse(value);
        }

        /// <summary>
        /// Only stamps Modified; Editor is not set to the current user as SharePoint does.
        /// </summary>
        public void Update()
        {
            FieldValues["Modified"] = DateTime.Now;
        }

        public void DeleteObject()
        {
            ParentList.Items.Remove(this);
            File?.Remove();
            Folder?.Remove();
        }

        internal static string Text(object value)
        {
            switch (value)
            {
                case null: return "";
                case FieldLookupValue lookup: return lookup.LookupValue;
                case FieldLookupValue[] lookups: return string.Join(";", lookups.Select(l => l.LookupValue));
                case DateTime date: return date.ToString(CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public class AttachmentCollection : ClientObjectCollection<Attachment>
    {
        internal ListItem Item { get; set; }

        public Attachment Add(AttachmentCreationInformation information)
        {
            var content = new MemoryStream();
            information.ContentStream.CopyTo(content);
            var attachment = new Attachment { FileName = information.FileName, Content = content.ToArray(),
                ServerRelativeUrl = Item.ParentList.RootFolder.ServerRelativeUrl + "/Attachments/" + Item.Id + "/" + information.FileName };
            Item.FieldValues["Attachments"] = true;
            attachment.Collection = this;
            Add(attachment);
            return attachment;
        }

        public Attachment GetByFileName(string fileName) =>
            Items.FirstOrDefault(a => string.Equals(a.FileName, fileName, StringComparison.OrdinalIgnoreCase)) ?? throw ServerException.FileNotFound(fileName);
    }

    public class Attachment : ClientObject
    {
        public string FileName { get; internal set; }
        public string ServerRelativeUrl { get; internal set; }
        internal byte[] Content { get; set; }
        internal AttachmentCollection Collection { get; set; }

        public void DeleteObject()
        {
            Collection.Items.Remove(this);
            Collection.Item.FieldValues["Attachments"] = Collection.Count > 0;
        }
    }

    public class FieldStringValues : ClientObject
    {
        internal FieldStringValues(Dictionary<string, string> values)
        {
            FieldValues = values;
        }

        public Dictionary<string, string> FieldValues { get; }

        public string this[string fieldName] => FieldValues.TryGetValue(fieldName, out var value) ? value : null;
    }

    public class Folder : ClientObject
    {
        internal Folder(List list, Folder parent, string name, string serverRelativeUrl)
        {
            List = list;
            ParentFolder = parent;
            Name = name;
            ServerRelativeUrl = serverRelativeUrl;
            Files = new FileCollection(this);
            Folders = new FolderCollection(this);
        }

        internal List List { get; }
        public Folder ParentFolder { get; }
        public string Name { get; }
        public string ServerRelativeUrl { get; }
        public string WelcomePage { get; set; } = "";
        public FileCollection Files { get; }
        public FolderCollection Folders { get; }
        public ListItem ListItemAllFields { get; internal set; }
        public int ItemCount => Files.Count + Folders.Count;
        public DateTime TimeCreated { get; } = DateTime.Now;
        public DateTime TimeLastModified { get; internal set; } = DateTime.Now;

        internal IEnumerable<Folder> SelfAndDescendants() => new[] { this }.Concat(Folders.Items.SelectMany(f => f.SelfAndDescendants()));

        public void DeleteObject()
        {
            if (ParentFolder == null)
            {
                throw new ServerException("The root folder of a list cannot be deleted.", -2147024891, "System.UnauthorizedAccessException");
            }
            ListItemAllFields?.DeleteObject();
            Remove();
        }

        internal void Remove()
        {
            foreach (var file in Files.Items.ToList())
            {
                file.DeleteObject();
            }
            foreach (var folder in Folders.Items.ToList())
            {
                folder.DeleteObject();
            }
            ParentFolder?.Folders.Items.Remove(this);
        }

        public void Update()
        {
            TimeLastModified = DateTime.Now;
        }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        private readonly Folder parent;

        internal FolderCollection(Folder parent)
        {
            this.parent = parent;
        }

        /// <summary>Adds a folder given by name or by server-relative URL (its parent must exist); an existing one is returned.</summary>
        public Folder Add(string url)
        {
            var (folder, name) = url.StartsWith("/") ? parent.List.ParentWeb.Locate(url) : (parent, url.Trim('/'));
            if (name.Contains("/"))
            {
                var first = name.Substring(0, name.IndexOf('/'));
                return folder.Folders.Add(first).Folders.Add(name.Substring(first.Length + 1));
            }
            var existing = folder.Folders.Items.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                return existing;
            }
            var created = new Folder(folder.List, folder, name, folder.ServerRelativeUrl + "/" + name);
            folder.Folders.Items.Add(created);
            created.ListItemAllFields = folder.List.NewItem(folder, FileSystemObjectType.Folder, name);
            created.ListItemAllFields.Folder = created;
            return created;
        }
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        private readonly Folder folder;

        internal FileCollection(Folder folder)
        {
            this.folder = folder;
        }

        public File Add(FileCreationInformation information)
        {
            byte[] content = information.Content;
            if (content == null && information.ContentStream != null)
            {
                var buffer = new MemoryStream();
                information.ContentStream.CopyTo(buffer);
                content = buffer.ToArray();
            }
            var (target, name) = information.Url.StartsWith("/") ? folder.List.ParentWeb.Locate(information.Url) : (folder, information.Url);
            return target.Files.Put(name, content ?? new byte[0], information.Overwrite);
        }

        internal File Put(string name, byte[] content, bool overwrite)
        {
            var existing = Items.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                if (!overwrite)
                {
                    throw new ServerException($"A file with the name {existing.ServerRelativeUrl} already exists.", -2130575257, "Microsoft.SharePoint.SPException");
                }
                existing.SetContent(content);
                return existing;
            }
            var file = new File(folder, name, content);
            Items.Add(file);
            return file;
        }
    }

    public class File : ClientObject
    {
        private byte[] content;

        internal File(Folder folder, string name, byte[] content)
        {
            InFolder = folder;
            Name = name;
            this.content = content;
            Author = ModifiedBy = folder.List.ParentWeb.CurrentUser;
            ListItemAllFields = folder.List.NewItem(folder, FileSystemObjectType.File, name);
            ListItemAllFields.File = this;
        }

        internal Folder InFolder { get; private set; }
        public string Name { get; private set; }
        public string ServerRelativeUrl => InFolder.ServerRelativeUrl + "/" + Name;
        public string Title { get; set; }
        public bool Exists => true;
        public long Length => content.LongLength;
        /// <summary>
        /// Puts the list item id inside the braces, where SharePoint uses the file's unique GUID.
        /// </summary>
        public string ETag => $"\"{{{ListItemAllFields.Id}}},{UIVersion}\"";
        public string ContentTag => ETag;
        public int MajorVersion { get; private set; } = 1;
        public int MinorVersion { get; private set; }
        public int UIVersion => MajorVersion * 512 + MinorVersion;
        public string UIVersionLabel => MajorVersion + "." + MinorVersion;
        public FileLevel Level { get; private set; } = FileLevel.Published;
        public CheckOutType CheckOutType { get; private set; } = CheckOutType.None;
        public string CheckInComment { get; private set; } = "";
        public CustomizedPageStatus CustomizedPageStatus => CustomizedPageStatus.None;
        public DateTime TimeCreated { get; } = DateTime.Now;
        public DateTime TimeLastModified { get; private set; } = DateTime.Now;
        public User Author { get; }
        public User ModifiedBy { get; private set; }
        public User CheckedOutByUser { get; private set; }
        public User LockedByUser => CheckedOutByUser;
        public ListItem ListItemAllFields { get; }

        internal void SetContent(byte[] bytes)
        {
            content = bytes;
            TimeLastModified = DateTime.Now;
            // Each overwrite adds a minor version whatever the library's versioning settings. The
            // count stops at 511, so UIVersion stays below the next major version: at 1.511,
            // UIVersion is 1 × 512 + 511 = 1023.
            if (MinorVersion < 511)
            {
                MinorVersion++;
            }
        }

        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl)
        {
            var file = context.Web.FindFile(serverRelativeUrl) ?? throw new System.Net.WebException("The remote server returned an error: (404) Not Found.", System.Net.WebExceptionStatus.ProtocolError);
            return new FileInformation(new MemoryStream(file.content, false));
        }

        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            var (folder, name) = context.Web.Locate(serverRelativeUrl);
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            folder.Files.Put(name, buffer.ToArray(), overwriteIfExists);
        }

        public void CheckOut()
        {
            if (CheckOutType != CheckOutType.None)
            {
                throw new ServerException($"The file \"{ServerRelativeUrl}\" is checked out for editing by {CheckedOutByUser.LoginName}.", -2130575306, "Microsoft.SharePoint.SPFileCheckOutException");
            }
            CheckOutType = CheckOutType.Online;
            CheckedOutByUser = InFolder.List.ParentWeb.CurrentUser;
            Level = FileLevel.Checkout;
        }

        public void CheckIn(string comment, CheckinType checkInType)
        {
            if (CheckOutType == CheckOutType.None)
            {
                throw new ServerException($"The file \"{ServerRelativeUrl}\" is not checked out.", -2130575308, "Microsoft.SharePoint.SPException");
            }
            CheckInComment = comment ?? "";
            if (checkInType == CheckinType.MajorCheckIn)
            {
                MajorVersion++;
                MinorVersion = 0;
                Level = FileLevel.Published;
            }
            else if (checkInType == CheckinType.MinorCheckIn)
            {
                MinorVersion++;
                Level = FileLevel.Draft;
            }
            else
            {
                Level = MinorVersion == 0 ? FileLevel.Published : FileLevel.Draft;
            }
            CheckOutType = CheckOutType.None;
            CheckedOutByUser = null;
            ModifiedBy = InFolder.List.ParentWeb.CurrentUser;
        }

        public void UndoCheckOut()
        {
            CheckOutType = CheckOutType.None;
            CheckedOutByUser = null;
            Level = MinorVersion == 0 ? FileLevel.Published : FileLevel.Draft;
        }

        public void DeleteObject()
        {
            InFolder.List.Items.Remove(ListItemAllFields);
            Remove();
        }

        internal void Remove() => InFolder.Files.Items.Remove(this);

        public void CopyTo(string strNewUrl, bool bOverWrite)
        {
            var (folder, name) = InFolder.List.ParentWeb.Locate(strNewUrl);
            folder.Files.Put(name, content, bOverWrite);
        }

        public void MoveTo(string newUrl, MoveOperations flags)
        {
            var (folder, name) = InFolder.List.ParentWeb.Locate(newUrl);
            folder.Files.Put(name, content, flags.HasFlag(MoveOperations.Overwrite));
            DeleteObject();
        }
    }

    public class FieldCollection : ClientObjectCollection<Field>
    {
        public Field GetByInternalNameOrTitle(string strName) =>
            Items.FirstOrDefault(f => f.InternalName == strName || f.Title == strName) ?? throw new ServerException($"Column '{strName}' does not exist.", -2147024809, "System.ArgumentException");

        public Field GetByTitle(string title) => GetByInternalNameOrTitle(title);

        /// <summary>Adds a column of the given kind.</summary>
        public Field AddField(string name, FieldType kind)
        {
            var field = new Field { Id = Guid.NewGuid(), Title = name, InternalName = name, StaticName = name, FieldTypeKind = kind, TypeAsString = kind.ToString() };
            Add(field);
            return field;
        }
    }

    public class Field : ClientObject
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string InternalName { get; set; }
        public string StaticName { get; set; }
        public string EntityPropertyName => InternalName;
        public FieldType FieldTypeKind { get; set; }
        public string TypeAsString { get; set; }
        public string TypeDisplayName => TypeAsString;
        public string TypeShortDescription => TypeAsString;
        public string Description { get; set; } = "";
        public string DefaultValue { get; set; }
        public string Group { get; set; } = "Custom Columns";
        public string Scope { get; set; }
        /// <summary>
        /// Built only from these few properties, so settings such as Required, Hidden or
        /// DefaultValue never appear in it, unlike SharePoint's stored field schema.
        /// </summary>
        public string SchemaXml => $"<Field Type=\"{TypeAsString}\" Name=\"{InternalName}\" StaticName=\"{StaticName}\" DisplayName=\"{Title}\" ID=\"{{{Id}}}\" />";
        public string SchemaXmlWithResourceTokens => SchemaXml;
        public string JSLink { get; set; } = "";
        public string ValidationFormula { get; set; }
        public string ValidationMessage { get; set; }
        public string Direction { get; set; } = "none";
        public bool Required { get; set; }
        public bool ReadOnlyField { get; set; }
        public bool Hidden { get; set; }
        public bool Sealed { get; set; }
        public bool Sortable { get; set; } = true;
        public bool Filterable { get; set; } = true;
        public bool Indexed { get; set; }
        public bool FromBaseType { get; set; }
        public bool CanBeDeleted { get; set; } = true;
        public bool EnforceUniqueValues { get; set; }

        internal object Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            switch (FieldTypeKind)
            {
                case FieldType.Integer:
                case FieldType.Counter:
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case FieldType.Number:
                case FieldType.Currency:
                    return double.Parse(value, CultureInfo.InvariantCulture);
                case FieldType.Boolean:
                    return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
                case FieldType.DateTime:
                    return DateTime.Parse(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }
    }

    public class FieldLookupValue
    {
        public int LookupId { get; set; }
        public string LookupValue { get; set; }
    }

    public class FieldUserValue : FieldLookupValue
    {
        public string Email { get; set; }
    }

    public class Principal : ClientObject
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string LoginName { get; set; }
        public bool IsHiddenInUI { get; set; }
        public Utilities.PrincipalType PrincipalType { get; protected set; }
    }

    public class User : Principal
    {
        public User()
        {
            PrincipalType = Utilities.PrincipalType.User;
        }

        public string Email { get; set; } = "";
        public bool IsSiteAdmin { get; set; }
        public UserIdInfo UserId { get; set; } = new UserIdInfo();
        public GroupCollection Groups { get; } = new GroupCollection();
    }

    public class UserIdInfo : ClientObject
    {
        public string NameId { get; set; }
        public string NameIdIssuer { get; set; }
        public string TypeId => "{" + GetType().GUID + "}";
    }

    public class Group : Principal
    {
        public Group()
        {
            PrincipalType = Utilities.PrincipalType.SharePointGroup;
        }

        public UserCollection Users { get; } = new UserCollection();
        public string Description { get; set; } = "";
        public string OwnerTitle { get; set; }
        public bool AllowMembersEditMembership { get; set; }
        public bool AllowRequestToJoinLeave { get; set; }
        public bool AutoAcceptRequestToJoinLeave { get; set; }
        public bool CanCurrentUserEditMembership { get; set; } = true;
        public bool CanCurrentUserManageGroup { get; set; } = true;
        public bool CanCurrentUserViewMembership { get; set; } = true;
        public bool OnlyAllowMembersViewMembership { get; set; }
        public string RequestToJoinLeaveEmailSetting { get; set; } = "";
    }

    public class UserCollection : ClientObjectCollection<User>
    {
        public User GetById(int id) => Items.FirstOrDefault(u => u.Id == id) ?? throw new ServerException("User cannot be found.", -2146232832, "Microsoft.SharePoint.SPException");

        public User GetByLoginName(string loginName) =>
            Items.FirstOrDefault(u => string.Equals(u.LoginName, loginName, StringComparison.OrdinalIgnoreCase)) ?? throw new ServerException("User cannot be found.", -2146232832, "Microsoft.SharePoint.SPException");

        public User AddUser(User user)
        {
            if (!Items.Contains(user))
            {
                Add(user);
            }
            return user;
        }

        public void Remove(User user) => Items.Remove(user);

        public void RemoveById(int id) => Items.Remove(GetById(id));

        public void RemoveByLoginName(string loginName) => Items.Remove(GetByLoginName(loginName));
    }

    public class GroupCollection : ClientObjectCollection<Group>
    {
        public Group GetById(int id) => Items.FirstOrDefault(g => g.Id == id) ?? throw new ServerException("Group cannot be found.", -2146232832, "Microsoft.SharePoint.SPException");

        public Group GetByName(string name) =>
            Items.FirstOrDefault(g => string.Equals(g.Title, name, StringComparison.OrdinalIgnoreCase)) ?? throw new ServerException("Group cannot be found.", -2146232832, "Microsoft.SharePoint.SPException");

        /// <summary>Adds a group with the given name and the next principal id.</summary>
        public Group Create(string name, int id)
        {
            var group = new Group { Id = id, Title = name, LoginName = name };
            Add(group);
            return group;
        }
    }

    public class RoleDefinition : ClientObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Hidden { get; set; }
        public int Order { get; set; }
        public RoleType RoleTypeKind { get; set; }
    }

    public class ListTemplate : ClientObject
    {
        public string Name { get; set; }
        public string InternalName { get; set; }
        public string Description { get; set; }
        public BaseType BaseType { get; set; }
        public int ListTemplateTypeKind { get; set; }
        public Guid FeatureId { get; set; }
        public bool Hidden { get; set; }
        public string ImageUrl { get; set; }
        public bool IsCustomTemplate { get; set; }
        public bool OnQuickLaunch { get; set; }
        public bool AllowsFolderCreation { get; set; }
        public bool Unique { get; set; }
    }
}
