/*
 * Issues the SharePoint client object model calls behind the connector's operations: it opens a
 * client context from the stored credentials, then reads, updates or deletes list items, fields
 * and item attachments. Each method opens its own context, queues loads and changes, and sends
 * them with ExecuteQuery. Most methods share one error pattern: log, rethrow when ThrowExceptions
 * is true, or else return a failed OperationResult tagged Unauthorized, ItemDoesNotExist or
 * FileNotFound where recognised. The path and byte-array attachment uploads both funnel into the
 * stream version.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using ElbeRix.Flow.Connector.SharePoint.Model;
using ListItem = Microsoft.SharePoint.Client.ListItem;
using Attachment = ElbeRix.Flow.Connector.SharePoint.Model.Attachment;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    [DisplayName("Generic operations")]
    [TreeIcon("icon-root")]
    public partial class GenericOperations
    {
        private static object padlock = new object();

        public const string DocumentLibraryNameParameterDecription = "Name of Document Library in SharePoint (not id)";

        /// <summary>
        /// Set once by the constructor and read by GetClientContext on every call.
        /// </summary>
        protected readonly SharePointCredentials Credentials;

        /// <summary>
        /// When false, failures are returned as failed results. When true, every handler rethrows
        /// the caught exception after logging, so the caller sees it directly.
        /// </summary>
        public bool ThrowExceptions { get; set; }

        public GenericOperations(SharePointCredentials credentials)
        {
            Credentials = credentials;
        }

        /// <summary>
        /// Each catch block calls this before deciding whether to rethrow.
        /// </summary>
        private void LogException(Exception ex)
        {
        }

        private ClientContext GetClientContext()
        {
            try
            {
                // A fresh context is built per call, with the stored user, password and domain
                // passed as a NetworkCredential.
                var ctx = new ClientContext(Credentials.Url);
                ctx.Credentials = new NetworkCredential(Credentials.User, Credentials.Password, Credentials.Domain);
                return ctx;
            }
            catch
            {
                // Any exception raised while building the context, for example from a null
                // Credentials object, is replaced by a plain Exception with a fixed message, and
                // the original cause is not attached.
                throw new Exception("Invalid credentials");
            }
        }

        /// <summary>
        /// Starts from the outer message when there is no inner exception. Otherwise it uses the
        /// inner exception's full ToString text, which includes its type and stack trace. It then
        /// appends SharePoint detail for two exception types.
        /// </summary>
        private static string GetExceptionMessage(Exception ex)
        {
            string ret = "";
            if (ex.InnerException == null)
                ret = ex.Message;
            else
                ret = ex.InnerException.ToString();

            // Any failure while adding the suffix is swallowed, so the base text is still
            // returned.
            try
            {
                if (ex.GetBaseException() != null)
                {
                    // Matching is on the exact runtime type name, so a subclass of either type
                    // gets no suffix. For a ServerException with ServerErrorValue V, the result is
                    // the base text followed by " Sharepoint exception: V".
                    switch (ex.GetType().Name)
                    {
                        case nameof(ServerException):
                            ret += $" Sharepoint exception: {(ex as ServerException).ServerErrorValue}";
                            break;
                        case nameof(PropertyOrFieldNotInitializedException):
                            ret += $" Sharepoint exception: {(ex as PropertyOrFieldNotInitializedException).Message}";
                            break;
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Returns the file name and server-relative URL of each attachment of one item. An item
        /// without attachments yields success with an empty array.
        /// </summary>
        internal OperationResult<Attachment[]> GetAttchedFilesInternal(string listName, int itemId)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(itemId);
                    ctx.Load(oListItem);
                    // AttachmentFiles is requested explicitly so that the loop below can read it
                    // after the single ExecuteQuery.
                    ctx.Load(oListItem, s => s.AttachmentFiles);
                    // One round trip loads the list, the item and its attachments, so a missing
                    // list or item fails at this call.
                    ctx.ExecuteQuery();

                    List<Attachment> lstFiles = new List<Attachment>();

                    foreach (Microsoft.SharePoint.Client.Attachment oAttachment in oListItem.AttachmentFiles)
                    {
                        lstFiles.Add(new Attachment()
                        {
                            Filename = oAttachment.FileName,
                            ServerRelativeUrl = oAttachment.ServerRelativeUrl
                        });
                    }

                    return OperationResult<Attachment[]>.SuccessfulWithResults(lstFiles.ToArray());
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult<Attachment[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                // Only a ServerException with code -2147024809 reaches this clause, and it is
                // reported as ItemDoesNotExist. Other server errors fall through to the general
                // handler.
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult<Attachment[]>.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult<Attachment[]>.FailedWithException(ex, new Attachment[0]);
            }
        }

        internal OperationResult AddAttchedFileFromPathInternal(string listName, int itemId, string filename, string localFilename)
        {
            try
            {
                OperationResult result;
                // The file stream is disposed only after the stream overload returns, that is,
                // after its ExecuteQuery has sent the content.
                using (var stream = System.IO.File.OpenRead(localFilename))
                {
                    // The result of the stream overload, including a failed result, is returned
                    // to the caller.
                    result = AddAttchedFileFromStreamInternal(listName, itemId, filename, stream);
                }
                return result;
            }
            catch (Exception ex)
            {
                // The stream overload handles its own errors, so this mainly sees file-open
                // failures such as a missing path. With ThrowExceptions set, an exception rethrown
                // by the stream overload is logged here a second time as it passes through.
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        internal OperationResult AddAttchedFileFromBytesInternal(string listName, int itemId, string filename, byte[] byteArray)
        {
            try
            {
                // The MemoryStream wraps the given array. A null array makes the constructor throw
                // ArgumentNullException, which the handler below turns into a failed result.
                Stream stream = new MemoryStream(byteArray);
                // Same as the path overload: the stream overload's result is returned to the
                // caller.
                return AddAttchedFileFromStreamInternal(listName, itemId, filename, stream);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        /// <summary>
        /// The stream is read when the second ExecuteQuery runs, so the caller must keep it open
        /// until this method returns. Reading starts from its current position.
        /// </summary>
        internal OperationResult AddAttchedFileFromStreamInternal(string listName, int taskId, string filename, Stream stream)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(taskId);
                    ctx.Load(oListItem);
                    ctx.Load(oListItem, s => s.AttachmentFiles);
                    // The first round trip loads the list, the item and its attachments before any
                    // upload is queued, so a missing list or item fails here without sending the
                    // content.
                    ctx.ExecuteQuery();

                    var attachmentCreationInfo = new AttachmentCreationInformation();
                    attachmentCreationInfo.ContentStream = stream;
                    attachmentCreationInfo.FileName = filename;

                    // Add only queues the upload. The following ExecuteQuery sends the content and
                    // loads the created attachment.
                    var attachment = oListItem.AttachmentFiles.Add(new AttachmentCreationInformation()
                    {
                        ContentStream = stream,
                        FileName = filename
                    });

                    ctx.Load(attachment);
                    ctx.ExecuteQuery();

                    return OperationResult.Success;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        /// <summary>
        /// The load, the lookup by file name and the delete are queued together and sent in a
        /// single ExecuteQuery. A missing item or file is therefore detected only by the server and
        /// mapped by the filtered handlers below.
        /// </summary>
        internal OperationResult DeleteAttchedFilesInternal(string listName, int itemId, string filename)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(itemId);
                    ctx.Load(oListItem, sp => sp.AttachmentFiles);
                    oListItem.AttachmentFiles.GetByFileName(filename).DeleteObject();
                    ctx.ExecuteQuery();
                    return OperationResult.Success;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2146233086)
            {
                // Server code -2146233086 is reported as FileNotFound. The factory's error message
                // is then overwritten with one naming the file and the item id.
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                var err = OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.FileNotFound);
                err.ErrorMessage = $"{filename} not found among attachments of task with id {itemId}";
                return err;
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        /// <summary>
        /// The filename argument appears only in the FileNotFound error text. The first
        /// ExecuteQuery loads the attachment collection so that Count is known, and the second
        /// sends all queued deletions at once.
        /// </summary>
        internal OperationResult DeleteAllAttchedFilesInternal(string listName, int itemId, string filename)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(itemId);
                    ctx.Load(oListItem, sp => sp.AttachmentFiles);
                    ctx.ExecuteQuery();
                    // The index i is never advanced, so each pass deletes the entry at position 0.
                    // The loop exits only when Count is no longer greater than 0, and an item
                    // without attachments skips it entirely.
                    for (int i = 0; i < oListItem.AttachmentFiles.Count; )
                        oListItem.AttachmentFiles[i].DeleteObject();
                    ctx.ExecuteQuery();
                    return OperationResult.Success;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2146233086)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                var err = OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.FileNotFound);
                err.ErrorMessage = $"{filename} not found among attachments of task with id {itemId}";
                return err;
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        internal OperationResult UpdateItemPropertyInternal(string listName, int taskId, string fieldName, string fieldValue)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(taskId);
                    // The value arrives as text and ParseAndSetFieldValue assigns it to the named
                    // field. Update and the following ExecuteQuery then commit the change in one
                    // round trip.
                    oListItem.ParseAndSetFieldValue(fieldName, fieldValue);
                    oListItem.Update();
                    ctx.ExecuteQuery();
                    return OperationResult.Success;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        internal OperationResult<Model.Field[]> ListFieldsInternal(string listName)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    // Only the list's Fields collection is requested. Each field is wrapped in the
                    // model type, and a list with no fields gives success with an empty array.
                    ctx.Load(oList, f => f.Fields);
                    ctx.ExecuteQuery();
                    List<Model.Field> ret = new List<Model.Field>();
                    foreach (Microsoft.SharePoint.Client.Field f in oList.Fields)
                    {
                        ret.Add(new Model.Field(f));
                    }
                    return OperationResult<Model.Field[]>.SuccessfulWithResults(ret.ToArray());
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult<Model.Field[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult<Model.Field[]>.FailedWithException(ex, new Model.Field[0]);
            }
        }

        internal OperationResult DeleteItemInternal(string listName, int itemId)
        {
            try
            {
                using (ClientContext ctx = GetClientContext())
                {
                    List oList = ctx.Web.Lists.GetByTitle(listName);
                    ctx.Load(oList);
                    ListItem oListItem = oList.GetItemById(itemId);
                    ctx.Load(oListItem);
                    // The item load and the delete are sent together by one ExecuteQuery, and a
                    // missing item is reported through the -2147024809 handler.
                    oListItem.DeleteObject();
                    ctx.ExecuteQuery();
                    return OperationResult.Success;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
            }
            catch (ServerException sex) when (sex.ServerErrorCode == -2147024809)
            {
                LogException(sex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithExceptionAndErrorCode(sex, ErrorCode.ItemDoesNotExist);
            }
            catch (Exception ex)
            {
                LogException(ex);
                if (ThrowExceptions)
                    throw;
                return OperationResult.FailedWithException(ex);
            }
        }

        /// <summary>
        /// No exceptions are handled here; they propagate to the calling operation, which applies
        /// the common error pattern. The query string becomes the CamlQuery view XML unchanged.
        /// </summary>
        internal ListItemCollection GetItemsInternal(string listName, string query)
        {
            using (ClientContext ctx = GetClientContext())
            {
                List oList = ctx.Web.Lists.GetByTitle(listName);
                ctx.Load(oList);
                CamlQuery camlQuery = new CamlQuery
                {
                    ViewXml = query
                };

                ListItemCollection collListItem = oList.GetItems(camlQuery);
                ctx.Load(collListItem);
                // This call fills the collection's items, so callers enumerate them after the
                // context is disposed without further server requests.
                ctx.ExecuteQuery();

                return collListItem;
            }
        }
    }
}
