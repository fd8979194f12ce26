/*
 * Exposes file, directory and zip operations as API methods, each of which can run under a
 * different Windows account. The outer class holds the credentials and supplies two helpers that
 * the three nested operation classes inherit. WhileImpersonated runs a delegate either as the
 * current identity or inside a logon scope built from those credentials. Try turns any exception
 * into a fixed return value. Every public operation wraps its System.IO or zip-library call in
 * WhileImpersonated, and the bool-returning ones also wrap that in Try, while constructing any
 * instance runs a code page check that can switch the constructing thread to the invariant
 * culture.
 */
using ElbeRix.Flow.ApiConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;

namespace ElbeRix.Flow.Connector.FileSystem
{
    /// <summary>
    /// Base type of the three operation classes; it has no ApiMethod members of its own and instead
    /// owns the credentials, the impersonation and exception helpers, and the culture check run at
    /// construction.
    /// </summary>
    [DisplayName("File system")]
    public class FileSystemMethods
    {
        /// <summary>
        /// Read on every WhileImpersonated call, so whatever it holds at call time decides the
        /// account used; a null object here makes every operation throw when Username is read,
        /// while a null or empty Username just turns impersonation off.
        /// </summary>
        protected FileSystemCredentials Credentials;

        public FileSystemMethods(FileSystemCredentials credentials)
        {
            Credentials = credentials;

            // Runs once per instance, on the thread that constructs it; the culture it may change
            // belongs to that thread only, so work later done on other threads keeps their own
            // culture.
            EnsureValidCodePage();
        }

