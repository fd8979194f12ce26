/*
 * Exposes a SharePoint list as callable API operations: reading every item with an optional cap,
 * reading the items matched by a caller-supplied CAML query, and listing the list's field
 * definitions. The two item readers build or accept view XML and hand it to the base class's
 * GetItemsInternal, which loads the items in one server round trip. They then wrap each returned
 * client item in the model ListItem type. Failures become OperationResult values, with access
 * errors tagged Unauthorized, unless ThrowExceptions is set, in which case the original exception
 * is rethrown.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ElbeRix.Flow.Connector.SharePoint.Model;
using ListItem = ElbeRix.Flow.Connector.SharePoint.Model.ListItem;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
    public partial class GenericOperations
    {
        [DisplayName("Custom List")]
        [TreeIcon("icon-customlist")]
        public partial class CustomList : GenericOperations
        {
            /// <summary>
            /// Every operation here uses these constants in its parameter attributes, so each
            /// listName parameter carries the same label and description.
            /// </summary>
            public const string ItemListNameParameterDecription = "Name of Custom List app in SharePoint (not id)";
            public const string ItemListNameDisplayName = "Custom List app name";

            public const string ItemIdParameterDecription = "ID of item";
            public const string ItemIdParameterDisplayName = "Item ID";
            /// <summary>
            /// The credentials go to the base class, which opens a new client context from them for
            /// every operation.
            /// </summary>
            public CustomList(SharePointCredentials credentials) : base(credentials)
            {
            }

            [ApiMethod]
            [DisplayName("List all items")]
            [Description("Lists all items in Custom List app.")]
            [CanFailWith(1000, "Unspecified error.")]
            [CanFailWith(1000001, "User is not authorized to perform operation.")]
            [HasSideEffects(true)]
            public OperationResult<ListItem[]> ListAllItems(
                [ParameterDisplayName(ItemListNameDisplayName)][Description(ItemListNameParameterDecription)] string listName,
                [ParameterDisplayName("Row limit")]
                [Description("Limit on how many items to list. A value of -1 indicates no limit")] int rowLimit = -1)
            {
                try
                {
                    string viewXml;
                    // Any value of -1 or below selects the unlimited query, and 0 or above passes
                    // through as the row limit. For example, rowLimit 25 yields at most 25 items,
                    // while rowLimit -3 behaves like the default -1.
                    if (rowLimit > -1)
                        viewXml = CamlQuery.CreateAllItemsQuery(rowLimit).ViewXml;
                    else
                        viewXml = CamlQuery.CreateAllItemsQuery().ViewXml;

                    // GetItemsInternal has no handler of its own, so its credential and server
                    // errors arrive in the catch blocks below.
                    ListItemCollection collListItem = GetItemsInternal(listName, viewXml);
                    List<ListItem> ret = new List<ListItem>();
                    foreach (Microsoft.SharePoint.Client.ListItem oListItem in collListItem)
                        ret.Add(new Model.ListItem(oListItem));
                    // A list with no items still gives a successful result, holding an empty
                    // array.
                    return OperationResult<ListItem[]>.SuccessfulWithResults(ret.ToArray());
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogException(ex);
                    // With ThrowExceptions set, the exception is rethrown unchanged after logging,
                    // and no result object is produced.
                    if (ThrowExceptions)
                        throw;
                    return OperationResult<ListItem[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    if (ThrowExceptions)
                        throw;
                    // Other failures carry an empty array next to the exception, not null.
                    return OperationResult<ListItem[]>.FailedWithException(ex, new ListItem[0]);
                }
            }

            [ApiMethod]
            [CanFailWith(1000, "Unspecified error.")]
            [CanFailWith(1000001, "User is not authorized to perform operation.")]
            [DisplayName("Get items by query")]
            [Description("Gets information about items by provided CAML Query")]
            public OperationResult<ListItem[]> GetTaskInfoByQuery(
                [ParameterDisplayName(ItemListNameDisplayName)][Description(ItemListNameParameterDecription)] string listName,
                [ParameterDisplayName("CAML Query")] [Description("The query to send to SharePoint")] string query)
            {
                try
                {
                    // The query text is used verbatim as the CamlQuery view XML. Malformed XML
                    // surfaces as an exception from the server call and becomes a failed result.
                    Microsoft.SharePoint.Client.ListItemCollection oListItemCollection = GetItemsInternal(listName, query);
                    List<ListItem> ret = new List<ListItem>();
                    foreach (Microsoft.SharePoint.Client.ListItem item in oListItemCollection)
                    {
                        ret.Add(new Model.ListItem(item));
                    }
                    return OperationResult<ListItem[]>.SuccessfulWithResults(ret.ToArray());
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogException(ex);
                    if (ThrowExceptions)
                        throw;
                    return OperationResult<ListItem[]>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    if (ThrowExceptions)
                        throw;
                    return OperationResult<ListItem[]>.FailedWithException(ex, new ListItem[0]);
                }
            }

            [ApiMethod]
            [CanFailWith(1000, "Unspecified error.")]
            [CanFailWith(1000001, "User is not authorized to perform operation.")]
            [Description("Lists the fields that are available for items in Custom List app.")]
            [DisplayName("List fields of items")]
            public OperationResult<Model.Field[]> ListFields(
                [ParameterDisplayName(ItemListNameDisplayName)] [Description(ItemListNameParameterDecription)] string listName)
            {
                // Error handling and the empty-array fallback on failure come from
                // ListFieldsInternal.
                return ListFieldsInternal(listName);
            }
        }
    }
}
