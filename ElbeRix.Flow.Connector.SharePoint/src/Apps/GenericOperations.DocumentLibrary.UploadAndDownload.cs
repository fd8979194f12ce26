/*
 * Downloads SharePoint files, either returning the content as a stream or writing it to a local
 * path. A file is found by a full server-relative URL, or by a library title plus a relative name
 * that is joined to the library's root folder after one round trip. Content is fetched with
 * File.OpenBinaryDirect, and an existing local target is deleted before it is written. Failures
 * are logged, then rethrown when ThrowExceptions is set, or otherwise returned as a failed result.
 */
namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    using System;
    using System.IO;
    using System.Linq.Expressions;
    using Microsoft.SharePoint.Client;
    using ElbeRix.Flow.ApiConnector;
    using System.ComponentModel;
    
    public partial class GenericOperations
    {
        public partial class DocumentLibrary : GenericOperations
        {
            [DisplayName("Upload/download")]
            public partial class UploadAndDownload : GenericOperations
            {
                /// <summary>
                /// Returns the remote content as a stream for the caller to read. Unlike the
                /// file-writing methods, it does not dispose the stream.
                /// </summary>
                [DisplayName("Download file by url to stream")]
                [Description("Downloads a single file by server relative url to a simple variable (stream).")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(true)]
                public OperationResult<Stream> DownloadFileByUrlToStream(
                    [ParameterDisplayName("Server relative url")]
                    [Description("An url relative to server, e.g. \"/subsite/doclib/folder/file.txt\". ")]
                    string serverRelativeUrl)
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        // OpenBinaryDirect downloads by URL in a request of its own, so no
                        // ExecuteQuery is needed here.
                        var fi = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, serverRelativeUrl);
                        return OperationResult<Stream>.SuccessfulWithResults(fi.Stream);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);
                        if (ThrowExceptions) throw;
                        // A failed result still carries an empty MemoryStream instead of null.
                        return OperationResult<Stream>.FailedWithException(ex, new MemoryStream());
                    }
                }

                /// <summary>
                /// Finds the file within a library, the same way the check-in and check-out methods
                /// do, and writes it to a local path, replacing any existing file.
                /// </summary>
                [DisplayName("Download file to file system")]
                [Description("Downloads a single file from Document Library by path to file system.")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(true)]
                public OperationResult DownloadFileToFile(
                    [ParameterDisplayName("Document Library Name")]
                    [Description("Name of Document Library in SharePoint (not id)")]
                    string listName,
                    [ParameterDisplayName("Remote filename")]
                    [Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")]
                    string remoteFilename,
                    [ParameterDisplayName("Local filename")]
                    [Description("Full path where to download file. Note that the user the application pool running Flow Server must have write access to the file. If the file already exists, it is overwritten.")]
                    string filename
                    )
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        // Backslashes become slashes, so "a\b.txt" and "a/b.txt" resolve to the
                        // same remote file.
                        remoteFilename = remoteFilename.Replace('\\', '/');

                        List doclib = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(doclib, l => l.RootFolder);
                        ctx.ExecuteQuery();

                        // For root "/sites/hr/Docs" and remote name "/a/b.txt" the URL is
                        // "/sites/hr/Docs/a/b.txt". The root folder URL is only readable after the
                        // ExecuteQuery above.
                        var fi = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, doclib.RootFolder.ServerRelativeUrl + '/' + remoteFilename.TrimStart('/'));
                        using Stream remoteStream = fi.Stream;

                        // File.OpenWrite does not truncate an existing file, so a shorter download
                        // would leave old bytes at the end. Deleting the file first prevents that.
                        if (System.IO.File.Exists(filename))
                        {
                            System.IO.File.Delete(filename);
                        }
                        using (FileStream fs = System.IO.File.OpenWrite(filename))
                        {
                            // remoteStream and fi.Stream are the same stream. The using
                            // declaration above disposes it when the method exits.
                            fi.Stream.CopyTo(fs);
                        }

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
                /// Works like DownloadFileToFile but takes a full server-relative URL, so there is
                /// no library lookup and no extra round trip.
                /// </summary>
                [DisplayName("Download file by url to file system")]
                [Description("Downloads a single file by server relative url to file system.")]
                [ApiMethod]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects(true)]
                public OperationResult DownloadFileByUrlToFile(
                    [ParameterDisplayName("Server relative url")]
                    [Description("An url relative to server, e.g. \"/subsite/doclib/folder/file.txt\". ")]
                    string serverRelativeUrl,
                    [ParameterDisplayName("Local filename")]
                    [Description("Full path where to download file. Note that the user the application pool running Flow Server must have write access to the file. If the file already exists, it is overwritten.")]
                    string filename
                    )
                {
                    try
                    {
                        using ClientContext ctx = GetClientContext();
                        var fi = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, serverRelativeUrl);
                        using Stream remoteStream = fi.Stream;

                        // The file is deleted first for the same reason as above: OpenWrite would
                        // keep the trailing bytes of an existing file.
                        if (System.IO.File.Exists(filename))
                        {
                            System.IO.File.Delete(filename);
                        }
                        using (FileStream fs = System.IO.File.OpenWrite(filename))
                        {
                            fi.Stream.CopyTo(fs);
                        }

                        return OperationResult.Success;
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
