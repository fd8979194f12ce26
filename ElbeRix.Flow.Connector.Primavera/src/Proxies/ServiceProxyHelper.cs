/*
 * Prepares the objects the connector needs to call the P6 web services: typed read requests that
 * name the fields each call returns, and client proxies bound to an endpoint and a user login.
 * CreateReadItems creates the request type by reflection and picks a field list by matching the
 * type's simple name. CreateServiceProxy passes the proxy type to SetSecurityCredentials, which
 * builds the proxy, derives its URL from the type name, and attaches a user name token and a
 * matching policy. Both generic methods cast the built object back to T. The class keeps no state
 * between calls, so every call returns a new, independent object.
 */
using static ElbeRix.Flow.Connector.Primavera.P6Helper;
using P6WSStubs.Ws.P6.Activity;
using P6WSStubs.Ws.P6.ActivityCode;
using P6WSStubs.Ws.P6.ActivityCodeAssignment;
using P6WSStubs.Ws.P6.ActivityCodeType;
using P6WSStubs.Ws.P6.ActivityNote;
using P6WSStubs.Ws.P6.ActivityOwner;
using P6WSStubs.Ws.P6.ActivityStep;
using P6WSStubs.Ws.P6.NotebookTopic;
using P6WSStubs.Ws.P6.Project;
using P6WSStubs.Ws.P6.Resource;
using P6WSStubs.Ws.P6.ResourceAssignment;
using P6WSStubs.Ws.P6.Timesheet;
using P6WSStubs.Ws.P6.UDFCode;
using P6WSStubs.Ws.P6.UDFValue;
using P6WSStubs.Ws.P6.User;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security.Tokens;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Primavera.Proxies
{
    /// <summary>
    /// Nothing is cached here, so two calls for the same T return two separate objects that can be
    /// changed without affecting each other.
    /// </summary>
    internal static class ServiceProxyHelper
    {
        /// <summary>
        /// Creates a read request for type T and, for the request types listed below, fills in only
        /// the fields the integration reads. Fields left out of a list stay unset on the objects
        /// returned, so any field newly used from a result must also be added to its list here.
        /// </summary>
        internal static T CreateReadItems<T>()
        {
            // Passing true allows a non-public parameterless constructor. A T without a
            // parameterless constructor throws MissingMethodException.
            var readItemsRequestObject = Activator.CreateInstance(typeof(T), true);
            // Matching is done on the simple type name only. A type not listed here is returned
            // with no Field list assigned.
            switch (typeof(T).Name)
            {
                // Returned users carry only three values: Email, LoginName and ObjectId.
                case "ReadUsers":
                    // The as cast gives null if a type from another namespace shares the simple
                    // name "ReadUsers", and the Field assignment below would then throw
                    // NullReferenceException; the same holds for every case in this switch.
                    var readUsers = readItemsRequestObject as ReadUsers;
                    var selectUserFields = new List<UserFieldType>();
                    selectUserFields.Add(UserFieldType.Email);
                    selectUserFields.Add(UserFieldType.LoginName);
                    selectUserFields.Add(UserFieldType.ObjectId);
                    // Each case replaces the whole Field array with the list built just above it.
                    readUsers.Field = selectUserFields.ToArray();
                    break;
                // The check-out fields and the activity ID prefix, suffix, increment and source
                // are requested along with the calendar and object ids.
                case "ReadProjects":
                    var readProjects = readItemsRequestObject as ReadProjects;
                    // The list is typed by the project field enum, so only fields the stub defines
                    // can be added, and a misspelled field fails at compile time rather than at
                    // the service.
                    var selectProjectFields = new List<ProjectFieldType>();
                    selectProjectFields.Add(ProjectFieldType.ActivityIdSource);
                    selectProjectFields.Add(ProjectFieldType.ActivityIdSuffix);
                    selectProjectFields.Add(ProjectFieldType.ActivityIdPrefix);
                    selectProjectFields.Add(ProjectFieldType.ActivityIdIncrement);
                    selectProjectFields.Add(ProjectFieldType.CalendarObjectId);
                    selectProjectFields.Add(ProjectFieldType.DefaultPriceTimeUnits);
                    selectProjectFields.Add(ProjectFieldType.OriginalProjectObjectId);
                    selectProjectFields.Add(ProjectFieldType.CheckOutStatus);
                    selectProjectFields.Add(ProjectFieldType.CheckOutUserObjectId);
                    selectProjectFields.Add(ProjectFieldType.ObjectId);
                    readProjects.Field = selectProjectFields.ToArray();
                    break;
                // Steps are requested with both their activity and project object ids, so a step
                // can be tied back to its activity without another read.
                case "ReadActivitySteps":
                    var readActivitySteps = readItemsRequestObject as ReadActivitySteps;
                    var selectActivityStepFields = new List<ActivityStepFieldType>();
                    selectActivityStepFields.Add(ActivityStepFieldType.ActivityObjectId);
                    selectActivityStepFields.Add(ActivityStepFieldType.WeightPercent);
                    selectActivityStepFields.Add(ActivityStepFieldType.CompleteFlag);
                    selectActivityStepFields.Add(ActivityStepFieldType.Name);
                    selectActivityStepFields.Add(ActivityStepFieldType.ProjectObjectId);
                    // Approval, ownership and performer are returned as a date and user object
                    // ids, not as names, so showing who approved or performed a step needs a
                    // separate users read.
                    selectActivityStepFields.Add(ActivityStepFieldType.ApproveDate);
                    selectActivityStepFields.Add(ActivityStepFieldType.ApprovedByUserObjectId);
                    selectActivityStepFields.Add(ActivityStepFieldType.ObjectId);
                    selectActivityStepFields.Add(ActivityStepFieldType.CompleteFlag);
                    selectActivityStepFields.Add(ActivityStepFieldType.OwnerUserObjectId);
                    // ResourceObjectId links a step to a resource, alongside the user ids above.
                    selectActivityStepFields.Add(ActivityStepFieldType.ResourceObjectId);
                    selectActivityStepFields.Add(ActivityStepFieldType.PerformedByUserObjectId);
                    readActivitySteps.Field = selectActivityStepFields.ToArray();
                    break;
                // This is the widest selection, covering the primary resource, actual and
                // remaining values, dates and check-out state of each activity.
                case "ReadActivities":
                    var readActivities = readItemsRequestObject as ReadActivities;
                    var selectFields = new List<ActivityFieldType>();
                    selectFields.Add(ActivityFieldType.Code);
                    selectFields.Add(ActivityFieldType.BCWPUnits);
                    // Progress is read as PhysicalPercentComplete and BCWPUnits, together with the
                    // workflow reporting percentage further down.
                    selectFields.Add(ActivityFieldType.PhysicalPercentComplete);
                    selectFields.Add(ActivityFieldType.DurationType);
                    selectFields.Add(ActivityFieldType.AnticipatedStartDate);
                    selectFields.Add(ActivityFieldType.AnticipatedFinishDate);
                    selectFields.Add(ActivityFieldType.WorkflowPercentReportingComplete);
                    selectFields.Add(ActivityFieldType.CheckOutStatus);
                    selectFields.Add(ActivityFieldType.CheckOutProjectObjectId);
                    selectFields.Add(ActivityFieldType.CheckOutUserIdLastComputed);
                    // ObjectId is requested next to the readable ID and Name so results can be
                    // matched against the ActivityObjectId values selected in the step, note, code
                    // assignment, owner, resource assignment and timesheet cases.
                    selectFields.Add(ActivityFieldType.ID);
                    selectFields.Add(ActivityFieldType.ObjectId);
                    selectFields.Add(ActivityFieldType.Name);
                    selectFields.Add(ActivityFieldType.AtCompletionUnits);
                    // The primary resource is described by its object id, role, cost, estimated
                    // units, maximum units per time, curve, account and unit of measure; its Id
                    // and Name are added at the end of the list.
                    selectFields.Add(ActivityFieldType.PrimaryResourceObjectId);
                    selectFields.Add(ActivityFieldType.PrimaryResourceRoleObjectId);
                    selectFields.Add(ActivityFieldType.PrimaryResourceCost);
                    selectFields.Add(ActivityFieldType.PrimaryResourceEstimatedUnits);
                    selectFields.Add(ActivityFieldType.PrimaryResourceMaximumUnitsPerTime);
                    selectFields.Add(ActivityFieldType.PrimaryResourceCurveObjectId);
                    selectFields.Add(ActivityFieldType.PrimaryResourceAccountObjectId);
                    selectFields.Add(ActivityFieldType.PrimaryResourceUnitOfMeasureObjectId);
                    selectFields.Add(ActivityFieldType.ActualDuration);
                    selectFields.Add(ActivityFieldType.AccountId);
                    selectFields.Add(ActivityFieldType.PlannedFinishDate);
                    selectFields.Add(ActivityFieldType.ActualStartDate);
                    selectFields.Add(ActivityFieldType.ActualFinishDate);
                    // Actual values are selected as cost and units for labor, but only as units
                    // for non-labor. Remaining values are selected as both cost and units for
                    // labor and for non-labor.
                    selectFields.Add(ActivityFieldType.ActualNonLaborUnits);
                    selectFields.Add(ActivityFieldType.ActualLaborCost);
                    selectFields.Add(ActivityFieldType.ActualStartDate);
                    selectFields.Add(ActivityFieldType.ActualLaborUnits);
                    selectFields.Add(ActivityFieldType.RemainingLaborCost);
                    selectFields.Add(ActivityFieldType.RemainingLaborUnits);
                    selectFields.Add(ActivityFieldType.RemainingNonLaborCost);
                    selectFields.Add(ActivityFieldType.RemainingNonLaborUnits);
                    selectFields.Add(ActivityFieldType.ParentObjectId);
                    selectFields.Add(ActivityFieldType.ProjectObjectId);
                    selectFields.Add(ActivityFieldType.StatusCode);
                    // With PrimaryResourceId and PrimaryResourceName in the result, an activity's
                    // primary resource can be shown without a ReadResources call.
                    selectFields.Add(ActivityFieldType.PrimaryResourceId);
                    selectFields.Add(ActivityFieldType.PrimaryResourceName);
                    readActivities.Field = selectFields.ToArray();
                    break;
                // Notes come back with the topic's object id and name and the activity's ID and
                // name, so a note can be shown without reading its topic or activity.
                case "ReadActivityNotes":
                    var readActivityNotes = readItemsRequestObject as ReadActivityNotes;
                    var selectActivityNoteFields = new List<ActivityNoteFieldType>();
                    selectActivityNoteFields.Add(ActivityNoteFieldType.Note);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ActivityObjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ProjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ObjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ProjectObjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.NotebookTopicObjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.UserObjectId);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.NotebookTopicName);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ActivityID);
                    selectActivityNoteFields.Add(ActivityNoteFieldType.ActivityName);
                    readActivityNotes.Field = selectActivityNoteFields.ToArray();
                    break;
                // ObjectId and Name correspond to NotebookTopicObjectId and NotebookTopicName in
                // the note selection above. ProjectObjectId and SequenceNumber are returned along
                // with them.
                case "ReadNotebookTopics":
                    var readNoteBookTopics = readItemsRequestObject as ReadNotebookTopics;
                    var selectNoteBookTopicFields = new List<NotebookTopicFieldType>();
                    selectNoteBookTopicFields.Add(NotebookTopicFieldType.ProjectObjectId);
                    selectNoteBookTopicFields.Add(NotebookTopicFieldType.SequenceNumber);
                    selectNoteBookTopicFields.Add(NotebookTopicFieldType.ObjectId);
                    selectNoteBookTopicFields.Add(NotebookTopicFieldType.Name);
                    readNoteBookTopics.Field = selectNoteBookTopicFields.ToArray();
                    break;
                // One request covers values attached to any owner kind, so every owner object id
                // column is requested together with the value, cost and code columns.
                case "ReadUDFValues":
                    var readUDFValues = readItemsRequestObject as ReadUDFValues;
                    var selectUDFValueFields = new List<UDFValueFieldType>();
                    selectUDFValueFields.Add(UDFValueFieldType.FieldID);
                    selectUDFValueFields.Add(UDFValueFieldType.CalendarObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ProjectObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ActivityObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.WBSObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ResourceObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.RoleObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ExpenseCategoryObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ActivityStepObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ResourceAssignmentObjectId);
                    selectUDFValueFields.Add(UDFValueFieldType.ExpenseItemObjectId);
                    // Cost, FieldValue and UDFCodeObjectId are requested together, so a value can
                    // be read from whichever of these columns carries it.
                    selectUDFValueFields.Add(UDFValueFieldType.Cost);
                    selectUDFValueFields.Add(UDFValueFieldType.FieldValue);
                    selectUDFValueFields.Add(UDFValueFieldType.UDFCodeObjectId);
                    readUDFValues.Field = selectUDFValueFields.ToArray();
                    break;
                // UDFTypeObjectId ties each code to its user-defined field type. ParentObjectId
                // and SequenceNumber place the code within that type's list, and Value,
                // Description and Color give its content.
                case "ReadUDFCodes":
                    var readUDFCodes = readItemsRequestObject as ReadUDFCodes;
                    var selectUDFCodeFields = new List<UDFCodeFieldType>();
                    selectUDFCodeFields.Add(UDFCodeFieldType.UDFTypeObjectId);
                    selectUDFCodeFields.Add(UDFCodeFieldType.Color);
                    selectUDFCodeFields.Add(UDFCodeFieldType.ParentObjectId);
                    selectUDFCodeFields.Add(UDFCodeFieldType.SequenceNumber);
                    selectUDFCodeFields.Add(UDFCodeFieldType.ObjectId);
                    selectUDFCodeFields.Add(UDFCodeFieldType.Description);
                    selectUDFCodeFields.Add(UDFCodeFieldType.Value);
                    readUDFCodes.Field = selectUDFCodeFields.ToArray();
                    break;
                // Each assignment carries the code type's object id and name and the code's object
                // id, name and value. Results can therefore be compared with the comma-separated
                // code type ids held in Constants without reading the code types first.
                case "ReadActivityCodeAssignments":
                    var readActivityCodeAssignments = readItemsRequestObject as ReadActivityCodeAssignments;
                    var selectActivityCodeAssignmentFields = new List<ActivityCodeAssignmentFieldType>();
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityCodeTypeObjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityCodeName);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityCodeObjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ProjectObjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.WBSObjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ProjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ObjectId);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityCodeTypeName);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityObjectId);
                    // IsPrimary is requested so a caller can tell the primary assignment apart
                    // from others on the same activity.
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.IsPrimary);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityCodeValue);
                    selectActivityCodeAssignmentFields.Add(ActivityCodeAssignmentFieldType.ActivityId);
                    readActivityCodeAssignments.Field = selectActivityCodeAssignmentFields.ToArray();
                    break;
                // ActivityCodeTypeObjectId, ParentObjectId and SequenceNumber place a code within
                // its type and order. CodeValue, Description, Name and Color give its content, and
                // ProjectObjectId ties it to a project.
                case "ReadActivityCodes":
                    var readActivityCodes = readItemsRequestObject as ReadActivityCodes;
                    var selectActivityCodeFields = new List<ActivityCodeFieldType>();
                    selectActivityCodeFields.Add(ActivityCodeFieldType.ActivityCodeTypeObjectId);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.ParentObjectId);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.CodeValue);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.Description);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.ObjectId);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.SequenceNumber);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.ProjectObjectId);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.ID);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.Name);
                    selectActivityCodeFields.Add(ActivityCodeFieldType.Color);
                    readActivityCodes.Field = selectActivityCodeFields.ToArray();
                    break;
                // Owners are requested with both the type names and the type object ids, plus the
                // user object id, display text and creation date.
                case "ReadActivityOwners":
                    var readActivityOwners = readItemsRequestObject as ReadActivityOwners;
                    var selectActivityOwnerFields = new List<ActivityOwnerFieldType>();
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.ActivityObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.ObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.ProjectObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.OwnerTypeName);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.OwnerTypeObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.ActivityOwnerTypeName);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.ActivityOwnerTypeObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.DisplayText);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.UserObjectId);
                    selectActivityOwnerFields.Add(ActivityOwnerFieldType.CreateDate);
                    readActivityOwners.Field = selectActivityOwnerFields.ToArray();
                    break;
                // An assignment's own ObjectId is not among these seven fields, so results
                // identify an assignment only through its activity, step, resource and role ids.
                case "ReadResourceAssignments":
                    var readResourceAssignments = readItemsRequestObject as ReadResourceAssignments;
                    var selectResourceAssignmentFields = new List<ResourceAssignmentFieldType>();
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.ActivityObjectId);
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.ProjectId);
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.ActivityStepObjectId);
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.ResourceObjectId);
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.RoleObjectId);
                    // RemainingUnits and RemainingOvertimeUnits are the only quantities requested
                    // for an assignment.
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.RemainingUnits);
                    selectResourceAssignmentFields.Add(ResourceAssignmentFieldType.RemainingOvertimeUnits);
                    readResourceAssignments.Field = selectResourceAssignmentFields.ToArray();
                    break;
                // Resources are requested with Id, Name and EmployeeId, plus the object ids of the
                // parent resource, cost account, role and curve.
                case "ReadResources":
                    var readResources = readItemsRequestObject as ReadResources;
                    var selectResourceFields = new List<ResourceFieldType>();
                    selectResourceFields.Add(ResourceFieldType.EmployeeId);
                    selectResourceFields.Add(ResourceFieldType.ObjectId);
                    selectResourceFields.Add(ResourceFieldType.Id);
                    selectResourceFields.Add(ResourceFieldType.Name);
                    selectResourceFields.Add(ResourceFieldType.ParentObjectId);
                    selectResourceFields.Add(ResourceFieldType.CostAccountObjectId);
                    selectResourceFields.Add(ResourceFieldType.RoleObjectId);
                    selectResourceFields.Add(ResourceFieldType.CurveObjectId);
                    readResources.Field = selectResourceFields.ToArray();
                    break;
                // Timesheets are requested with IsReadOnly and EndDate next to the activity,
                // resource and remaining-hours fields.
                case "ReadTimesheets":
                    var readTimesheets = readItemsRequestObject as ReadTimesheets;
                    var selectTimesheetFields = new List<TimesheetFieldType>();
                    selectTimesheetFields.Add(TimesheetFieldType.IsReadOnly);
                    selectTimesheetFields.Add(TimesheetFieldType.EndDate);
                    selectTimesheetFields.Add(TimesheetFieldType.ObjectId);
                    selectTimesheetFields.Add(TimesheetFieldType.ActivityObjectId);
                    selectTimesheetFields.Add(TimesheetFieldType.ActivityId);
                    selectTimesheetFields.Add(TimesheetFieldType.RemainingHours);
                    selectTimesheetFields.Add(TimesheetFieldType.ResourceName);
                    selectTimesheetFields.Add(TimesheetFieldType.ResourceObjectId);
                    readTimesheets.Field = selectTimesheetFields.ToArray();
                    break;
                // Only Name and ObjectId are requested for a code type, which is enough to map
                // between a type's name and its id.
                case "ReadActivityCodeTypes":
                    var readActivityCodeTypes = readItemsRequestObject as ReadActivityCodeTypes;
                    var selectActivityCodeTypeFields = new List<ActivityCodeTypeFieldType>();
                    selectActivityCodeTypeFields.Add(ActivityCodeTypeFieldType.Name);
                    selectActivityCodeTypeFields.Add(ActivityCodeTypeFieldType.ObjectId);
                    readActivityCodeTypes.Field = selectActivityCodeTypeFields.ToArray();
                    break;
            }

            // The null check returns default(T) in place of a conversion.
            if (readItemsRequestObject == null)
            {
                // Activator.CreateInstance returns null when T is a Nullable<> type, and that is
                // how this branch is reached; default(T) is then null as well.
                return default(T);
            }

            // The object already is a T, so ChangeType hands it back unchanged.
            return (T)Convert.ChangeType(readItemsRequestObject, typeof(T));
        }

        /// <summary>
        /// T must be a WSE proxy type; the credentials supply the base URL, the user name and the
        /// password.
        /// </summary>
        internal static T CreateServiceProxy<T>(PrimaveraCredentials credentials)
        {
            // The proxy comes back typed as WebServicesClientProtocol, and the cast below restores
            // the concrete proxy type T.
            var proxy = SetSecurityCredentials(typeof(T), credentials);
            if (proxy == null)
            {
                return default(T);
            }

            // Convert.ChangeType returns the object unchanged when it already is of type T, so no
            // IConvertible implementation is needed on the proxy.
            return (T)Convert.ChangeType(proxy, typeof(T));
        }

        /// <summary>
        /// Builds a fresh proxy of the given type for every call, with the endpoint, the user name
        /// token and the policy already applied.
        /// </summary>
        private static WebServicesClientProtocol SetSecurityCredentials(Type serviceType, PrimaveraCredentials credentials)
        {
            // A null credentials argument throws NullReferenceException here, before any proxy is
            // created.
            string username = credentials.Username;
            // The three values are read once and reused for both the token and the policy
            // assertion below.
            string password = credentials.Password;
            string url = credentials.Url;

            // With PasswordOption.SendPlainText the password travels in the token as written, not
            // as a digest. Keeping it readable in transit depends on the scheme of the configured
            // Url.
            UsernameToken token = new UsernameToken(username, password, PasswordOption.SendPlainText);

            // serviceType must derive from WebServicesClientProtocol, or the cast throws
            // InvalidCastException. Passing true to CreateInstance allows a non-public
            // parameterless constructor to be used.
            WebServicesClientProtocol proxy = ((WebServicesClientProtocol)(Activator.CreateInstance(serviceType, true)));
            // The endpoint is the configured base URL with the proxy type name appended after its
            // last three characters are dropped; for a type named "XyzAbc" the address is Url +
            // "Xyz". Nothing is inserted between the two, so the configured Url must already end
            // with the path separator. A type name shorter than three characters throws
            // ArgumentOutOfRangeException.
            proxy.Url = url + serviceType.Name.Substring(0, serviceType.Name.Length - 3);
            // The token is attached to this proxy instance only, so proxies built with different
            // credentials do not share a login.
            proxy.SetClientCredential(token);

            // The policy repeats the same user name and password in a UTClientAssertion. SetPolicy
            // then replaces whatever policy the proxy carried before, so the token set above and
            // this assertion must stay consistent.
            var policy = new Policy();
            UTClientAssertion assertion = new UTClientAssertion();
            assertion.username = username;
            assertion.password = password;
            // The policy holds this single assertion.
            policy.Assertions.Add(assertion);
            proxy.SetPolicy(policy);
            // Messages are sent as ordinary SOAP XML, not MTOM-encoded.
            proxy.RequireMtom = false;

            // The caller owns the returned proxy; nothing here keeps a reference to it.
            return proxy;
        }
    }
}