        /// <summary>
        /// Reports whether the configured account can log on: the logon happens inside
        /// WhileImpersonated, and any exception from it or from the probe inside yields false
        /// instead of propagating. With no username set no logon takes place, so the result is true
        /// unless the probe itself throws.
        /// </summary>
        internal bool TestCredentials()
        {
            try
            {
                return WhileImpersonated(() =>
                {
                    // The returned flag is discarded; the call only exercises file system access
                    // while the logon scope is open.
                    Directory.Exists(@"C:\windows");
                    return true;
                });
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the action under the configured account: a null or empty Username skips the logon
        /// and runs it as the current identity, otherwise LogonUser opens a scope that ends when
        /// disposed. Exceptions from the logon or the action propagate, and the using block still
        /// disposes the scope when the action throws.
        /// </summary>
        protected void WhileImpersonated(Action action)
        {
            if (string.IsNullOrEmpty(Credentials.Username))
            {
                action();
                return;
            }

            using (SimpleImpersonation.Impersonation.LogonUser(Credentials.Domain, Credentials.Username,
                Credentials.Password, Credentials.LogonType))
            {
                action();
            }
        }

        /// <summary>
        /// Same branching as the Action overload but returns the function's value. Only work done
        /// before func returns is impersonated; a stream or lazy sequence consumed afterwards runs
        /// as the caller's own identity, which is why the LINQ queries below call ToArray inside
        /// their delegates.
        /// </summary>
        protected T WhileImpersonated<T>(Func<T> func)
        {
            if (string.IsNullOrEmpty(Credentials.Username))
            {
                return func();
            }

            using (SimpleImpersonation.Impersonation.LogonUser(Credentials.Domain, Credentials.Username,
                Credentials.Password, Credentials.LogonType))
            {
                return func();
            }
        }

        /// <summary>
        /// Runs func and returns one of two fixed values, turning every exception into
        /// returnValueOnFailure and discarding it, so callers learn only that something failed, not
        /// what. Called as Try(() =&gt; WhileImpersonated(...), true, false), so a failed logon
        /// also yields false.
        /// </summary>
        internal T Try<T>(Action func, T returnValueOnSuccess, T returnValueOnFailure)
        {
            try
            {
                func();
                return returnValueOnSuccess;
            }
            catch
            {
                return returnValueOnFailure;
            }
        }

        /// <summary>
        /// Asks for the Encoding of the current culture's OEM code page and, only if that lookup
        /// throws, switches the current thread to the invariant culture; on success nothing
        /// changes.
        /// </summary>
        protected void EnsureValidCodePage()
        {
            // Fixes an issue with UTF8 encodings having invalid code page on some machines.
            // https://github.com/dotnet/corefx/issues/24541
            // https://github.com/dotnet/corefx/issues/23374
            try
            {
                // Assigning to a discard keeps the lookup as a statement; the value is unused and
                // only whether the call throws matters.
                int _ = Encoding.GetEncoding(CultureInfo.CurrentCulture.TextInfo.OEMCodePage).CodePage;
            }
            catch
            {
                // Changes Thread.CurrentThread only, so culture-sensitive formatting and parsing
                // on this thread are invariant from here on, including in code that runs after the
                // constructor returns.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }
        }

        #region "DirectoryMethods"
        /// <summary>
        /// Directory operations; each runs through the inherited WhileImpersonated, and Delete and
        /// Move also go through Try, so they report failure as false instead of throwing.
        /// </summary>
        [DisplayName("Directory operations")]
        [Description("Methods for various directory related task")]
        [HelpLink("directoryoperations_")]
        public class DirectoryMethods : FileSystemMethods
        {
            public DirectoryMethods(FileSystemCredentials credentials)
                : base(credentials)
            {
            }

            #region CreateDirectory
            /// <summary>
            /// Builds a DirectorySecurity and creates the directory with it, plus any missing
            /// parent directories, returning the directory's full path. With allowEveryone false no
            /// rule is added here. Try is not used, so failures such as an invalid path or denied
            /// access reach the caller as exceptions.
            /// </summary>
            [Description("Creates all the directories at specified path")]
            [DisplayName("Create directory")]
            [HasSideEffects(false)]
            [HelpLink("createdirectory", true)]
            [ApiMethod]
            public string CreateDirectory(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Allow Everyone to have full control over directory")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool allowEveryone = true)
            {
                var securityRules = new System.Security.AccessControl.DirectorySecurity();
                if (allowEveryone)
                {
                    // Grants the world SID (Everyone) full control, inherited by subfolders and
                    // files; NoPropagateInherit limits that inheritance to immediate children, so
                    // items nested two levels down do not receive the rule from this directory.
                    securityRules.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                        new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null),
                        System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                        System.Security.AccessControl.PropagationFlags.NoPropagateInherit,
                        System.Security.AccessControl.AccessControlType.Allow));
                }
                // The security object is built outside the logon scope but applied inside it, so
                // the creation itself is performed as the impersonated account.
                return WhileImpersonated(() => Directory.CreateDirectory(path, securityRules).FullName);
            }
            #endregion

            #region Delete
            [Description("Deletes the directory at specified path. Directory must be empty unless Recursive is set to True")]
            [DisplayName("Delete directory")]
            [HasSideEffects(true)]
            [HelpLink("delete", true)]
            [ApiMethod]
            public bool Delete(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Also delete all subdirectories (and files)")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool recursive = false)
            {
                // With recursive false, a directory that still holds anything makes
                // Directory.Delete throw, which Try turns into false; a missing path likewise
                // returns false. True means only that the call completed without an exception.
                return Try(() => WhileImpersonated(() => Directory.Delete(path, recursive)), true, false);
            }
            #endregion

            #region Exists
            [Description("Determains whether directory at specified path exists")]
            [DisplayName("Check if directory exists")]
            [HasSideEffects(false)]
            [HelpLink("exists", true)]
            [ApiMethod]
            public bool Exists(
                [ParameterDisplayName("Path")] string path)
            {
                // Directory.Exists returns false rather than throwing for missing or inaccessible
                // paths, so false cannot tell an absent directory from one the account cannot see.
                return WhileImpersonated(() => Directory.Exists(path));
            }
            #endregion

            #region GetFiles
            [Description("Gets all files in directory matching the pattern")]
            [DisplayName("Get files in directory (full path)")]
            [HasSideEffects(false)]
            [HelpLink("getfiles", true)]
            [ApiMethod]
            public string[] GetFiles(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Search pattern")] string searchPattern = "*",
                [ParameterDisplayName("Also get files in subdirectories")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool recursive = false)
            {
                // Returns full paths; the pattern goes through ResolveSearchPattern and the flag
                // is turned into a SearchOption by ResolveSearchOption before reaching
                // Directory.GetFiles. A missing directory throws to the caller.
                return WhileImpersonated(()
                    => Directory.GetFiles(path, searchPattern.ResolveSearchPattern(), recursive.ResolveSearchOption()));
            }
            #endregion

            #region DeleteFiles
            [Description("Deletes all files in directory matching the pattern")]
            [DisplayName("Delete files in directory")]
            [HasSideEffects(false)]
            [HelpLink("deletefiles", true)]
            [ApiMethod]
            public int DeleteFiles(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Search pattern")] string searchPattern = "*")
            {
                // Lists matching files in the top directory only, then deletes them one by one and
                // returns how many were removed. Try is not used: if one delete throws, files
                // deleted before it stay deleted and the exception reaches the caller with no
                // count. Example: three matches where the second is locked leave the first deleted
                // and then throw.
                return WhileImpersonated(() =>
                {
                    int deleteCount = 0;
                    // The whole list is fetched before the first deletion, so deleting does not
                    // disturb the enumeration.
                    foreach (string file in Directory.GetFiles(path, searchPattern.ResolveSearchPattern(),
                        SearchOption.TopDirectoryOnly))
                    {
                        File.Delete(file);
                        // Counted only after File.Delete returns, so the count covers completed
                        // calls.
                        deleteCount++;
                    }

                    return deleteCount;
                });
            }
            #endregion

            #region GetFileNames
            [Description("Gets name of files in directory")]
            [DisplayName("Get name of files in directory")]
            [HasSideEffects(false)]
            [HelpLink("getfilenames", true)]
            [ApiMethod]
            public string[] GetFileNames(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Search pattern")] string searchPattern = "*"
                )
            {
                // Directory.GetFiles without a SearchOption looks only at the top directory;
                // Path.GetFileName strips the folder, so C:\data\a.txt becomes a.txt, and ToArray
                // builds the list while still impersonated.
                return WhileImpersonated(() => Directory.GetFiles(path, searchPattern.ResolveSearchPattern())
                    .Select(Path.GetFileName)
                    .ToArray());
            }
            #endregion

            #region GetDirectories
            [Description("Get full path of all directories under Path. ")]
            [DisplayName("Get all subdirectories of directory (full path)")]
            [HasSideEffects(false)]
            [HelpLink("getdirectories", true)]
            [ApiMethod]
            public string[] GetDirectories(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Search pattern")] string searchPattern = "*",
                [ParameterDisplayName("Also get directories in subdirectories")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool recursive = false
                )
            {
                // Full paths of subdirectories; pattern and recursive flag are resolved the same
                // way as in GetFiles.
                return WhileImpersonated(() => Directory.GetDirectories(path, searchPattern.ResolveSearchPattern(), recursive.ResolveSearchOption()));
            }
            #endregion

            #region GetDirectoryNames
            [Description("Get name (not full path) of directories under Path")]
            [DisplayName("Get name of all subdirectories of directory")]
            [HasSideEffects(false)]
            [HelpLink("getdirectorynames", true)]
            [ApiMethod]
            public string[] GetDirectoryNames(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Search pattern")] string searchPattern = "*"
                )
            {
                // DirectoryInfo.GetDirectories with only a pattern looks at immediate subfolders;
                // Name keeps the last path segment, so C:\data\logs yields logs.
                return WhileImpersonated(() => new DirectoryInfo(path)
                    .GetDirectories(searchPattern.ResolveSearchPattern()).Select(d => d.Name)
                    .ToArray());
            }
            #endregion

            #region GetDateTimeInfo
            [Description("Get directory creation time, last write time and last access time")]
            [DisplayName("Get directory modification times")]
            [HasSideEffects(false)]
            [HelpLink("getdatetimeinfo", true)]
            [ApiMethod]
            public DateTimeInfo GetDateTimeInfo(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("As UTC")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool returnDateTimeInUtc = false)
            {
                // Fills a new DateTimeInfo with three timestamps, taking either the UTC or the
                // local-time variants. Each value comes from a separate call, so the three are
                // read at slightly different moments. Try is not used, so errors reach the caller.
                return WhileImpersonated(() =>
                {
                    DateTimeInfo dti = new DateTimeInfo();
                    if (returnDateTimeInUtc)
                    {
                        dti.CreationTime = Directory.GetCreationTimeUtc(path);
                        dti.LastWriteTime = Directory.GetLastWriteTimeUtc(path);
                        dti.LastAccessTime = Directory.GetLastAccessTimeUtc(path);
                    }
                    else
                    {
                        dti.CreationTime = Directory.GetCreationTime(path);
                        dti.LastWriteTime = Directory.GetLastWriteTime(path);
                        dti.LastAccessTime = Directory.GetLastAccessTime(path);
                    }
                    return dti;
                });
            }
            #endregion

            #region Move
            [Description("Moves a directory to a new location. Returns True if operation succeeded.")]
            [DisplayName("Move directory")]
            [HasSideEffects(true)]
            [HelpLink("move", true)]
            [ApiMethod]
            public bool Move(
                [ParameterDisplayName("Source path")] string fullSourcePath,
                [ParameterDisplayName("Destination path")] string fullDestinationPath,
                [ParameterDisplayName("Overwrite destination directory if it exists")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool overwrite = true)
            {
                // When overwrite is true and the destination exists, it is deleted recursively
                // before the move. Because the delete comes first, a move that fails afterwards
                // leaves the old destination gone and returns false. With overwrite false and an
                // existing destination, Directory.Move throws and the result is false.
                return Try(
                    () => WhileImpersonated(() =>
                    {
                        // The single & evaluates both operands, so Directory.Exists runs even when
                        // overwrite is false; the outcome matches a short-circuit test.
                        if (Directory.Exists(fullDestinationPath) & overwrite)
                        {
                            Directory.Delete(fullDestinationPath, true);
                        }
                        Directory.Move(fullSourcePath, fullDestinationPath);
                    })
                , true, false);
            }
            #endregion
        }
        #endregion

        #region FileMethods
        /// <summary>
        /// File operations; every call runs inside WhileImpersonated, but only Copy, Delete and
        /// Move use Try and return a bool, while Exists, GetDateTimeInfo and the read, write and
        /// append methods let exceptions reach the caller.
        /// </summary>
        [DisplayName("File operations")]
        [HelpLink("fileoperations_")]
        public class FileMethods : FileSystemMethods
        {
            #region --Class construction--
            public FileMethods(FileSystemCredentials credentials)
                : base(credentials)
            {
            }
            #endregion

            #region Copy
            [Description("Copies a file with possibility to overwrite if destination file already exists.")]
            [DisplayName("Copy file")]
            [HasSideEffects(true)]
            [HelpLink("copy", true)]
            [ApiMethod]
            public bool Copy(
                [ParameterDisplayName("Source")] string source,
                [ParameterDisplayName("Destination")] string destination,
                [ParameterDisplayName("Overwrite if destination file exists")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool overwrite = true
                )
            {
                // With overwrite false, an existing destination makes File.Copy throw, which
                // becomes false; with true the destination is replaced.
                return Try(
                    () => WhileImpersonated(() => File.Copy(source, destination, overwrite)), true, false);
            }
            #endregion

            #region Delete
            [Description("Deletes the specified file")]
            [DisplayName("Delete file")]
            [HasSideEffects(true)]
            [HelpLink("delete", true)]
            [ApiMethod]
            public bool Delete(
                [ParameterDisplayName("Path")] string path)
            {
                // File.Delete does not throw for a missing file in an existing directory, so that
                // case returns true; false comes from errors such as a missing directory or denied
                // access.
                return Try(() => WhileImpersonated( () => File.Delete(path)), true, false);
            }
            #endregion

            #region Exists
            [Description("Determines whether the specified file exists.")]
            [DisplayName("Check if file exists")]
            [HasSideEffects(false)]
            [HelpLink("exists", true)]
            [ApiMethod]
            public bool Exists(
                [ParameterDisplayName("Path")] string path)
            {
                // File.Exists returns false instead of throwing on bad or inaccessible paths, so
                // false covers both absent and unreachable files.
                return WhileImpersonated(() => File.Exists(path));
            }
            #endregion

            #region Move
            [Description("Moves a file from on location to another with the possibility to overwrite destination file if exists. Returns True if succesful")]
            [DisplayName("Move file")]
            [HasSideEffects(true)]
            [HelpLink("move", true)]
            [ApiMethod]
            public bool Move(
                [ParameterDisplayName("Source")] string source,
                [ParameterDisplayName("Destination")] string destination,
                [ParameterDisplayName("Overwrite destination file if it exists")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool overwrite = true)
            {
                // Same delete-then-move order as the directory version: with overwrite true an
                // existing destination is deleted first, so a failing File.Move afterwards leaves
                // it lost; with overwrite false an existing destination makes File.Move throw and
                // the result is false.
                return Try(
                    () => WhileImpersonated(() =>
                    {
                        if (File.Exists(destination) & overwrite)
                        {
                            File.Delete(destination);
                        }
                        File.Move(source, destination);
                    })
                , true, false);
            }
            #endregion

            #region GetDateTimeInfo
            [Description("Get files creation time, last write time and last access time")]
            [DisplayName("Get files modification times")]
            [HasSideEffects(false)]
            [HelpLink("getdatetimeinfo", true)]
            [ApiMethod]
            public DateTimeInfo GetDateTimeInfo(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("As UTC")]
                [ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")]
                bool returnDateTimeInUtc = false)
            {
                // Same logic as the directory version, reading the file's timestamps through the
                // File class.
                return WhileImpersonated(() =>
                {
                    DateTimeInfo dti = new DateTimeInfo();
                    if (returnDateTimeInUtc)
                    {
                        dti.CreationTime = File.GetCreationTimeUtc(path);
                        dti.LastWriteTime = File.GetLastWriteTimeUtc(path);
                        dti.LastAccessTime = File.GetLastAccessTimeUtc(path);
                    } else
                    {
                        dti.CreationTime = File.GetCreationTime(path);
                        dti.LastWriteTime = File.GetLastWriteTime(path);
                        dti.LastAccessTime = File.GetLastAccessTime(path);
                    }
                    return dti;
                });
            }
            #endregion

            #region ReadAllLines
            [Description("Reads all lines from a file in provided code page")]
            [DisplayName("Read all lines from file")]
            [HasSideEffects(false)]
            [HelpLink("readalllines", true)]
            [ApiMethod]
            public string[] ReadAllLines(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // The code page number is turned into an Encoding by ResolveEncoding; the whole
                // file is read into memory and split into lines.
                return WhileImpersonated(() => File.ReadAllLines(path, codePage.ResolveEncoding()));
            }
            #endregion

            #region ReadAllText
            [Description("Reads all text from a file in provided code page")]
            [DisplayName("Read all text from file")]
            [HasSideEffects(false)]
            [HelpLink("readalltext", true)]
            [ApiMethod]
            public string ReadAllText(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // Reads the entire file into one string using the encoding from ResolveEncoding.
                return WhileImpersonated(() => File.ReadAllText(path, codePage.ResolveEncoding()));
            }
            #endregion

            #region ReadAllBytes
            [Description("Reads all bytes from a file")]
            [DisplayName("Read all bytes from file")]
            [HasSideEffects(false)]
            [HelpLink("readallbytes", true)]
            [ApiMethod]
            public byte[] ReadAllBytes(
                [ParameterDisplayName("Path")] string path)
            {
                // Loads the entire file into one array, so file size is bounded by available
                // memory.
                return WhileImpersonated(() => File.ReadAllBytes(path));
            }
            #endregion

            #region WriteAllLines
            [Description("Writes all lines to a file. If the file already exists, it is overwritten.")]
            [DisplayName("Write all lines to file")]
            [HasSideEffects(false)]
            [HelpLink("writealllines", true)]
            [ApiMethod]
            public void WriteAllLines(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Lines")] string[] lines,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // Creates the file or truncates an existing one, then writes each line followed by
                // a line terminator in the resolved encoding.
                WhileImpersonated(() => File.WriteAllLines(path, lines, codePage.ResolveEncoding()));
            }
            #endregion

            #region WriteAllText
            [Description("Writes all text to file. If the file already exists, it is overwritten.")]
            [DisplayName("Write all text to file")]
            [HasSideEffects(false)]
            [HelpLink("writealltext", true)]
            [ApiMethod]
            public void WriteAllText(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Text to write")] string text,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // Creates or truncates the file and writes the text in the resolved encoding.
                WhileImpersonated(() => File.WriteAllText(path, text, codePage.ResolveEncoding()));
            }
            #endregion

            #region WriteAllBytes
            [Description("Writes all bytes to file. If the file already exists, it is overwritten.")]
            [DisplayName("Write all bytes to file")]
            [HasSideEffects(false)]
            [HelpLink("writeallbytes", true)]
            [ApiMethod]
            public void WriteAllBytes(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Bytes")] byte[] bytes
               )
            {
                // Creates or truncates the file and writes the bytes unchanged.
                WhileImpersonated(() => File.WriteAllBytes(path, bytes));
            }
            #endregion

            #region AppendAllLines
            [Description("Appends all lines to a file. If the file does not exist, it is created.")]
            [DisplayName("Appends all lines to file")]
            [HasSideEffects(false)]
            [HelpLink("appendalllines", true)]
            [ApiMethod]
            public void AppendAllLines(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Lines")] string[] lines,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // Creates the file if missing and appends each line with a terminator, leaving
                // existing content in place.
                WhileImpersonated(() => File.AppendAllLines(path, lines, codePage.ResolveEncoding()));
            }
            #endregion

            #region AppendAllText
            [Description("Appends all text to file. If the file does not exist, it is created.")]
            [DisplayName("Append all text to file")]
            [HasSideEffects(false)]
            [HelpLink("appendalltext", true)]
            [ApiMethod]
            public void AppendAllText(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Text to append")] string text,
                [ParameterDisplayName("Code page")]
                [ParameterPattern(@"{.*}$|^\d*$")] int codePage = 65001)
            {
                // Creates the file if missing and appends the text in the resolved encoding
                // without adding a line terminator.
                WhileImpersonated(() => File.AppendAllText(path, text, codePage.ResolveEncoding()));
            }
            #endregion

            #region WriteStreamToFile
            [Description("Writes a stream to file. If the file does not exist, it is created. If it exists, it is overwritten.")]
            [DisplayName("Write stream to file")]
            [HasSideEffects(false)]
            [HelpLink("writestream", true)]
            [ApiMethod]
            public void WriteStreamToFile(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Source stream")] Stream stream)
            {
                // File.Create truncates an existing file. CopyTo reads from the stream's current
                // position to its end, so a partly read stream writes only the remainder. The
                // stream is neither rewound nor disposed here and stays the caller's. The using
                // closes the file even if copying throws, which can leave a partly written file.
                WhileImpersonated(() =>
                {
                    using (var file = File.Create(path))
                    {
                        stream.CopyTo(file);
                    }
                });
            }
            #endregion
        }
        #endregion

        #region FileSystemCredentials
        /// <summary>
        /// Settings read by WhileImpersonated; when Username is null or empty, Domain, Password and
        /// LogonType are not used.
        /// </summary>
        public class FileSystemCredentials
        {
            public string Domain { get; set; }
            [ApiUsername]
            public string Username { get; set; }
            [ApiPassword]
            public SecureString Password { get; set; }

            /// <summary>
            /// Passed unchanged to LogonUser to choose the kind of Windows logon.
            /// </summary>
            public SimpleImpersonation.LogonType LogonType { get; set; }
        }
        #endregion

        #region ZipMethods
        /// <summary>
        /// Zip operations built on the SBArcZip writer and reader. Each write method configures a
        /// TElZipWriter, opens the destination if it exists, adds content, compresses either back
        /// into the opened archive or into a new file, and closes. ZipFolder, AddFileToZipFile,
        /// AddStreamToZipFile and ExtractFiles return bools through Try; ExtractToStream throws on
        /// failure.
        /// </summary>
        [DisplayName("Zip operations")]
        [HelpLink("zipoperations_")]
        public class ZipMethods : FileSystemMethods
        {
            public ZipMethods(FileSystemCredentials credentials)
                : base(credentials)
            {

                // Sets a process-wide license value on the library's global object each time an
                // instance is constructed, before any writer or reader is created.
                SBUtils.__Global.SetLicenseKey("YOUR_SECUREBLACKBOX_LICENSE_KEY");

            }

            #region ZipFolder
            [Description("Zips all files and subfolders in a folder into a zip file")]
            [DisplayName("Add folder to zip file")]
            [HelpLink("zipfolder", true)]
            [ApiMethod]
            public bool ZipFolder(
                [ParameterDisplayName("Path")] string path,
                [ParameterDisplayName("Path to zip file")] string destination,
                [ParameterDisplayName("Password")] string password = "",
                [ParameterDisplayName("Replace mode")] ReplaceMode replaceMode = ReplaceMode.Always,
                [ParameterDisplayName("Compression level")] int compressionLevel = 6
                )
            {
                // ReplaceMode is converted with ToEldos, and compressionLevel is cast to uint
                // without a range check, so in an unchecked context -1 becomes 4294967295. Any
                // exception, including from a failed logon, returns false.
                return Try(() =>
                    WhileImpersonated(() =>
                    {
                        using (SBArcZip.TElZipWriter zipper = new SBArcZip.TElZipWriter
                        {
                            ReplaceMode = replaceMode.ToEldos(),
                            CompressionLevel = (uint)compressionLevel,
                            Password = password
                        })
                        {
                            // The password is always assigned, but encryption is enabled only when
                            // it is non-empty, so the default empty password gives an unencrypted
                            // archive.
                            if (!String.IsNullOrEmpty(password))
                            {
                                zipper.Encrypt = true;
                            }

                            bool fileCreation = false;
                            // This check decides between adding to an existing archive and
                            // building a new one; the flag remembers the choice because the later
                            // Compress call differs.
                            if (System.IO.File.Exists(destination))
                            {
                                zipper.Open(destination, false);
                            }
                            else
                            {
                                fileCreation = true;
                            }

                            // Add the folder to the archive.
                            zipper.AddDirContents(path);

                            // Compress(destination) writes a new archive to that path, while
                            // Compress() with no argument writes to the archive opened above.
                            if (fileCreation)
                            {
                                zipper.Compress(destination);
                            }
                            else
                            {
                                zipper.Compress();
                            }

                            // Closed explicitly before the using block disposes the writer.
                            zipper.Close();
                        }
                    }),
                    true, false);
            }
            #endregion

            #region AddFileToZipFile
            [Description("Compresses a single file and adds it to a zip file")]
            [DisplayName("Add single file to zip")]
            [HelpLink("addfiletozipfile", true)]
            [ApiMethod]
            public bool AddFileToZipFile(
                [ParameterDisplayName("File")] string path,
                [ParameterDisplayName("Path to zip file")] string destination,
                [ParameterDisplayName("Password")] string password = "",
                [ParameterDisplayName("Replace mode")] ReplaceMode replaceMode = ReplaceMode.Always,
                [ParameterDisplayName("Compression level")] int compressionLevel = 6
                )
            {
                // Same open-or-create, compress and close sequence as ZipFolder, adding one file
                // instead of a folder's contents.
                return Try(() =>
                    WhileImpersonated(() =>
                    {
                        using (SBArcZip.TElZipWriter zipper = new SBArcZip.TElZipWriter
                        {
                            ReplaceMode = replaceMode.ToEldos(),
                            CompressionLevel = (uint)compressionLevel,
                            Password = password
                        })
                        {
                            if (!String.IsNullOrEmpty(password))
                            {
                                zipper.Encrypt = true;
                            }

                            bool fileCreation = false;
                            // As in ZipFolder, an existing archive is opened so the file is added
                            // to it rather than replacing the archive.
                            if (System.IO.File.Exists(destination))
                            {
                                zipper.Open(destination, false);
                            }
                            else
                            {
                                fileCreation = true;
                            }

                            // Add the file to the archive.
                            zipper.Add(path);

                            if (fileCreation)
                            {
                                zipper.Compress(destination);
                            }
                            else
                            {
                                zipper.Compress();
                            }

                            zipper.Close();
                        }
                    }),
                    true, false);
            }
            #endregion

            #region AddStreamToZipFile
            [Description("Compresses a stream trinket and adds it to a zip file")]
            [DisplayName("Add stream to zip")]
            [HelpLink("addstreamtozipfile", true)]
            [ApiMethod]
            public bool AddStreamToZipFile(
                [ParameterDisplayName("Stream")] Stream stream,
                [ParameterDisplayName("Filename for stream in zip file")] string filename,
                [ParameterDisplayName("Path to zip file")] string destination,
                [ParameterDisplayName("Password")] string password = "",
                [ParameterDisplayName("Replace mode")] ReplaceMode replaceMode = ReplaceMode.Always,
                [ParameterDisplayName("Compression level")] int compressionLevel = 6
                )
            {
                // Same sequence as ZipFolder, adding the stream's content as an entry named
                // filename; the stream is not disposed here.
                return Try(() =>
                    WhileImpersonated(() =>
                    {
                        using (SBArcZip.TElZipWriter zipper = new SBArcZip.TElZipWriter
                        {
                            ReplaceMode = replaceMode.ToEldos(),
                            CompressionLevel = (uint)compressionLevel,
                            Password = password
                        })
                        {
                            if (!String.IsNullOrEmpty(password))
                            {
                                zipper.Encrypt = true;
                            }

                            bool fileCreation = false;
                            // As in the other write methods, the existence check chooses between
                            // adding to the archive and creating a new one.
                            if (System.IO.File.Exists(destination))
                            {
                                zipper.Open(destination, false);
                            }
                            else
                            {
                                fileCreation = true;
                            }

                            // Add the stream to the archive.
                            zipper.Add(stream, filename);

                            if (fileCreation)
                            {
                                zipper.Compress(destination);
                            }
                            else
                            {
                                zipper.Compress();
                            }

                            zipper.Close();
                        }
                    }),
                    true, false);
            }
            #endregion

            #region ExtractFiles
            [Description("Extracts all files from a zip file which matches provided mask.")]
            [DisplayName("Extract files from zip")]
            [HelpLink("extractfiles", true)]
            [ApiMethod]
            public bool ExtractFiles(
                [ParameterDisplayName("Path to zip file")] string zipfilePath,
                [ParameterDisplayName("Destination path")] string destination,
                [ParameterDisplayName("Filter")] string mask,
                [ParameterDisplayName("Password")] string password = "")
            {
                // Opens the archive, attaches a handler for the duration of the extraction,
                // extracts entries matching mask into destination, then detaches the handler and
                // closes. Try turns any failure, such as a wrong password or missing archive, into
                // false.
                return Try(() =>
                    WhileImpersonated(() =>
                    {
                        using (SBArcZip.TElZipReader archiveReader = new SBArcZip.TElZipReader
                        {
                            Password = password
                        })
                        {
                            archiveReader.Open(zipfilePath, false);

                            // Setup event handler for dealing with file already exist scenario
                            SBArcZip.TSBZipUserActionNeededEvent ev = delegate (Object sender, Int32 userActionEvent, string description, SBArcZip.TElZipArchiveDirectoryEntry param, ref Int32 action)
                            {
                                // For event codes 4100 and 4102 the handler sets action to 4100;
                                // any other code leaves action as the library passed it.
                                if (userActionEvent == 4100 || userActionEvent == 4102)
                                    action = 4100;
                            };
                            // Attached just before Extract and removed right after; if Extract
                            // throws, the removal is skipped, but the using still disposes the
                            // reader and Try returns false.
                            archiveReader.OnUserActionNeeded += ev;

                            archiveReader.Extract(mask, destination);

                            // Remove event handler
                            archiveReader.OnUserActionNeeded -= ev;

                            archiveReader.Close();
                        }
                    }),
                    true, false);
            }
            #endregion

            #region ExtractToStream
            [Description("Extracts a single file to a stream")]
            [DisplayName("Extract file to stream")]
            [HelpLink("extracttostream", true)]
            [ApiMethod]
            public Stream ExtractToStream(
                [ParameterDisplayName("Path to zip file")] string zipfilePath,
                [ParameterDisplayName("Filename")] string filename,
                [ParameterDisplayName("Password")] string password = "")
            {
                // Extracts into memory instead of a file by answering the reader's request for an
                // output stream with a MemoryStream. Try is not used, so a missing archive, wrong
                // password or other library error throws to the caller.
                return WhileImpersonated(() =>
                {
                    using (SBArcZip.TElZipReader archiveReader = new SBArcZip.TElZipReader
                    {
                        Password = password
                    })
                    {
                        archiveReader.Open(zipfilePath, false);
                        // Created inside the logon scope but returned to the caller, who owns it;
                        // it is not disposed here, since a disposed MemoryStream could not be
                        // read.
                        MemoryStream ms = new MemoryStream();

                        SBArcZip.TSBZipExtractionStreamNeededEvent ev = (Object sender,
                            SBArcZip.TElZipArchiveDirectoryEntry entry,
                            ref Stream stream) =>
                        {
                            // Every stream request receives this same ms, so all data the reader
                            // writes through this handler lands in the one buffer.
                            stream = ms;
                        };

                        archiveReader.OnExtractionStreamNeeded += ev;
                        archiveReader.Extract(filename, "");
                        archiveReader.OnExtractionStreamNeeded -= ev;

                        archiveReader.Close();
                        // Rewound after writing so the caller reads the extracted bytes from the
                        // start.
                        ms.Position = 0;
                        return ms;
                    }
                });
            }
            #endregion
        }
        #endregion

        #region ReplaceMode
        /// <summary>
        /// Replace modes chosen by callers of the three zip write methods and converted by ToEldos
        /// before being assigned to the writer; Always is the default in each of them.
        /// </summary>
        public enum ReplaceMode
        {
            Always,
            Never,
            Newer,
            ReportError
        };
        #endregion
    }
}
