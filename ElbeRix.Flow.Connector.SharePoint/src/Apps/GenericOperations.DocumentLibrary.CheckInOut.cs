/*
 * Exposes SharePoint document library file operations as connector API methods: check-out,
 * check-in, discarding a check-out, setting one field on a file, reading file metadata and moving
 * a file. Each method gets its own client context from GetClientContext and disposes it when the
 * method returns. A file is found either from a library title plus a relative name, or from a full
 * server-relative URL. Library-based methods make two round trips: the first loads the root folder
 * URL, and the second sends the queued file action. Failures are logged, then rethrown when
 * ThrowExceptions is set, or otherwise returned as a failed OperationResult, with some errors
 * mapped to specific codes.
 */
namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    using System;
    using Microsoft.SharePoint.Client;
    using ElbeRix.Flow.ApiConnector;
    using ElbeRix.Flow.Connector.SharePoint.Model;
    using System.ComponentModel;
        
    public partial class GenericOperations
    {
        public partial class DocumentLibrary : GenericOperations
        {
            /// <summary>
            /// Groups the three check-out state operations. Each one builds the file path under the
            /// named library's root folder, queues a single action on the file and sends it with a
            /// final ExecuteQuery.
            /// </summary>
            [DisplayName("Check In/Out file")]
            public class CheckInOut : GenericOperations
            {
                /// <summary>
                /// Keeps no state of its own. The credentials are handed to the base class, and
                /// every method below gets its connection through GetClientContext.
                /// </summary>
                public CheckInOut(SharePointCredentials credentials) : base(credentials)
                {
                }

                /// <summary>
                /// Checks out the named file. A file that is already checked out is reported as
                /// FileAlreadyCheckedOut instead of a generic failure.
                /// </summary>
                [DisplayName("Check out file")]
                [Description("Checks out a file to the SharePoint user the connector is running as.")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000003, "File already checked out.")]
                [HasSideEffects(true)]
                public OperationResult CheckOutFile(
                    [ParameterDisplayName("Document Library Name")]
                    [Description("Name of Document Library in SharePoint (not id)")]
                    string listName,
                    [ParameterDisplayName("Filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")]
                    string filename
                    )
                {
                    try
                    {
                        // The using declaration disposes the context when the method exits,
                        // whether it returns from inside the try or leaves through an exception.
                        using var ctx = GetClientContext();
                        // Windows-style separators are accepted, so "sub\file.txt" becomes
                        // "sub/file.txt" before it is appended to a URL.
                        filename = filename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        // Only RootFolder is requested. Its ServerRelativeUrl is needed to build
                        // the file path and cannot be read until this ExecuteQuery has run.
                        ctx.Load(doclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        // For a root folder "/sites/hr/Shared Documents" and filename
                        // "/sub/file.txt", TrimStart removes the leading slash, giving
                        // "/sites/hr/Shared Documents/sub/file.txt" with no doubled separator.
                        var file = ctx.Web.GetFileByServerRelativeUrl(doclib.RootFolder.ServerRelativeUrl + '/' + filename.TrimStart('/'));
                        // Loading the file and queuing CheckOut only add to the batch. Nothing
                        // reaches the server until the ExecuteQuery below, so a missing file or an
                        // existing check-out shows up there.
                        ctx.Load(file);
                        file.CheckOut();

                        ctx.ExecuteQuery();

                        return OperationResult.Success;
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2130575306)
                    {
                        // Unable to perform the operation because there is a check-out.
                        LogException(ex);
                        // LogException runs first so the error is recorded either way. The bare
                        // throw then rethrows with the original stack trace.
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.FileAlreadyCheckedOut);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // An authorization failure is mapped to the Unauthorized code, so callers
                        // can tell it apart from other errors.
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        // Everything else ends up here with no specific error code, including an
                        // unknown library title and server errors with other codes.
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }

                /// <summary>
                /// Checks in a file checked out earlier. The comment defaults to empty and the
                /// check-in type defaults to an overwrite check-in.
                /// </summary>
                [DisplayName("Check in file")]
                [Description("Checks in a file to SharePoint that the user has checked out")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000002, "User has not checked out the file.")]
                [HasSideEffects(true)]
                public OperationResult CheckInFile(
                    [ParameterDisplayName("Document Library Name")]
                    [Description("Name of Document Library in SharePoint (not id)")]
                    string listName,
                    [ParameterDisplayName("Filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")]
                    string filename,
                    [ParameterDisplayName("Comment")]
                    [Description("Comment, must not exceed 1023 characters")]
                    string comment = "",
                    [ParameterDisplayName("Checkin type")]
                    [Description("Specifies check in type")]
                    Model.CheckinType checkinType = Model.CheckinType.OverwriteCheckIn
                    )
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        // Normalised and joined to the root folder URL in the same way as in
                        // CheckOutFile.
                        filename = filename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(doclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        var file = ctx.Web.GetFileByServerRelativeUrl(doclib.RootFolder.ServerRelativeUrl + '/' + filename.TrimStart('/'));
                        ctx.Load(file);
                        // The connector's CheckinType is converted by ToCheckinType. The comment
                        // is passed through unchanged, so any length limit is left to the server.
                        file.CheckIn(comment, checkinType.ToCheckinType());

                        ctx.ExecuteQuery();

                        return OperationResult.Success;
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024738)
                    {
                        // Server error code -2147024738 is mapped to FileNotCheckedOutByUser.
                        // Server errors with any other code fall through to the generic handler
                        // below.
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.FileNotCheckedOutByUser);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }
                
                /// <summary>
                /// Undoes a check-out through UndoCheckOut. It maps server error -2147024738 to
                /// FileNotCheckedOutByUser, the same way CheckInFile does.
                /// </summary>
                [DisplayName("Discard check out")]
                [Description("Undo a check out of a file.")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000002, "User has not checked out the file.")]
                [HasSideEffects(true)]
                public OperationResult DiscardCheckout(
                    [ParameterDisplayName("Document Library Name")]
                    [Description("Name of Document Library in SharePoint (not id)")]
                    string listName,
                    [ParameterDisplayName("Filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")]
                    string filename
                    )
                {
                    try
                    {
                        using var ctx = GetClientContext();
                        filename = filename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(doclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        var file = ctx.Web.GetFileByServerRelativeUrl(doclib.RootFolder.ServerRelativeUrl + '/' + filename.TrimStart('/'));
                        ctx.Load(file);
                        // UndoCheckOut is only queued here. The ExecuteQuery below sends it
                        // together with the file load.
                        file.UndoCheckOut();

                        ctx.ExecuteQuery();

                        return OperationResult.Success;
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024738)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.FileNotCheckedOutByUser);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }
            }

            [DisplayName("File management")]
            public partial class FileManagement : GenericOperations
            {
                /// <summary>
                /// As in CheckInOut, the credentials are only passed on to the base class.
                /// </summary>
                public FileManagement(SharePointCredentials credentials) : base(credentials)
                {
                }

                /// <summary>
                /// Sets one list field on a file addressed by its full server-relative URL, not by
                /// library and name. Every failure is reported as a generic error.
                /// </summary>
                [DisplayName("Update file property")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(true)]
                public OperationResult UpdateFileProperty(
                    [ParameterDisplayName("Server relative url")]
                    [Description("An url relative to server, e.g. \"/subsite/doclib/folder/file.txt\". ")]
                    string fileUrl,
                    [ParameterDisplayName("Field name")]
                    [Description("Name of field or column")]
                    string field,
                    [ParameterDisplayName("New value")]
                    [Description("The new value to set on field")]
                    string newValue)
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        // Spaces in a field name are encoded in SharePoint's internal form, so
                        // "Project Code" becomes "Project_x0020_Code". Other characters are left
                        // as given.
                        field = field.Replace(" ", "_x0020_");

                        var file = ctx.Web.GetFileByServerRelativeUrl(fileUrl);
                        ctx.Load(file);
                        ctx.Load(file.ListItemAllFields);
                        // The first round trip fetches the file and its list item. The assignment
                        // and Update below are queued and sent by the second ExecuteQuery.
                        ctx.ExecuteQuery();
                        // The value is always written as a string, and conversion to the column's
                        // type is left to SharePoint.
                        file.ListItemAllFields[field] = newValue;
                        file.ListItemAllFields.Update();
                        ctx.ExecuteQuery();

                        return OperationResult.Success;
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }

                /// <summary>
                /// Reads metadata for a file in a library and wraps it in Model.File. Nothing on
                /// the server is changed.
                /// </summary>
                [DisplayName("Get file information")]
                [Description("Gets information about a file provided as a releative url, example: '/subsite1/Shared Documents/file.doc'")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(false)]
                public OperationResult<Model.File> GetFile(
                    [ParameterDisplayName("Document Library Name")]
                    [Description("Name of Document Library in SharePoint (not id)")]
                    string listName,
                    [ParameterDisplayName("Filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")]
                    string filename
                    )
                {
                    try
                    {
                        using var ctx = GetClientContext();
                        filename = filename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(doclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        var file = ctx.Web.GetFileByServerRelativeUrl(doclib.RootFolder.ServerRelativeUrl + '/' + filename.TrimStart('/'));
                        // Only the properties listed here are requested and loaded before
                        // Model.File is built from the file. Reading any other property would need
                        // another load.
                        ctx.Load(file, f => f.CheckedOutByUser,
                                        f => f.ContentTag,
                                        f => f.CustomizedPageStatus,
                                        f => f.ETag,
                                        f => f.Exists,
                                        f => f.Length,
                                        f => f.Level,
                                        f => f.LockedByUser,
                                        f => f.MajorVersion,
                                        f => f.MinorVersion,
                                        f => f.ModifiedBy,
                                        f => f.Name,
                                        f => f.ServerRelativeUrl,
                                        f => f.TimeCreated,
                                        f => f.TimeLastModified,
                                        f => f.Title,
                                        f => f.UIVersion,
                                        f => f.CheckOutType,
                                        f => f.CheckInComment,
                                        f => f.Author,
                                        f => f.UIVersionLabel);
                        ctx.ExecuteQuery();

                        var fileModel = new Model.File(file);
                        return new OperationResult<Model.File>(fileModel);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        // On failure the result carries null instead of a file model.
                        return OperationResult<Model.File>.FailedWithException(ex, null);
                    }
                }

                /// <summary>
                /// Moves a file between two libraries, or within one, by building both paths from
                /// the libraries' root folders.
                /// </summary>
                [DisplayName("Move file")]
                [Description("Moves a file from a Document Library to another (or the same) Document Library at the same SharePoint site.")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [HasSideEffects(true)]
                public OperationResult MoveFile(
                    [ParameterDisplayName("Source Document Library Name")]
                    [Description("Name of source Document Library in SharePoint to move file from")]
                    string listName,
                    [ParameterDisplayName("Source filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\" to move")]
                    string filename,
                    [ParameterDisplayName("Destination Document Library Name")]
                    [Description("Name of target Document Library in SharePoint to move file to")]
                    string destinationListName,
                    [ParameterDisplayName("Destination filename")]
                    [Description("Name of file in destination Document Library")]
                    string destinationFilename,
                    [ParameterDisplayName("Move operations")]
                    [Description("Specifies move options.")] 
                    Model.MoveOperations moveOperations = Model.MoveOperations.None
                    )
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        filename = filename.Replace('\\', '/');
                        // The destination name is normalised like the source name, so either slash
                        // style works on both sides.
                        destinationFilename = destinationFilename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(doclib, l => l.RootFolder);

                        // Both libraries are queued in the same batch, so one ExecuteQuery
                        // supplies both root folder URLs.
                        List destDoclib = ctx.Web.Lists.GetByTitle(destinationListName);
                        ctx.Load(destDoclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        var file = ctx.Web.GetFileByServerRelativeUrl(doclib.RootFolder.ServerRelativeUrl + '/' + filename.TrimStart('/'));
                        ctx.Load(file);
                        // The target path is built the same way as the source: destination root
                        // "/sites/a/Archive" with "old/x.txt" gives "/sites/a/Archive/old/x.txt".
                        // moveOperations is converted by ToMoveOperations.
                        file.MoveTo(destDoclib.RootFolder.ServerRelativeUrl + '/' + destinationFilename.TrimStart('/'), moveOperations.ToMoveOperations());
                        ctx.ExecuteQuery();

                        return OperationResult.Success;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // Only authorization failures get a specific code here. There is no
                        // server-error mapping for moves.
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithException(ex);
                    }
                }
            }
        }
    }
}
