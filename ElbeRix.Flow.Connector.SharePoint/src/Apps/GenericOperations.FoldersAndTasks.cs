/*
 * Exposes SharePoint folder and task operations as API methods through the client object model. A
 * method that talks to the server opens a context from GetClientContext inside a using block,
 * queues loads and changes on it, and sends them with ExecuteQuery, so nothing reaches SharePoint
 * until that call. The two task-creation methods share CreateTaskInternal and differ only in the
 * parent task id, while the attachment methods pass their arguments on to helpers with an Internal
 * suffix. Methods that query the server catch exceptions, pass them to LogException, rethrow when
 * ThrowExceptions is set and otherwise return a failed result, mapping UnauthorizedAccessException
 * and one server error code to specific error codes.
 */
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.SharePoint.Model;
using Attachment = ElbeRix.Flow.Connector.SharePoint.Model.Attachment;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    public partial class GenericOperations
    {

        public partial class DocumentLibrary : GenericOperations
        {

            public partial class FolderManagement : GenericOperations
            {
                /// <summary>
                /// Adds a folder directly under the library's root folder using two round trips:
                /// the first fetches the root folder so its Folders collection can be used, the
                /// second performs the add.
                /// </summary>
                [ApiMethod]
                [HasSideEffects]
                [CanFailWith(1000, "Unspecified error.")]
                [DisplayName("Create folder in root of Document Library")]
                [Description("Creates a new folder in the root of the Document Library. If the folder already exists, the operations is considered succesful")]
                public OperationResult CreateSubFolders([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Name of sub folder"), Description("Name of folder to create in root of Document Library")] string name)
                {
                    try
                    {
                        using (ClientContext ctx = GetClientContext())
                        {
                            // The list is looked up by its title, so a renamed library or a wrong
                            // title makes the first ExecuteQuery throw and the method returns
                            // through the catch block.
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list, l => l.RootFolder);
                            ctx.ExecuteQuery();

                            // Folders.Add only queues the creation; the folder exists on the
                            // server once the following ExecuteQuery succeeds.
                            var createdFolder = list.RootFolder.Folders.Add(name);
                            ctx.Load(createdFolder);
                            ctx.ExecuteQuery();
                            return OperationResult.Success;
                        }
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
                /// Overload with a parent path: the new folder is created under an existing folder
                /// addressed relative to the library root, so the parent must already exist for the
                /// batch to succeed.
                /// </summary>
                [ApiMethod]
                [HasSideEffects]
                [CanFailWith(1000, "Unspecified error.")]
                [DisplayName("Create subfolder")]
                [Description("Creates a new folder beneth specfied folder. If the folder already exists, the operations is considered succesful")]
                public OperationResult CreateSubFolders([ParameterDisplayName("Document Library Name"), Description("Name of Document Library in SharePoint (not id)")] string listName, [ParameterDisplayName("Parent folder"), Description("Name of folder to create sub folders in. E.g. \"folder1\" or \"folder1/subfolder2\"")] string folderName, [ParameterDisplayName("Name of sub folder"), Description("Name of folder to create")] string name)
                {
                    try
                    {
                        using (ClientContext ctx = GetClientContext())
                        {
                            // Backslashes are turned into slashes so Windows-style paths such as
                            // "folder1\subfolder2" become the "folder1/subfolder2" form that
                            // server-relative URLs need.
                            folderName = folderName.Replace('\\', '/');
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list, l => l.RootFolder);
                            ctx.ExecuteQuery();

                            // Builds the parent URL from the root folder's server-relative URL
                            // loaded above; for a root of "/sites/a/Docs" and a folderName of
                            // "/folder1/sub", TrimStart drops the leading slash and the URL is
                            // "/sites/a/Docs/folder1/sub", with no doubled slash.
                            var createdFolder = ctx.Web.GetFolderByServerRelativeUrl(list.RootFolder.ServerRelativeUrl + "/" + folderName.TrimStart('/'));
                            // The load of the parent and the Add below go in the same batch, so a
                            // missing parent folder makes that single ExecuteQuery throw instead
                            // of creating anything.
                            ctx.Load(createdFolder);

                            createdFolder.Folders.Add(name);
                            ctx.ExecuteQuery();
                            return OperationResult.Success;
                        }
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
                /// Deletes the folder found at a server-relative URL. Unlike the folder-creation
                /// methods, an UnauthorizedAccessException is reported with ErrorCode.Unauthorized
                /// rather than as a generic failure.
                /// </summary>
                [ApiMethod]
                [HasSideEffects]
                [CanFailWith(1000, "Unspecified error.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [DisplayName("Delete folder")]
                [Description("Deletes a folder by its relative url.")]
                public OperationResult DeleteFolder([ParameterDisplayName("Server relative url of folder"), Description("An url relative to server, e.g. \"/subsite/doclib/folder\"")] string url)
                {
                    try
                    {
                        using (ClientContext ctx = GetClientContext())
                        {
                            // Lookup, load and delete are all queued and run in one round trip at
                            // ExecuteQuery, so a wrong URL surfaces there as an exception.
                            var folder = ctx.Web.GetFolderByServerRelativeUrl(url);
                            ctx.Load(folder);
                            folder.DeleteObject();
                            ctx.ExecuteQuery();
                            return OperationResult.Success;
                        }
                    }
                    catch (UnauthorizedAccessException uae)
                    {
                        // This catch precedes the general one because C# requires the more
                        // specific exception type to come first; it is what gives unauthorized
                        // callers a distinct error code.
                        LogException(uae);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(uae, ErrorCode.Unauthorized);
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

        [DisplayName("Tasks")]
        [TreeIcon("icon-tasks")]
        public partial class Tasks : GenericOperations
        {
            /// <summary>
            /// Passes the credentials to the base class, which GetClientContext draws on for every
            /// operation in this class.
            /// </summary>
            public Tasks(SharePointCredentials credentials) : base(credentials) { }

            /// <summary>
            /// Shared by NewTask and CreateSubTask: it creates one list item, fills it through
            /// Model.Task and returns the new item's Id. A parentTaskId of -1, the default, is what
            /// NewTask ends up passing, while CreateSubTask supplies a real parent id.
            /// </summary>
            internal OperationResultPrimitive<int> CreateTaskInternal(string listName, string taskname, DateTime? startDate = null, DateTime? dueDate = null, decimal percentComplete = 0, string description = "", string priority = "", string status = "", int[] assignedTo = null, int parentTaskId = -1)
            {
                try
                {
                    using (ClientContext ctx = GetClientContext())
                    {
                        // The first batch loads the list and the web's Language together, because
                        // the language is needed later to populate the item fields.
                        var itemCreateInfo = new ListItemCreationInformation();
                        var list = ctx.Web.Lists.GetByTitle(listName);
                        ctx.Load(list);
                        ctx.Load(ctx.Web, w => w.Language);
                        ctx.ExecuteQuery();

                        // AddItem queues a new item on the client side only; Model.Task wraps it,
                        // and the initializer copies every argument, including the optional ones
                        // left at their defaults, onto the task.
                        var task = new Model.Task(list.AddItem(itemCreateInfo))
                        {
                            TaskName = taskname,
                            Description = description,
                            PercentComplete = percentComplete,
                            Priority = priority,
                            Status = status,
                            StartDate = startDate,
                            DueDate = dueDate,
                            ParentID = parentTaskId
                        };

                        // A null assignedTo leaves AssignedTo untouched; otherwise each user id
                        // becomes a UserLookup with an empty Value, so ids [3, 8] give two lookups
                        // with UserID 3 and 8.
                        if (assignedTo != null)
                            task.AssignedTo = assignedTo.Select(n => new UserLookup() { UserID = n, Value = "" }).ToArray();

                        // Web.Language is an unsigned number, so it is turned into an int by way
                        // of its string form; a Language of 1033 becomes the int 1033 that
                        // GetPopulatedItem expects.
                        int webLID = int.Parse(ctx.Web.Language.ToString());

                        // The item returned by GetPopulatedItem is the one that is updated and
                        // whose Id is returned, and that Id is read only after ExecuteQuery, once
                        // the server has saved the new item.
                        var item = task.GetPopulatedItem(webLID);
                        item.Update();
                        ctx.ExecuteQuery();
                        return OperationResultPrimitive<int>.SuccessfulWithResults(item.Id);
                    }
                }
                catch (UnauthorizedAccessException uae)
                {
                    // Unauthorized errors get their own error code here, matching the
                    // CanFailWith(1000001) declared on the public task methods.
                    LogException(uae);
                    if (ThrowExceptions)
                        throw;
                    return OperationResultPrimitive<int>.FailedWithExceptionAndErrorCode(uae, ErrorCode.Unauthorized);
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    if (ThrowExceptions)
                        throw;
                    return OperationResultPrimitive<int>.FailedWithException(ex);
                }
            }


            /// <summary>
            /// Constants rather than fields, because attribute arguments must be compile-time
            /// constants; the Attachments and Predecessors methods reuse them so every list-name
            /// and task-id parameter is labeled the same way.
            /// </summary>
            public const string TaskListNameParameterDecription = "Name of Task app in SharePoint (not id)";
            public const string TaskListNameDisplayName = "Task app name";

            public const string TaskIdParameterDecription = "ID of task";
            public const string TaskIdParameterDisplayName = "Task ID";

            /// <summary>
            /// Creates a top-level task; it leaves parentTaskId unset, so CreateTaskInternal
            /// receives its default of -1.
            /// </summary>
            [ApiMethod]
            [DisplayName("Create new task")]
            [Description("Creates a new task in a Task app. Returns the ID of created task in Results.")]
            [CanFailWith(1000, "Unspecified error.")]
            [CanFailWith(1000001, "User is not authorized to perform operation.")]
#pragma warning disable CS1572 // XML comment has a param tag, but there is no parameter by that name
            [HasSideEffects]
            public OperationResultPrimitive<int> NewTask([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName("Task name"), Description("Name of new task")] string taskname, [ParameterDisplayName("Start date"), Description("When task is to be started")] DateTime? startDate = null, [ParameterDisplayName("Due date"), Description("When task is to be finished")] DateTime? dueDate = null, [ParameterDisplayName("Percent complete"), Description("How much of task that is finished. Default 0")] decimal percentComplete = 0, [ParameterDisplayName("Description"), Description("Description of task")] string description = "", [ParameterDisplayName("Priority"), Description("Priority of task")] string priority = "", [ParameterDisplayName("Status"), Description("Status of task")] string status = "", [ParameterDisplayName("Assigned to (user ID(s))"), Description("User ID to assign task to, if any")] int[] assignedTo = null)
#pragma warning restore CS1572 // XML comment has a param tag, but there is no parameter by that name
            {
                // Forwards every argument in order to CreateTaskInternal and returns its result,
                // which carries the new task id.
                return CreateTaskInternal(listName, taskname, startDate, dueDate, percentComplete, description, priority, status, assignedTo);
            }

            /// <summary>
            /// Creates a task under an existing one; parentTaskId is the only difference from
            /// NewTask and ends up in the task's ParentID.
            /// </summary>
            [ApiMethod]
            [DisplayName("Create new subtask")]
            [Description("Creates a new subtask in a Task app.")]
            [CanFailWith(1000, "Unspecified error.")]
            [CanFailWith(1000001, "User is not authorized to perform operation.")]
#pragma warning disable CS1572 // XML comment has a param tag, but there is no parameter by that name
            [HasSideEffects]
            public OperationResultPrimitive<int> CreateSubTask([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName("Parent Task ID"), Description("ID of parent task")] int parentTaskId, [ParameterDisplayName("Task name"), Description("Name of new subtask")] string taskname, [ParameterDisplayName("Start date"), Description("When task is to be started")] DateTime? startDate = null, [ParameterDisplayName("Due date"), Description("When task is to be finished")] DateTime? dueDate = null, [ParameterDisplayName("Percent complete"), Description("How much of task that is finished. Default 0")] decimal percentComplete = 0, [ParameterDisplayName("Description"), Description("Description of task")] string description = "", [ParameterDisplayName("Priority"), Description("Priority of task")] string priority = "", [ParameterDisplayName("Status"), Description("Status of task")] string status = "", [ParameterDisplayName("Assigned to (user ID(s))"), Description("User ID to assign task to, if any")] int[] assignedTo = null)
#pragma warning restore CS1572 // XML comment has a param tag, but there is no parameter by that name
            {
                // parentTaskId goes last because it is the final optional parameter of
                // CreateTaskInternal.
                return CreateTaskInternal(listName, taskname, startDate, dueDate, percentComplete, description, priority, status, assignedTo, parentTaskId);
            }


            /// <summary>
            /// Groups attachment operations on task items; each public method declares its failure
            /// codes and passes its arguments on unchanged to the matching Internal method.
            /// </summary>
            [DisplayName("Attachments")]
            public class Attachments : GenericOperations
            {
                /// <summary>
                /// Like the other operation classes, it hands the credentials straight to the base
                /// class constructor.
                /// </summary>
                public Attachments(SharePointCredentials credentials) : base(credentials) { }

                /// <summary>
                /// Marked HasSideEffects(false) because it only reads attachments, unlike the other
                /// methods in this class.
                /// </summary>
                [ApiMethod]
                [HasSideEffects(false)]
                [DisplayName("List attached files")]
                [Description("Lists all files attached to specified task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                public OperationResult<Attachment[]> GetAttchedFiles([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId)
                {
                    // Returns whatever GetAttchedFilesInternal produces, including its failure
                    // results.
                    return GetAttchedFilesInternal(listName, taskId);
                }

                /// <summary>
                /// Uploads a file read from a local path; the path is resolved on the machine where
                /// this code runs, not on the SharePoint server.
                /// </summary>
                [ApiMethod]
                [DisplayName("Add attached file (from file system)")]
                [Description("Upload a file as an attachment to task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects]
#pragma warning disable CS1572 // XML comment has a param tag, but there is no parameter by that name
                public OperationResult AddAttchedFileFromPath([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Remote filename"), Description("Remote filename")] string filename, [ParameterDisplayName("Local filename"), Description("Full path to file to upload. Note that the user the application pool running Flow Server must have access to the file.")] string localFilename)
#pragma warning restore CS1572 // XML comment has a param tag, but there is no parameter by that name
                {
                    // All four arguments are passed through in the same order they are declared.
                    return AddAttchedFileFromPathInternal(listName, taskId, filename, localFilename);
                }

                /// <summary>
                /// Uploads an attachment whose content is supplied as a byte array instead of a
                /// file path.
                /// </summary>
                [ApiMethod]
                [DisplayName("Add attached file (from bytes)")]
                [Description("Upload a file as an attachment to task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects]
                public OperationResult AddAttchedFileFromBytes([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Remote filename"), Description("Remote filename")] string filename, [ParameterDisplayName("Source bytes"), Description("Table (consisting of bytes) to read from")] byte[] byteArray)
                {
                    // Forwards list name, task id, remote filename and the bytes unchanged.
                    return AddAttchedFileFromBytesInternal(listName, taskId, filename, byteArray);
                }

                /// <summary>
                /// Uploads an attachment whose content is read from a caller-supplied stream.
                /// </summary>
                [ApiMethod]
#pragma warning disable CS1572 // XML comment has a param tag, but there is no parameter by that name
                [DisplayName("Add attached file (from stream)")]
                [Description("Upload a file as an attachment to task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects]
                public OperationResult AddAttchedFileFromStream([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Filename"), Description("Remote filename")] string filename, [ParameterDisplayName("Source stream"), Description("Simple variable containg a stream")] Stream stream)
#pragma warning restore CS1572 // XML comment has a param tag, but there is no parameter by that name
                {
                    // The stream is passed on as given; this method neither opens nor disposes it.
                    return AddAttchedFileFromStreamInternal(listName, taskId, filename, stream);
                }


                /// <summary>
                /// Removes one attachment, by its remote filename, from the given task item.
                /// </summary>
                [ApiMethod]
                [DisplayName("Delete attached file")]
                [Description("Delete an attachment on provided task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000005, "File not found.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects]
                public OperationResult DeleteAttchedFiles([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Filename"), Description("Remote filename")] string filename)
                {
                    return DeleteAttchedFilesInternal(listName, taskId, filename);
                }

                /// <summary>
                /// Removes every attachment on the task item; the filename parameter is still
                /// accepted and passed on.
                /// </summary>
                [ApiMethod]
                [DisplayName("Delete all attached files")]
                [Description("Delete all attachments on provided task item.")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [CanFailWith(1000, "Unspecified error.")]
                [HasSideEffects]
                public OperationResult DeleteAllAttchedFiles([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Filename"), Description("Remote filename")] string filename)
                {
                    // Forwards list name, task id and filename to DeleteAllAttchedFilesInternal.
                    return DeleteAllAttchedFilesInternal(listName, taskId, filename);
                }
            }

            [DisplayName("Predecessors")]
            public partial class Predecessors : GenericOperations
            {
                /// <summary>
                /// Hands the credentials to the base class so GetClientContext can use them.
                /// </summary>
                public Predecessors(SharePointCredentials credentials) : base(credentials)
                {
                }

                /// <summary>
                /// Reads the task, drops one predecessor from its Predecessors list and writes the
                /// item back, using two round trips: one to load and one to update.
                /// </summary>
                [ApiMethod]
                [DisplayName("Remove predecessor")]
                [CanFailWith(1000004, "Item with given id does not exist.")]
                [CanFailWith(1000001, "User is not authorized to perform operation.")]
                [Description("Removes a predecessor of provided task.")]
                [CanFailWith(1000, "Unspecified error.")]
                public OperationResult RemovePredecessor([ParameterDisplayName(TaskListNameDisplayName), Description(TaskListNameParameterDecription)] string listName, [ParameterDisplayName(TaskIdParameterDisplayName), Description(TaskIdParameterDecription)] int taskId, [ParameterDisplayName("Predecessor task id"), Description("ID of predecessor task")] int predecessorTaskId)
                {
                    try
                    {
                        using (ClientContext ctx = GetClientContext())
                        {
                            // List, web language and item are all queued before the first
                            // ExecuteQuery, so a wrong list title or a task id that does not exist
                            // fails on that call.
                            var list = ctx.Web.Lists.GetByTitle(listName);
                            ctx.Load(list);
                            ctx.Load(ctx.Web, w => w.Language);

                            var item = list.GetItemById(taskId);
                            ctx.Load(item);
                            ctx.ExecuteQuery();

                            // Model.Task is built from the loaded item, so Predecessors reflects
                            // what the server currently holds.
                            Model.Task t = new Model.Task(item);
                            // Keeps every predecessor whose TaskID differs from the one given, so
                            // all duplicates go together: [4, 7, 4] minus 4 gives [7]. If no entry
                            // matches, the array is unchanged but the item is still written back.
                            t.Predecessors = t.Predecessors.Where(p => p.TaskID != predecessorTaskId).ToArray();
                            // The web language loaded above is converted the same way as in
                            // CreateTaskInternal before the fields are written into the item.
                            item = t.GetPopulatedItem(int.Parse(ctx.Web.Language.ToString()));
                            
                            item.Update();
                            // The second round trip sends the update; failures here reach the same
                            // catch blocks as the load.
                            ctx.ExecuteQuery();
                            return OperationResult.Success;
                        }
                    }
                    catch (UnauthorizedAccessException uae)
                    {
                        LogException(uae);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(uae, ErrorCode.Unauthorized);
                    }
                    catch (ServerException sx) when (sx.ServerErrorCode == -2147024809)
                    {
                        // Only this server error code, and only when the exception is a
                        // ServerException, is reported as ErrorCode.ItemDoesNotExist; other server
                        // errors fall through to the general catch.
                        LogException(sx);
                        if (ThrowExceptions) throw;
                        return OperationResult.FailedWithExceptionAndErrorCode(sx, ErrorCode.ItemDoesNotExist);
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
