/*
 * Exposes SharePoint document library operations as API methods: deleting, listing and copying
 * files, and listing the files and subfolders of a library root or of a given folder. Each method
 * opens its own client context from GetClientContext, queues loads or actions, and sends them with
 * ExecuteQuery, so no loaded property can be read before that call. Library-relative paths get
 * backslashes turned into forward slashes and leading slashes trimmed. They are then appended to
 * the library's root folder server-relative URL, which costs an extra request first. Errors are
 * logged, then rethrown when ThrowExceptions is set or returned as failed results; list methods
 * add an empty array to the failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using ElbeRix.Flow.ApiConnector;
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.Connector.SharePoint.Model;
using File = ElbeRix.Flow.Connector.SharePoint.Model.File;
using Folder = Microsoft.SharePoint.Client.Folder;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    public partial class GenericOperations
    {
        public partial class DocumentLibrary : GenericOperations
        {
            public partial class FileManagement : GenericOperations
            {
                /// <summary>
                /// Deletes one file addressed by library title plus a library-relative path. It
                /// takes two requests: one to learn the root folder URL, and one that loads and
                /// deletes the file. A missing file is matched by its server error code and returns
                /// success without logging; any other server error goes to the general handler.
                /// </summary>
                [DisplayName("Delete file")]
                [Description("Deletes a file in the Document Library. If the file does not exist, the operation is considered succesful.")]
                [HasSideEffects(true)]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [ApiMethod]
                public OperationResult DeleteFile([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Filename"), Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\" to move")] string filename)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            // Lets callers pass Windows-style paths, so "sub\\a.txt" becomes
                            // "sub/a.txt". A null filename throws here, inside the try, and ends
                            // in the general catch as a failed result.
                            filename = filename.Replace('\\', '/');

                            var list = ctx.Web.Lists.GetByTitle(listName);
                            // Only RootFolder is requested. Its ServerRelativeUrl is read below
                            // and is only available after ExecuteQuery.
                            ctx.Load(list, l => l.RootFolder);
                            ctx.ExecuteQuery();
                            // The path is built so that exactly one slash joins root and relative
                            // part. For example, root "/sites/hr/Docs" and filename "/sub/a.txt"
                            // trim to "sub/a.txt" and give "/sites/hr/Docs/sub/a.txt".
                            // GetFileByServerRelativeUrl only builds a proxy, so a wrong path
                            // shows up as an exception at the next ExecuteQuery.
                            var file = ctx.Web.GetFileByServerRelativeUrl(list.RootFolder.ServerRelativeUrl + "/" + filename.TrimStart('/'));

                            // The load and the delete are queued together and sent in a single
                            // request below.
                            ctx.Load(file);
                            file.DeleteObject();
                            // If this request fails, nothing has been deleted, because the delete
                            // is only sent here.
                            ctx.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (ServerException x) when (x.ServerErrorCode == -2147024894)
                    {
                        // A missing file counts as success, as the description says.
                        return OperationResult.Success;
                    }
                    catch (UnauthorizedAccessException x)
                    {
                        // Logging happens before the rethrow decision, so the exception is
                        // recorded in both modes. A bare throw keeps the original stack trace for
                        // callers that set ThrowExceptions.
                        LogException(x);
                        if(ThrowExceptions) throw;
                        // Access failures are singled out so the result carries
                        // ErrorCode.Unauthorized, which matches the 1000001 failure the attributes
                        // advertise.
                        return OperationResult.FailedWithExceptionAndErrorCode(x, ErrorCode.Unauthorized);
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        // Any other failure, including server errors other than the missing-file
                        // code, gives a plain failed result.
                        return OperationResult.FailedWithException(x);
                    }
                }

                /// <summary>
                /// Returns only the files directly in the library's root folder; files inside
                /// subfolders are not included. The library is addressed by title, so renaming a
                /// library changes the name callers must pass.
                /// </summary>
                [DisplayName("List files")]
                [Description("Lists all files at the root of a Document Library")]
                [HasSideEffects(true)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<File[]> ListFiles([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Populate user members"), Description("Specifies whether to populate members that relates to SharePoint users, e.g. Author. ")] bool populateUserProperties = false)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            var folder = list.RootFolder;
                            // The list and root folder are loaded in full here, along with the
                            // Files collection, all in the single request below.
                            ctx.Load(list);
                            ctx.Load(folder);
                            // Files must be loaded before the collection is enumerated below.
                            // All three loads go in one request.
                            ctx.Load(folder, f => f.Files);
                            ctx.ExecuteQuery();

                            // User-related members are left out of the first request. Fetching
                            // them needs one more request for the whole set of files, not one per
                            // file.
                            if(populateUserProperties)
                            {
                                foreach(Microsoft.SharePoint.Client.File file in folder.Files)
                                {
                                    ctx.Load(file, f => f.Author, f => f.CheckedOutByUser, f => f.LockedByUser, f => f.ModifiedBy);
                                }

                                // Every per-file load queued in the loop is sent in this one
                                // request. The File constructor below then sees files whose user
                                // members have been fetched.
                                ctx.ExecuteQuery();
                            }

                            // ToList copies the loaded collection, and each client-side file is
                            // wrapped in the model File type. An empty root folder gives a
                            // successful empty array.
                            return OperationResult<File[]>.SuccessfulWithResults(folder.Files.ToList().Select(folderFile =>
                            {
                                return new File(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        // Failed results still carry a non-null empty array, so callers can
                        // enumerate the result without a null check.
                        return OperationResult<File[]>.FailedWithException(x, new File[0]);
                    }
                }

                /// <summary>
                /// Copies within one site, between two libraries given by title or within one
                /// library. Source and destination paths are each relative to their own library
                /// root.
                /// </summary>
                [DisplayName("Copy file")]
                [Description("Copies a file from a Document Library to another (or the same) Document Library at the same SharePoint site.")]
                [HasSideEffects(true)]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [ApiMethod]
                public OperationResult CopyFile([ParameterDisplayName("Source Document Library Name"), Description("Name of source Document Library in SharePoint to copy file from")] string listName, [ParameterDisplayName("Source filename"), Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\" to move")] string filename, [ParameterDisplayName("Destination Document Library Name"), Description("Name of target Document Library in SharePoint to copy file to")] string destinationListName, [ParameterDisplayName("Destination filename"), Description("Name of file in destination Document Library")] string destinationFilename, [ParameterDisplayName("Overwrite"), Description("Specifies whether to overwrite destination file if it already exists")] bool overwrite = true)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            // Both paths are normalized the same way as in DeleteFile, so either
                            // may use backslashes or start with a slash.
                            filename = filename.Replace('\\', '/');
                            destinationFilename = destinationFilename.Replace('\\', '/');

                            var list = ctx.Web.Lists.GetByTitle(listName);
                            // Both root folders are queued before one ExecuteQuery, so finding
                            // both library URLs costs a single request.
                            ctx.Load(list, l => l.RootFolder);
                            var destinationList = ctx.Web.Lists.GetByTitle(destinationListName);
                            ctx.Load(destinationList, l => l.RootFolder);
                            ctx.ExecuteQuery();
                            var file = ctx.Web.GetFileByServerRelativeUrl(list.RootFolder.ServerRelativeUrl + "/" + filename.TrimStart('/'));

                            ctx.Load(file);
                            // The destination URL is rooted at the destination library. The
                            // overwrite flag is handed to the server-side copy, and a refused copy
                            // surfaces as an exception from the next ExecuteQuery. A missing
                            // source file has no special case here, unlike DeleteFile, and ends as
                            // a failed result.
                            file.CopyTo(destinationList.RootFolder.ServerRelativeUrl + "/" + destinationFilename.TrimStart('/'), overwrite);
                            ctx.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (UnauthorizedAccessException x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(x, ErrorCode.Unauthorized);
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult.FailedWithException(x);
                    }
                }
            }

            [DisplayName("Folder management")]
            public partial class FolderManagement : GenericOperations
            {
                /// <summary>
                /// Credentials are passed to the base class, which is where GetClientContext builds
                /// its connections.
                /// </summary>
                public FolderManagement(SharePointCredentials credentials) : base(credentials) {}

                /// <summary>
                /// Lists the files directly inside a folder given by a path relative to the library
                /// root. Files in deeper subfolders are not returned.
                /// </summary>
                [DisplayName("List files in folder")]
                [Description("Lists all files in a specified folder.")]
                [HasSideEffects(false)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<File[]> GetFolderFiles([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Folder"), Description("Remote folder in Document Library, can include sub folders if applicable. E.g. \"subfolder1/subfolder2\"")] string folder, [ParameterDisplayName("Populate user properties"), Description("Specifies whether to populate members that relates to SharePoint users, e.g. Author")] bool populateUserProperties = false)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            folder = folder.Replace('\\', '/');

                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list, l => l.RootFolder);
                            ctx.ExecuteQuery();
                            // For example, root "/sites/hr/Docs" and folder "a\\b" become
                            // "/sites/hr/Docs/a/b". Only the Files collection is loaded on the
                            // folder, and a folder that does not exist makes the next ExecuteQuery
                            // throw.
                            var f = ctx.Web.GetFolderByServerRelativeUrl(list.RootFolder.ServerRelativeUrl + "/" + folder.TrimStart('/'));
                            ctx.Load(f, fo => fo.Files);
                            ctx.ExecuteQuery();

                            // Same optional second request as in ListFiles: one batched load of
                            // user members for every file in the folder.
                            if(populateUserProperties)
                            {
                                foreach(Microsoft.SharePoint.Client.File file in f.Files)
                                {
                                    ctx.Load(file, i => i.Author, i => i.CheckedOutByUser, i => i.LockedByUser, i => i.ModifiedBy);
                                }

                                ctx.ExecuteQuery();
                            }

                            return OperationResult<File[]>.SuccessfulWithResults(f.Files.ToList().Select(folderFile =>
                            {
                                return new File(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult<File[]>.FailedWithException(x, new File[0]);
                    }
                }

                /// <summary>
                /// Skips the library lookup because the caller already has a server-relative folder
                /// URL. That saves one request compared with GetFolderFiles.
                /// </summary>
                [DisplayName("List files in folder by relative url")]
                [Description("Lists all files in a folder specified by relative url.\r\nUseful for instance if you got a Record containg folder information including its relative url and want to list those files.")]
                [HasSideEffects(false)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<File[]> GetFolderFilesByUrl([ParameterDisplayName("Server relative url"), Description("An url relative to server, e.g. \"/subsite/doclib/folder\". ")] string serverRelativeUrl, [ParameterDisplayName("Populate user properties"), Description("Specifies whether to populate members that relates to SharePoint users, e.g. Author")] bool populateUserProperties = false)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            // The URL is used exactly as given, with no backslash replacement or
                            // slash trimming. It must already be a valid server-relative path such
                            // as "/subsite/doclib/folder".
                            var folder = ctx.Web.GetFolderByServerRelativeUrl(serverRelativeUrl);
                            ctx.Load(folder, fo => fo.Files);
                            ctx.ExecuteQuery();

                            if(populateUserProperties)
                            {
                                foreach(Microsoft.SharePoint.Client.File file in folder.Files)
                                {
                                    ctx.Load(file, i => i.Author, i => i.CheckedOutByUser, i => i.LockedByUser, i => i.ModifiedBy);
                                }

                                ctx.ExecuteQuery();
                            }

                            return OperationResult<File[]>.SuccessfulWithResults(folder.Files.ToList().Select(folderFile =>
                            {
                                return new File(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult<File[]>.FailedWithException(x, new File[0]);
                    }
                }

                /// <summary>
                /// Lists only the first level of folders under the library root; deeper folders
                /// need GetFoldersInFolder or GetFoldersInFolderByUrl.
                /// </summary>
                [DisplayName("List folders in root of Document Library")]
                [Description("Lists all folders in the root of the Document Library.")]
                [HasSideEffects(false)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<Model.Folder[]> GetFolders([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list, l => l.RootFolder);
                            // list.RootFolder can be used as a proxy before any request, so
                            // loading its Folders is queued with the list load. One ExecuteQuery
                            // then fetches both, unlike methods that need the root URL as a
                            // string.
                            ctx.Load(list.RootFolder, l => l.Folders);
                            ctx.ExecuteQuery();

                            return OperationResult<Model.Folder[]>.SuccessfulWithResults(list.RootFolder.Folders.ToList().Select(folderFile =>
                            {
                                return new Model.Folder(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult<Model.Folder[]>.FailedWithException(x, new Model.Folder[0]);
                    }
                }

                /// <summary>
                /// Lists the immediate subfolders of a folder given by a library-relative path. It
                /// takes two requests: one for the root URL and one for the folder's Folders
                /// collection.
                /// </summary>
                [DisplayName("List subfolders of folder")]
                [Description("Lists all subfolders of specified folder.")]
                [HasSideEffects(false)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<Model.Folder[]> GetFoldersInFolder([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Folder"), Description("Name of folder to list sub folders of. E.g. \"subfolder1/subfolder2\"")] string folderName)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            folderName = folderName.Replace('\\', '/');

                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list, l => l.RootFolder);
                            ctx.ExecuteQuery();
                            // The path is joined as in GetFolderFiles. An empty folderName leaves
                            // only the root URL plus a trailing slash.
                            var folder = ctx.Web.GetFolderByServerRelativeUrl(list.RootFolder.ServerRelativeUrl + "/" + folderName.TrimStart('/'));
                            ctx.Load(folder, f => f.Folders);
                            ctx.ExecuteQuery();

                            return OperationResult<Model.Folder[]>.SuccessfulWithResults(folder.Folders.ToList().Select(folderFile =>
                            {
                                return new Model.Folder(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        return OperationResult<Model.Folder[]>.FailedWithException(x, new Model.Folder[0]);
                    }
                }

                /// <summary>
                /// Counterpart of GetFolderFilesByUrl for subfolders: it needs one request and does
                /// no path normalization.
                /// </summary>
                [DisplayName("Get subfolders by relative url")]
                [Description("Lists all subfolders of specified folder provided by relative url.\r\nUseful for instance if you got a Record containg folder information including its relative url and want to list the sub folders of that folder.")]
                [HasSideEffects(false)]
                [CanFailWith(1000, "Unspecified error.")]
                [ApiMethod]
                public OperationResult<Model.Folder[]> GetFoldersInFolderByUrl([ParameterDisplayName("Server relative url"), Description("An url relative to server, e.g. \"/subsite/doclib/folder\"")] string url)
                {
                    try
                    {
                        using (var ctx = GetClientContext())
                        {
                            // The url parameter is passed straight through, so it must already use
                            // forward slashes and be server-relative.
                            var folder = ctx.Web.GetFolderByServerRelativeUrl(url);
                            ctx.Load(folder, i => i.Folders);
                            ctx.ExecuteQuery();

                            return OperationResult<Model.Folder[]>.SuccessfulWithResults(folder.Folders.ToList().Select(folderFile =>
                            {
                                return new Model.Folder(folderFile);
                            }).ToArray());
                        }
                    }
                    catch (Exception x)
                    {
                        LogException(x);
                        if(ThrowExceptions) throw;
                        // As with the other list methods, the failed result carries an empty
                        // Folder array, not null.
                        return OperationResult<Model.Folder[]>.FailedWithException(x, new Model.Folder[0]);
                    }
                }
            }
        }
    }
}
