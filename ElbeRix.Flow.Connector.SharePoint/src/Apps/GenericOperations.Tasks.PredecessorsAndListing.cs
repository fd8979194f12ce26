/*
 * Exposes SharePoint task-list operations as connector API methods: reading and editing a task's
 * predecessor links, and listing or looking up tasks by assignee, by title, by row limit, by a
 * caller-supplied CAML query or by ID. The single-item methods open a ClientContext and queue
 * loads of the list, the item and, where a write may follow, the web's Language. They run one
 * ExecuteQuery and wrap the item in a Task. Writes push the changed Task back through
 * GetPopulatedItem, Update and a second ExecuteQuery. The listing methods build CAML view XML,
 * hand it to GetItemsInternal and wrap each returned item in a Task. Methods with a try block log
 * failures, rethrow when ThrowExceptions is set, and otherwise return a failed OperationResult,
 * mapping UnauthorizedAccessException and one ServerException code to connector error codes.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.SharePoint.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Field = ElbeRix.Flow.Connector.SharePoint.Model.Field;
using ListItem = Microsoft.SharePoint.Client.ListItem;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    public partial class GenericOperations
    {
        public partial class Tasks : GenericOperations
        {
            public partial class Predecessors : GenericOperations
            {
                /// <summary>
                /// Clears every predecessor link of one task in two round trips: the first fetches
                /// the item, and the second writes it back with an empty Predecessors array.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [System.ComponentModel.DisplayName("Remove all predecessor")]
                [System.ComponentModel.Description("Removes all predecessor of provided task.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000004, "Item with given id does not exist.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                public ElbeRix.Flow.ApiConnector.OperationResult RemoveAllPredecessor([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task ID")][System.ComponentModel.Description("ID of task")] int taskId)
                {
                    // The catch clauses run in order, so the unauthorized and filtered server-code
                    // cases must stay ahead of the general Exception clause, or they would never
                    // be reached.
                    try
                    {
                        // The using block disposes the context on every path, including the early
                        // returns inside it and exceptions caught outside it.
                        using (ClientContext SPclientContext = GetClientContext())
                        {
                            List oList = SPclientContext.Web.Lists.GetByTitle(listName);

                            // The web's Language is loaded in the same batch because
                            // GetPopulatedItem needs it as an int before the write-back.
                            SPclientContext.Load(oList);
                            SPclientContext.Load(SPclientContext.Web, w => w.Language);

                            // GetItemById only queues a request; errors from the queued list and
                            // item requests surface at the ExecuteQuery below, where the catch
                            // clauses pick them up.
                            ListItem originalItem = oList.GetItemById(taskId);

                            SPclientContext.Load(originalItem);

                            SPclientContext.ExecuteQuery();

                            // Task is built from the loaded item, so its fields reflect the server
                            // state fetched by the first ExecuteQuery.
                            Task originalTask = new Task(originalItem);
                            // Assigning an empty array rather than removing entries one by one
                            // drops every link at once; a task that already has none is still
                            // written back.
                            originalTask.Predecessors = new TaskLookup[] { };

                            // The item returned by GetPopulatedItem is the one Update is called
                            // on, so the reassignment must stay ahead of Update.
                            originalItem = originalTask.GetPopulatedItem((int)SPclientContext.Web.Language);
                            originalItem.Update();
                            // This second ExecuteQuery is the one that commits the change; without
                            // it Update only queues the write and nothing is saved.
                            SPclientContext.ExecuteQuery();

                            return OperationResult.Success;
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // Logging happens before the ThrowExceptions check, so the exception is
                        // recorded whether it is rethrown or turned into a result.
                        LogException(ex);

                        // The bare throw rethrows with the original stack trace, letting callers
                        // that set ThrowExceptions handle the raw exception themselves.
                        if (ThrowExceptions)
                            throw;

                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        // Only this ServerErrorCode is mapped to ItemDoesNotExist; any other
                        // ServerException falls through to the general clause below.
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
                    }
                    catch (Exception ex)
                    {
                        // Everything not matched above becomes a failed result with no specific
                        // error code.
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult.FailedWithException(ex);
                    }
                }

                /// <summary>
                /// Adds one predecessor link to a task. Both items are fetched in one round trip,
                /// and then the merged predecessor list is written back in a second one.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [System.ComponentModel.DisplayName("Add predecessor")]
                [System.ComponentModel.Description("Adds an existing task as a predecessor to provided task.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000004, "Item with given id does not exist.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                public ElbeRix.Flow.ApiConnector.OperationResult AddPredecessor([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task ID")][System.ComponentModel.Description("ID of task")] int taskId, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Predecessor task id")][System.ComponentModel.Description("ID of predecessor task")] int predecessorTaskId)
                {
                    try
                    {
                        using (ClientContext SPclientContext = GetClientContext())
                        {
                            List oList = SPclientContext.Web.Lists.GetByTitle(listName);

                            SPclientContext.Load(oList);
                            SPclientContext.Load(SPclientContext.Web, w => w.Language);

                            ListItem originalItem = oList.GetItemById(taskId);
                            // The predecessor item is loaded only so that the first ExecuteQuery
                            // fails if that ID cannot be fetched; this stops before any link to it
                            // is written, and the loaded item is not read afterwards.
                            ListItem predecessorItem = oList.GetItemById(predecessorTaskId);

                            SPclientContext.Load(originalItem);
                            SPclientContext.Load(predecessorItem);

                            SPclientContext.ExecuteQuery();

                            Task originalTask = new Task(originalItem);
                            // Union keeps the existing order and appends the new lookup, which has
                            // only TaskID set; duplicates are dropped only as far as TaskLookup's
                            // equality allows. For example, existing predecessors 3 and 5 plus
                            // predecessorTaskId 7 give 3, 5, 7.
                            originalTask.Predecessors = originalTask.Predecessors.Union(new[] { new TaskLookup() { TaskID = predecessorTaskId } }).ToArray();

                            // As in RemoveAllPredecessor, the web's language loaded in the first
                            // batch is passed as an int when the item is repopulated from the
                            // modified Task.
                            originalItem = originalTask.GetPopulatedItem((int)SPclientContext.Web.Language);
                            originalItem.Update();
                            // Commits the merged list; if this call fails, the task keeps its
                            // previous predecessors.
                            SPclientContext.ExecuteQuery();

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
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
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
                /// Reads a task's predecessor links in a single round trip and writes nothing back.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [System.ComponentModel.DisplayName("Get predecessors")]
                [System.ComponentModel.Description("Gets all predecessors of given task.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000004, "Item with given id does not exist.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                public ElbeRix.Flow.ApiConnector.OperationResult<TaskLookup[]> GetPredecessors([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task ID")][System.ComponentModel.Description("ID of task")] int taskId)
                {
                    try
                    {
                        using (ClientContext SPclientContext = GetClientContext())
                        {
                            List oList = SPclientContext.Web.Lists.GetByTitle(listName);

                            SPclientContext.Load(oList);
                            SPclientContext.Load(SPclientContext.Web, w => w.Language);

                            ListItem originalItem = oList.GetItemById(taskId);
                            SPclientContext.Load(originalItem);

                            SPclientContext.ExecuteQuery();

                            Task originalTask = new Task(originalItem);

                            // The array returned is whatever Task built from the loaded item's
                            // predecessor field.
                            return OperationResult<TaskLookup[]>.SuccessfulWithResults(originalTask.Predecessors);
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<TaskLookup[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<TaskLookup[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // Unlike the two coded branches above, the general failure supplies an
                        // empty array as the result payload.
                        return OperationResult<TaskLookup[]>.FailedWithException(ex, new TaskLookup[] { });
                    }
                }
            }

            [System.ComponentModel.DisplayName("Task information")]
            public partial class ListTasks : GenericOperations
            {
                /// <summary>
                /// Credentials are passed straight to the GenericOperations base, which presumably
                /// uses them in GetClientContext and GetItemsInternal.
                /// </summary>
                public ListTasks(SharePointCredentials credentials)
                    : base(credentials)
                {
                }

                /// <summary>
                /// Shared worker for both by-user listing methods. userid -1, or any value below
                /// zero, selects the caller's own tasks, and includeFinishedTasks false filters out
                /// completed ones.
                /// </summary>
                internal ElbeRix.Flow.ApiConnector.OperationResult<Task[]> ListTasksByUserInternal(string listName, int userid = -1, bool includeFinishedTasks = false)
                {
                    // The CAML is assembled by string concatenation. When includeFinishedTasks is
                    // false, an And wraps two conditions: PercentComplete below 1.00, the fraction
                    // SharePoint uses for 100 percent, and an In on the AssignedTo lookup ID. When
                    // it is true, only the In remains, so no And is needed. For example, userid 12
                    // with includeFinishedTasks false gives And(Lt PercentComplete 1.00, In
                    // AssignedTo 12). A negative userid puts the UserID element in place of a
                    // number, which CAML resolves to the current user.
                    try
                    {
                        // HACK: CAML query is constructed in it's own way, as CamlQuery.CreateAllItemsQuery() results in problems with <In> queries
                        String camlString =
                            "<View>" +
                           "<Query>" +
                              "<Where>" +
                               (!includeFinishedTasks ? "<And>" : "") +
                                 (!includeFinishedTasks ? "<Lt><FieldRef Name='PercentComplete'/><Value Type='Number'>1.00</Value></Lt>" : "") +
                                 "<In><FieldRef Name='AssignedTo' LookupId='TRUE' /><Values><Value Type='Integer'>" + (userid > -1 ? userid.ToString() : "<UserID />") + "</Value></Values></In>" +
                               (!includeFinishedTasks ? "</And>" : "") +
                              "</Where>" +
                           "</Query>" +
                        "</View>";

                        // GetItemsInternal runs the view XML against the named list and returns
                        // the loaded items.
                        ListItemCollection items = GetItemsInternal(listName, camlString);

                        List<Task> tasks = new List<Task>();

                        // Each returned list item is wrapped in a Task one by one; an empty
                        // collection yields an empty array, not a failure.
                        foreach (ListItem i in items)
                        {
                            tasks.Add(new Task(i));
                        }

                        return OperationResult<Task[]>.SuccessfulWithResults(tasks.ToArray());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // There is no ServerException filter here, so a missing list or a bad
                        // query lands in the general clause below.
                        return OperationResult<Task[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // Failures without a specific code return an empty Task array as the
                        // payload.
                        return OperationResult<Task[]>.FailedWithException(ex, new Task[] { });
                    }
                }

                /// <summary>
                /// Passes userid through unchanged, so a negative value here behaves like
                /// ListTasksByCurrentUser.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.DisplayName("List tasks assigned to specific user")]
                [System.ComponentModel.Description("Lists all tasks assigned to specified user. Optionally including finished tasks.")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task[]> ListTasksByUser([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("User ID")][System.ComponentModel.Description("ID of user")] int userid, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Include already finshed tasks")][System.ComponentModel.Description("Specifies whether to also include completed tasks")] bool includeFinishedTasks = false)
                {
                    return ListTasksByUserInternal(listName, userid, includeFinishedTasks);
                }

                /// <summary>
                /// Passing -1 makes the worker use the UserID element, so the server decides whose
                /// tasks these are.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [System.ComponentModel.Description("Lists all tasks assigned to current user. Optionally including finished tasks.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.DisplayName("List tasks assigned to current user")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task[]> ListTasksByCurrentUser([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Include already finshed tasks")][System.ComponentModel.Description("Specifies whether to also include completed tasks")] bool includeFinishedTasks = false)
                {
                    return ListTasksByUserInternal(listName, -1, includeFinishedTasks);
                }

                /// <summary>
                /// Lists items from the list using the library's all-items query, optionally capped
                /// at rowLimit rows.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.DisplayName("List tasks")]
                [System.ComponentModel.Description("Lists all tasks.")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task[]> GetTasks([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Row limit")][System.ComponentModel.Description("Limit on how many tasks to list. A value of -1 indicates no limit")] int rowLimit = -1)
                {
                    try
                    {
                        // Any rowLimit above -1, including 0, is passed to CreateAllItemsQuery as
                        // the limit. -1 and any lower value take the overload with no limit.
                        CamlQuery query = rowLimit > -1 ? CamlQuery.CreateAllItemsQuery(rowLimit) : CamlQuery.CreateAllItemsQuery();

                        // Only the view XML of the built query is used, so GetTasks goes through
                        // the same GetItemsInternal path as the hand-built CAML queries.
                        ListItemCollection items = GetItemsInternal(listName, query.ViewXml);

                        List<Task> tasks = new List<Task>();

                        foreach (ListItem i in items)
                        {
                            tasks.Add(new Task(i));
                        }

                        // Tasks come back in the order GetItemsInternal returned the items.
                        return OperationResult<Task[]>.SuccessfulWithResults(tasks.ToArray());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // As with the other listing methods, only unauthorized access gets its own
                        // error code here.
                        return OperationResult<Task[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task[]>.FailedWithException(ex, new Task[] { });
                    }
                }

                /// <summary>
                /// Returns the list's fields. When includeReadOnlyFields is true every field is
                /// kept; otherwise only those with ReadOnly false are kept. There is no try block
                /// here, so whatever ListFieldsInternal throws reaches the caller.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.Description("Lists the fields that are available for tasks in Task app.")]
                [System.ComponentModel.DisplayName("List fields of tasks")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Field[]> ListFields([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Include read only fields")][System.ComponentModel.Description("Specifies whether to include fields that can only be read in the results of the operation")] bool includeReadOnlyFields)
                {
                    return OperationResult<Field[]>.SuccessfulWithResults(ListFieldsInternal(listName).Result.Where(r => includeReadOnlyFields || !r.ReadOnly).ToArray());
                }

                /// <summary>
                /// Fetches one task by ID in a single round trip. The web's Language is not loaded
                /// because nothing is written back.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000004, "Item with given id does not exist.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.DisplayName("Get task information by ID")]
                [System.ComponentModel.Description("Get information such as start date, due date etc about a task.")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task> GetTaskInfoById([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task ID")][System.ComponentModel.Description("ID of task")] int taskId)
                {
                    try
                    {
                        using (ClientContext SPclientContext = GetClientContext())
                        {
                            List oList = SPclientContext.Web.Lists.GetByTitle(listName);

                            SPclientContext.Load(oList);

                            ListItem originalItem = oList.GetItemById(taskId);
                            SPclientContext.Load(originalItem);

                            // A missing list or item surfaces here and is sorted by the catch
                            // clauses below.
                            SPclientContext.ExecuteQuery();

                            Task originalTask = new Task(originalItem);
                            return OperationResult<Task>.SuccessfulWithResults(originalTask);
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (ServerException ex) when (ex.ServerErrorCode == -2147024809)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task>.FailedWithExceptionAndErrorCode(ex, ErrorCode.ItemDoesNotExist);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // The general failure carries a null Task as its payload, so callers must
                        // check the result state before reading it.
                        return OperationResult<Task>.FailedWithException(ex, null);
                    }
                }

                /// <summary>
                /// Finds every task whose Title equals taskName exactly; several tasks can share a
                /// title, hence the array result.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [System.ComponentModel.DisplayName("Get task information by name")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.Description("Get information such as start date, due date etc about all tasks with given name.")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task[]> GetTaskInfoByName([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task name")][System.ComponentModel.Description("Name of task")] string taskName)
                {
                    try
                    {
                        // SecurityElement.Escape replaces XML special characters in the name, so a
                        // name such as A & B becomes A &amp; B. The generated CAML stays
                        // well-formed, and the name cannot close the Value element early.
                        String camlString =
                        "<View>" +
                           "<Query>" +
                              "<Where>" +
                                 "<Eq><FieldRef Name='Title'/><Value Type='Text'>" + System.Security.SecurityElement.Escape(taskName) + "</Value></Eq>" +
                              "</Where>" +
                           "</Query>" +
                        "</View>";

                        // The match happens on the server through the Eq clause; no further
                        // filtering is done locally.
                        ListItemCollection items = GetItemsInternal(listName, camlString);

                        List<Task> tasks = new List<Task>();

                        foreach (ListItem i in items)
                        {
                            tasks.Add(new Task(i));
                        }

                        // No matching title gives a successful result with an empty array.
                        return OperationResult<Task[]>.SuccessfulWithResults(tasks.ToArray());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task[]>.FailedWithException(ex, new Task[] { });
                    }
                }

                /// <summary>
                /// Runs a caller-supplied CAML view against the list and wraps every returned item
                /// in a Task.
                /// </summary>
                [ElbeRix.Flow.ApiConnector.ApiMethod]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000, "Unspecified error.")]
                [ElbeRix.Flow.ApiConnector.CanFailWith(1000001, "User is not authorized to perform operation.")]
                [System.ComponentModel.DisplayName("Get task information by query")]
                [System.ComponentModel.Description(@"Gets information about tasks by provided CAML Query.
Example to get all tasks that are 50% or more completed: 

<pre>
&lt;View&gt;
    &lt;Query&gt;
        &lt;Where&gt;
            &lt;Geq&gt;
                &lt;FieldRef Name='PercentComplete' /&gt;
                &lt;Value Type='Number'&gt;0.50&lt;/Value&gt;
            &lt;/Geq&gt;
        &lt;/Where&gt;
    &lt;/Query&gt;
&lt;/View&gt;
</pre>")]
                public ElbeRix.Flow.ApiConnector.OperationResult<Task[]> GetTaskInfoByQuery([ElbeRix.Flow.ApiConnector.ParameterDisplayName("Task app name")][System.ComponentModel.Description("Name of Task app in SharePoint (not id)")] string listName, [ElbeRix.Flow.ApiConnector.ParameterDisplayName("CAML Query")][System.ComponentModel.Description("The query to send to SharePoint.")] string query)
                {
                    try
                    {
                        // The query string goes to GetItemsInternal verbatim, so the caller must
                        // supply the whole View element shown in the description. Malformed XML
                        // fails on the server and is reported through the general clause below.
                        ListItemCollection items = GetItemsInternal(listName, query);

                        List<Task> tasks = new List<Task>();

                        foreach (ListItem i in items)
                        {
                            tasks.Add(new Task(i));
                        }

                        // Any fields the query selects are still read through the Task
                        // constructor, the same way as in the other listing methods.
                        return OperationResult<Task[]>.SuccessfulWithResults(tasks.ToArray());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        return OperationResult<Task[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                    }
                    catch (Exception ex)
                    {
                        LogException(ex);

                        if (ThrowExceptions)
                            throw;

                        // As elsewhere, an uncoded failure returns an empty array rather than
                        // null.
                        return OperationResult<Task[]>.FailedWithException(ex, new Task[] { });
                    }
                }
            }
        }
    }
}
