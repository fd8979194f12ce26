/*
 * Exposes P6 web-service and database operations as attribute-tagged API methods, grouped into
 * nested helper classes that each inherit P6Helper and its Credentials field. Most web-service
 * methods share one flow: create a typed service stub from the credentials, take a read request
 * from ReadBasicItems, set its Filter text, call the service, and wrap each returned stub object
 * in a P6Classes type. Read methods catch exceptions and return whatever list or null they hold at
 * that point. Write methods return either a bool or an exception message, where an empty string
 * means no exception occurred. Helpers call one another by constructing a sibling helper with the
 * same credentials, and the team member operations write through Model.DBOperation instead of the
 * web service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Primavera.Proxies;
using ElbeRix.Flow.Connector.Primavera.P6Classes;
using P6WSStubs;
using System.Web.Services.Protocols;

namespace ElbeRix.Flow.Connector.Primavera
{
    /// <summary>
    /// DisplayName from System.ComponentModel gives this group its user-facing label. Every nested
    /// helper below derives from this class, so each one shares the protected Credentials field and
    /// the internal UpdateUDFValueForActivity method, and each can construct its siblings from the
    /// same credentials object.
    /// </summary>
    [DisplayName("P6")]
    public class P6Helper
    {

        #region ItemDefinition
        /// <summary>
        /// Credentials used for all service requests. Provided to constructor of the class.
        /// </summary>
        protected PrimaveraCredentials Credentials;
        /// <summary>
        /// Instantiate Primavera helper with Primavera credentials.
        /// </summary>
        /// <param name="credentials"></param>
        public P6Helper(PrimaveraCredentials credentials)
        {
            // The reference is kept as given and is passed unchanged to every service stub, every
            // DBOperation and every sibling helper this instance creates.
            Credentials = credentials;
        }

        /// <summary>
        /// Tests credentials against Primavera.
        /// </summary>
        /// <returns>Returns true if the credentials are working, false otherwise</returns>
        public bool TestCredentials()
        {
            // Success is judged only by whether stub creation and the ReadUsers call complete
            // without throwing. The fixed Filter text keeps the request narrow, and the returned
            // users are never inspected.
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.User.UserServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.User.ReadUsers>.Instance;
                    read.Filter = "xyz";
                    service.ReadUsers(read);
                }
                // Reached only when nothing above threw, so an empty ReadUsers result still counts
                // as working credentials.
                return true;
            }
            catch
            {
                // Every exception maps to false, whatever its cause, including a bad Url, rejected
                // credentials or a malformed filter reply.
                return false;
            }
        }

        /// <summary>
        /// Reads resources without setting a Filter, so the result is whatever the default read
        /// request from ReadBasicItems returns, each wrapped in a P6Resource.
        /// </summary>
        [DisplayName("Get resources")]
        [HasSideEffects(false)]
        [ApiMethod]
        public List<P6Classes.P6Resource> GetResources()
        {
            var list = new List<P6Classes.P6Resource>();
            // The catch below has no body, so a failure in the service call or in a P6Resource
            // constructor still returns a list rather than throwing.
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.Resource.ResourceServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.Resource.ReadResources>.Instance;
                    foreach (var item in service.ReadResources(read))
                    {
                        list.Add(new P6Classes.P6Resource(item));
                    }
                }
            }
            catch (Exception)
            {
            }
            // On failure this list is empty or holds only the resources converted before the
            // exception.
            return list;
        }

        /// <summary>
        /// Reads notebook topics sorted by Name ascending. The caller's filter is passed to P6
        /// verbatim as the Filter text, so it must use P6 filter syntax.
        /// </summary>
        [DisplayName("Get notebook topic")]
        [HasSideEffects(false)]
        [ApiMethod]
        public List<P6Classes.P6NotebookTopic> GetNotebookTopic([ParameterDisplayName("Filter")] string filter)
        {
            var list = new List<P6Classes.P6NotebookTopic>();
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.NotebookTopic.NotebookTopicServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.NotebookTopic.ReadNotebookTopics>.Instance;
                    // Ordering is set on every call, whether or not a filter is given.
                    read.OrderBy = "Name asc";
                    // An empty filter leaves Filter unset, so all topics are read. A null filter
                    // is not equal to "" and is therefore assigned as Filter.
                    if (filter != "")
                    {
                        read.Filter = filter;
                    }
                    foreach (var item in service.ReadNotebookTopics(read))
                    {
                        list.Add(new P6Classes.P6NotebookTopic(item));
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Responsible persons are the activity codes whose CodeTypeObjectId is in the list held by
        /// Constants.RESPONSIBLE_PERSON_CodeTypeObjectIds.
        /// </summary>
        [DisplayName("Get responsible persons")]
        [HasSideEffects(false)]
        [ApiMethod]
        public List<P6Classes.P6ActivityCode> GetResponsiblePersons()
        {
            var list = new List<P6Classes.P6ActivityCode>();
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.ActivityCode.ActivityCodeServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityCode.ReadActivityCodes>.Instance;
                    // The constant is inserted verbatim inside the parentheses, so it must be a
                    // comma-separated list of numbers. For example, a value of 12,15 yields
                    // CodeTypeObjectId IN (12,15).
                    read.Filter = String.Format("CodeTypeObjectId IN ({0})", Constants.RESPONSIBLE_PERSON_CodeTypeObjectIds);
                    foreach (var item in service.ReadActivityCodes(read))
                    {
                        list.Add(new P6Classes.P6ActivityCode(item));
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Uses the same constant as GetResponsiblePersons, but matches it against the ObjectId of
        /// code types. Together the two methods return the responsible-person groups and the codes
        /// inside them.
        /// </summary>
        [DisplayName("Get responsible persons groups")]
        [HasSideEffects(false)]
        [ApiMethod]
        public List<P6Classes.P6ActivityCodeType> GetResponsiblePersonsGroups()
        {
            var list = new List<P6Classes.P6ActivityCodeType>();
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.ActivityCodeType.ActivityCodeTypeServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityCodeType.ReadActivityCodeTypes>.Instance;
                    read.Filter = String.Format("ObjectId IN ({0})", Constants.RESPONSIBLE_PERSON_CodeTypeObjectIds);
                    foreach (var item in service.ReadActivityCodeTypes(read))
                    {
                        list.Add(new P6Classes.P6ActivityCodeType(item));
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Keeps exactly one UDF value of the given type in step with udfValue for one activity. If
        /// one record exists, it is deleted when the value counts as empty and updated otherwise.
        /// If no record exists and the value is non-empty, one is created. If there are two or more
        /// records, or none with an empty value, nothing is written. It returns "" on success or
        /// the exception message, which the UpdateActivity overloads concatenate.
        /// </summary>
        internal string UpdateUDFValueForActivity(string activityObjectId, string udfValue, int udfTypeObjectId, bool isTextField)
        {
            var toReturn = "";
            // The text "0" is treated like an empty value even for text fields. For example, a PO
            // number of "0" deletes the stored record. A null udfValue counts as non-empty.
            bool isValueOrEmpty = udfValue=="" || udfValue == "0";
            try
            {
                using (var service = Service<P6WSStubs.Ws.P6.UDFValue.UDFValueServiceWse>.CreateInstance(Credentials))
                {
                    var read = ReadBasicItems<P6WSStubs.Ws.P6.UDFValue.ReadUDFValues>.Instance;
                    // Both ids are inserted as-is into the filter, so activityObjectId must be
                    // numeric text for the query and the later int.Parse calls to succeed.
                    read.Filter = string.Format("ForeignObjectId={0} and UDFTypeObjectId={1}", activityObjectId, udfTypeObjectId);
                    var udfvalue = service.ReadUDFValues(read);
                    // Only a single match is changed. Two or more matches skip both this branch
                    // and the create branch below.
                    if (udfvalue.Length == 1)
                    {
                        // Deletion is keyed by foreign object id plus UDF type id, not by the
                        // record's own ObjectId.
                        if (isValueOrEmpty)
                        {
                            var deb = new P6WSStubs.Ws.P6.UDFValue.DeleteUDFValuesObjectId[1];
                            var del = new P6WSStubs.Ws.P6.UDFValue.DeleteUDFValuesObjectId();
                            // int.Parse throws FormatException for non-numeric ids. The catch
                            // below turns that into the returned message, after no write has
                            // happened.
                            del.ForeignObjectId = int.Parse(activityObjectId);
                            del.UDFTypeObjectId = udfTypeObjectId;
                            deb[0] = del;
                            service.DeleteUDFValues(deb);
                        }
                        else
                        {
                            // Text fields store the string directly. Otherwise the value goes into
                            // the Integer member.
                            if (isTextField)
                            {
                                udfvalue[0].Text = udfValue;
                            }
                            else
                            {
                                // For example, "12" becomes Integer 12, while "1.5" makes
                                // int.Parse throw and the method returns the exception message
                                // instead of updating.
                                udfvalue[0].Integer=new int?(int.Parse(udfValue));
                            }
                            // The whole array read above is sent back, with its only element
                            // modified in place.
                            service.UpdateUDFValues(udfvalue);
                        }
                    }
                    else if (udfvalue.Length == 0 && !isValueOrEmpty)
                    {
                        var udf = new P6WSStubs.Ws.P6.UDFValue.UDFValue();
                        if (isTextField)
                        {
                            udf.Text = udfValue;
                        }
                        else
                        {
                            udf.Integer = new int?(int.Parse(udfValue));
                        }
                        udf.UDFTypeTitle = Constants.PO_NUMBER_UDFTypeTitle;
                        udf.ForeignObjectId = int.Parse(activityObjectId);
                        // Value-type members of these generated stubs follow the XmlSerializer
                        // convention, where a companion Specified flag must be true or the member
                        // is omitted from the request.
                        udf.ForeignObjectIdSpecified = true;
                        udf.UDFTypeObjectId = udfTypeObjectId;
                        udf.UDFTypeObjectIdSpecified = true;
                        P6WSStubs.Ws.P6.UDFValue.UDFValue[] udfObj = new P6WSStubs.Ws.P6.UDFValue.UDFValue[1];
                        udfObj[0] = udf;
                        service.CreateUDFValues(udfObj);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message replaces the empty result, so callers detect failure only through a
                // non-empty string.
                toReturn = ex.Message;
            }
            return toReturn;
        }

        /// <summary>
        /// Reads, searches and updates activities. Several members are overloads of GetActivities
        /// and UpdateActivity that differ only in their parameter lists, and the API host tells
        /// them apart by DisplayName.
        /// </summary>
        [DisplayName("Activities")]
        public class Activities : P6Helper
        {
            public Activities(PrimaveraCredentials credentials) : base(credentials) { }

            /// <summary>
            /// Builds a P6 filter by joining the optional criteria with " and " and then reads
            /// through GetActivitiesByFilter with additional information. There is no try block
            /// here, so statuses must not be null, because Count is read directly. Empty strings
            /// and a non-positive resource id skip their criteria.
            /// </summary>
            [DisplayName("Get activities by resource id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivities([ParameterDisplayName("Statuses")] List<P6Classes.P6ActivityStatus> statuses, [ParameterDisplayName("Resource id")][ParameterPattern(@"{.*}$|^\d*$")] int resourceId, [ParameterDisplayName("Project name")] string projectName, [ParameterDisplayName("Project id")] string projectId, [ParameterDisplayName("Activity name")] string activityName, [ParameterDisplayName("Date from")] string dateFrom, [ParameterDisplayName("Date to")] string dateTo)
            {
                var filter = "";
                // For example, statuses whose StatusValue values are A and B produce "Status in
                // (A,B)". The values are joined without quotes.
                if (statuses.Count > 0)
                {
                    var statusValuesFilter = String.Format("({0})", String.Join(",", statuses.ConvertAll(new Converter<P6Classes.P6ActivityStatus,string>((a) => { return a.StatusValue; } ))));
                    filter += String.Format("Status in {0}", statusValuesFilter);
                }
                
                // A resource id of 0 or less adds no clause. A resource with no assignments also
                // adds no ObjectId clause, so the result is then not narrowed by resource.
                if (resourceId > 0)
                {
                    // This is one extra service call. Its own catch means a failure there yields
                    // an empty list rather than an exception here.
                    var activities =  this.GetActivitiesForResource(resourceId);
                    if (activities.Count > 0)
                    {
                        // Each assignment contributes its ActivityObjectId. Duplicates are kept,
                        // so two assignments on activity 7 give "(7,7)".
                        var activityOids = String.Format("({0})", String.Join(",", activities.ConvertAll(new Converter<P6Classes.P6ResourceAssignment, string>((a) => { return a.ActivityObjectId.ToString(); }))));
                        if (filter=="")
                        {
                            filter += String.Format("ObjectId in {0}", activityOids);
                        }
                        else
                        {
                            filter += String.Format(" and ObjectId in {0}", activityOids);
                        }
                    }
                }


                // The text criteria are contains-matches using like '%value%'. Each checks whether
                // filter is still empty, so that only the first clause lacks the " and " prefix.
                if (projectName != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("ProjectName like '%{0}%'", projectName);
                    }
                    else
                    { 
                        filter += String.Format(" and ProjectName like '%{0}%'", projectName);
                    }
                }

                if (projectId != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("ProjectId like '%{0}%'", projectId);
                    }
                    else
                    {
                        filter += String.Format(" and ProjectId like '%{0}%'", projectId);
                    }
                }

                if (activityName != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("Name like '%{0}%'", activityName);
                    }
                    else
                    {
                        filter += String.Format(" and Name like '%{0}%'", activityName);
                    }
                }

                // Dates are passed as text into a CONVERT with style 120, so the caller must
                // supply them in the form that style expects. When this is the first clause it
                // begins with a space instead of "and".
                if (dateFrom != "")
                {
                    if (filter == "")
                        filter += String.Format(" CreateDate >= CONVERT(datetime,'{0}',120)", dateFrom);
                    else
                        filter += String.Format(" and CreateDate >= CONVERT(datetime,'{0}',120)", dateFrom);
                }

                if (dateTo != "")
                {
                    if (filter == "")
                        filter += String.Format(" CreateDate <= CONVERT(datetime,'{0}',120)", dateTo);
                    else
                        filter += String.Format(" and CreateDate <= CONVERT(datetime,'{0}',120)", dateTo);
                }


                // When no criteria apply, the filter is "", and GetActivitiesByFilter sets that
                // empty text as the Filter.
                return this.GetActivitiesByFilter(filter);
            }

            /// <summary>
            /// Same filter-building scheme as the resource-based overload, but the activity set
            /// comes from responsible-person code assignments, and the caller chooses whether
            /// additional information is loaded.
            /// </summary>
            [DisplayName("Get activities by responsible person id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivities([Optional][DefaultParameterValue(true)][ParameterDisplayName("Get additional information")][ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool getAdditionalInformation, [ParameterDisplayName("Status value")] string statusValue, [ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId, [ParameterDisplayName("Project name")] string projectName, [ParameterDisplayName("Project id")] string projectId, [ParameterDisplayName("Activity name")] string activityName, [ParameterDisplayName("Date from")] string dateFrom, [ParameterDisplayName("Date to")] string dateTo)
            {
                var filter = "";
                // "-1" is the marker for no status clause. Any other value becomes an exact,
                // quoted match, for example Status='Active'.
                if (statusValue != "-1")
                {
                    filter += String.Format("Status='{0}'", statusValue);
                }
                // The person id is matched as a code value. For example, id 42 finds assignments
                // with ActivityCodeValue='42' whose code type is in
                // Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds.
                if (responsiblePersonId > 0)
                {
                    var codesAssignmentsOwnersSteps = new P6Helper.CodesAssignmentsOwnersSteps(Credentials);
                    var codesAssignments = codesAssignmentsOwnersSteps.GetActivityCodeAssignments(Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds, responsiblePersonId.ToString());
                    // If the person has no assignments, no ObjectId clause is added and the
                    // remaining criteria alone decide the result.
                    if (codesAssignments.Count > 0)
                    {
                        var activityOids = String.Format("({0})", String.Join(",", codesAssignments.ConvertAll(new Converter<P6Classes.P6ActivityCodeAssignment, string>((a) => { return a.ActivityObjectId.ToString(); }))));
                        if (filter=="")
                        {
                            filter += String.Format("ObjectId in {0}", activityOids);
                        }
                        else
                        {
                            filter += String.Format(" and ObjectId in {0}", activityOids);
                        }
                    }
                }

                if (projectName != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("ProjectName like '%{0}%'", projectName);
                    }
                    else
                    {
                        filter += String.Format(" and ProjectName like '%{0}%'", projectName);
                    }
                }

                if (projectId != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("ProjectId like '%{0}%'", projectId);
                    }
                    else
                    {
                        filter += String.Format(" and ProjectId like '%{0}%'", projectId);
                    }
                }

                if (activityName != "")
                {
                    if (filter == "")
                    {
                        filter += String.Format("Name like '%{0}%'", activityName);
                    }
                    else
                    {
                        filter += String.Format(" and Name like '%{0}%'", activityName);
                    }
                }

                if (dateFrom != "")
                {
                    if (filter == "")
                        filter += String.Format(" CreateDate >= CONVERT(datetime,'{0}',120)", dateFrom);
                    else
                        filter += String.Format(" and CreateDate >= CONVERT(datetime,'{0}',120)", dateFrom);
                }

                if (dateTo != "")
                {
                    if (filter == "")
                        filter += String.Format(" CreateDate <= CONVERT(datetime,'{0}',120)", dateTo);
                    else
                        filter += String.Format(" and CreateDate <= CONVERT(datetime,'{0}',120)", dateTo);
                }

                // Unlike the resource overload, this one passes the caller's
                // getAdditionalInformation flag through.
                return this.GetActivitiesByFilter(filter, getAdditionalInformation);
            }

            [DisplayName("Get activities with additional information")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivities([ParameterDisplayName("Status value")] string statusValue, [ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId, [ParameterDisplayName("Project name")] string projectName, [ParameterDisplayName("Project id")] string projectId, [ParameterDisplayName("Activity name")] string activityName, [ParameterDisplayName("Date from")] string dateFrom, [ParameterDisplayName("Date to")] string dateTo)
            {
                // Fixes getAdditionalInformation to true and otherwise forwards every argument
                // unchanged.
                return this.GetActivities(true, statusValue, responsiblePersonId, projectName, projectId, activityName, dateFrom, dateTo);
            }

            [DisplayName("Get activity code assignments by responsible person")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityCodeAssignment> GetActivities([ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId)
            {
                // Returns the raw code assignments for the person instead of resolving them to
                // activities, so no activity read is made.
                var codesAssignmentsOwnersSteps = new P6Helper.CodesAssignmentsOwnersSteps(Credentials);
                return codesAssignmentsOwnersSteps.GetActivityCodeAssignments(Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds, responsiblePersonId.ToString());
            }

            [DisplayName("Get list of activities by responsible person id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<Model.TaskBasic> GetListOfActivities([ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId)
            {
                // Reads from the database through Model.DBOperation rather than the web service.
                // Empty project name, activity name and date mean those criteria are not given.
                var dataAccess = new Model.DBOperation(this.Credentials);
                return dataAccess.GetTasksBasic(Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds, responsiblePersonId, "", "", "");
            }

            [DisplayName("Get list of activities by responsible person id (extended)")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<Model.TaskBasic> GetListOfActivities([ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId, [ParameterDisplayName("Project name")] string projectName, [ParameterDisplayName("Activity name")] string activityName, [ParameterDisplayName("Date")] string date)
            {
                // Same query as the short overload, with the three text criteria supplied by the
                // caller.
                var dataAccess = new Model.DBOperation(this.Credentials);
                return dataAccess.GetTasksBasic(Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds, responsiblePersonId, projectName, activityName, date);
            }

            [DisplayName("Get list of projects")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<Model.ProjectBasic> GetListOfProjects([ParameterDisplayName("Responsible person id")][ParameterPattern(@"{.*}$|^\d*$")] int responsiblePersonId, [ParameterDisplayName("Project name")] string projectName, [ParameterDisplayName("Activity name")] string activityName, [ParameterDisplayName("Date")] string date)
            {
                // Uses the same code-type constant and criteria as GetListOfActivities, but asks
                // DBOperation for projects instead of tasks.
                var dataAccess = new Model.DBOperation(this.Credentials);
                return dataAccess.GetProjectsBasic(Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds, responsiblePersonId, projectName, activityName, date);
            }

            [DisplayName("Get activities by filter")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivitiesByFilter([ParameterDisplayName("Filter")] string filter)
            {
                // The short overload always requests additional information.
                return this.GetActivitiesByFilter(filter, true);
            }

            [DisplayName("Get activities by filter (extended)")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivitiesByFilter([ParameterDisplayName("Filter")] string filter, [ParameterDisplayName("Get additional information")][ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool getAdditionalInformation)
            {
                // Used by most activity queries in this class. The filter is sent verbatim, so it
                // must be valid P6 filter syntax.
                var list = new List<P6Classes.P6Activity>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = filter;
                        foreach (var item in service.ReadActivities(read))
                        {
                            // The flag and credentials are handed to each P6Activity as it is
                            // built from the stub.
                            list.Add(new P6Classes.P6Activity(item, getAdditionalInformation, Credentials));
                        }
                    }
                }
                catch (SoapException)
                {
                }
                catch (System.Exception)
                {
                }
                // SoapException and every other exception end here alike, returning the activities
                // converted so far.
                return list;
            }

            [DisplayName("Get activities by project object id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivitiesByProjectObjectId([ParameterDisplayName("Project object id")][ParameterPattern(@"{.*}$|^\d*$")] int projectObjectId)
            {
                // For example, project 100 gives the filter ProjectObjectId=100, read with
                // additional information.
                var filter = string.Format("ProjectObjectId={0}", projectObjectId.ToString());
                return this.GetActivitiesByFilter(filter);
            }

            /// <summary>
            /// Resolves each owner record to a full activity with one GetActivity call per record.
            /// That overload returns null when it finds no match or several, so the list can
            /// contain null entries.
            /// </summary>
            [DisplayName("Get activities for owner")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Activity> GetActivitiesForOwner([ParameterDisplayName("User id")][ParameterPattern(@"{.*}$|^\d*$")] int userId)
            {
                var list = new List<P6Classes.P6Activity>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityOwner.ActivityOwnerServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityOwner.ReadActivityOwners>.Instance;
                        read.Filter = string.Format("UserObjectId={0}", userId);
                        foreach (var item in service.ReadActivityOwners(read))
                        {
                            list.Add(GetActivity(item.ActivityObjectId.ToString(), true));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// ResourceId is compared as quoted text, for example ResourceId='5', whereas most
            /// other filters in this class use unquoted numbers.
            /// </summary>
            [DisplayName("Get activities for resource")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ResourceAssignment> GetActivitiesForResource([ParameterDisplayName("Resource id")][ParameterPattern(@"{.*}$|^\d*$")] int resourceId)
            {
                var list = new List<P6Classes.P6ResourceAssignment>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ResourceAssignment.ResourceAssignmentServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ResourceAssignment.ReadResourceAssignments>.Instance;
                        read.Filter = string.Format("ResourceId='{0}'", resourceId);
                        foreach (var item in service.ReadResourceAssignments(read))
                        {
                            list.Add(new P6Classes.P6ResourceAssignment(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// Returns null unless exactly one activity matches or when any exception occurs. This
            /// overload uses the P6Activity constructor that takes no additional-information flag.
            /// </summary>
            [DisplayName("Get activity by activity object id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6Classes.P6Activity GetActivity([ParameterDisplayName("Activity object id")] string activityObjectId)
            {
                P6Classes.P6Activity activity = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = string.Format("ObjectId={0}", activityObjectId);
                        var results = service.ReadActivities(read);
                        // Zero or multiple matches both leave activity null, so callers such as
                        // CreateActivityStep use null as "not found".
                        if (results.Length == 1)
                        {
                            activity = new P6Classes.P6Activity(results[0],this.Credentials);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return activity;
            }

            /// <summary>
            /// Same lookup as the short overload, but the caller's flag is passed to the P6Activity
            /// constructor.
            /// </summary>
            [DisplayName("Get activity by activity object id (extended)")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6Classes.P6Activity GetActivity([ParameterDisplayName("Activity object id")] string activityObjectId, [ParameterDisplayName("Get additional information")][ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool getAdditionalInformation)
            {
                P6Classes.P6Activity activity = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = "ObjectId=" + activityObjectId;
                        var results = service.ReadActivities(read);
                        if (results.Length == 1)
                        {
                            activity = new P6Classes.P6Activity(results[0], getAdditionalInformation, this.Credentials);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return activity;
            }

            /// <summary>
            /// Lists every code assignment attached to one activity, across all code types.
            /// </summary>
            [DisplayName("Get activity code assignments")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityCodeAssignment> GetActivityCodeAssignments([ParameterDisplayName("Activity object id")] string activityObjectId)
            {
                var list = new List<P6Classes.P6ActivityCodeAssignment>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignmentServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityCodeAssignment.ReadActivityCodeAssignments>.Instance;
                        read.Filter = string.Format("ActivityObjectId={0}", activityObjectId);
                        foreach (var item in service.ReadActivityCodeAssignments(read))
                        {
                            list.Add(new P6Classes.P6ActivityCodeAssignment(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// Lists the activity-owner records for one user without resolving them to activities.
            /// Compare GetActivitiesForOwner, which does resolve them.
            /// </summary>
            [DisplayName("Get activity owners for owner")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityOwner> GetActivityOwnersForOwner([ParameterDisplayName("User id")][ParameterPattern(@"{.*}$|^\d*$")] int userId)
            {
                var list = new List<P6Classes.P6ActivityOwner>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityOwner.ActivityOwnerServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityOwner.ReadActivityOwners>.Instance;
                        read.Filter = string.Format("UserObjectId={0}", userId);
                        foreach (var item in service.ReadActivityOwners(read))
                        {
                            list.Add(new P6Classes.P6ActivityOwner(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get activity statuses")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityStatus> GetActivityStatuses()
            {
                // Comes from P6Classes.P6ActivityStatus.GetAll, not from the service, so no
                // credentials are used.
                return P6Classes.P6ActivityStatus.GetAll();
            }

            [DisplayName("Update activity (review required)")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivity([ParameterDisplayName("Activity ObjectId")] string activityObjectId, [ParameterDisplayName("Name")] string name, [ParameterDisplayName("Status value")] string statusValue, [ParameterDisplayName("po number")] string poNumber, [ParameterDisplayName("dwg number")] string dwgNumber, [ParameterDisplayName("Comments")] string comments, [ParameterDisplayName("Remaining hours")][ParameterPattern(@"{.*}$|^\d*$")] int remainingHours, [ParameterDisplayName("Remaining duration")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double remainingDuration, [ParameterDisplayName("Start date")] DateTime startDate, [ParameterDisplayName("Finish date")] DateTime finishDate, [ParameterDisplayName("Expected finish date")] DateTime expectedFinishDate, [ParameterDisplayName("Actual labor units")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double actualLaborUnits, [ParameterDisplayName("Remaining labor units")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double remainingLaborUnits, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double percentComplete)
            {
                // Each DateTime argument converts implicitly to DateTime?, so the extended
                // overload always sees start, finish and expected finish as present and applies
                // all three.
                return this.UpdateActivity(activityObjectId, name, statusValue, poNumber, dwgNumber, comments, remainingHours, remainingDuration, startDate, finishDate, expectedFinishDate, actualLaborUnits, remainingLaborUnits, percentComplete, true);
            }

            /// <summary>
            /// Changes only status and name. Percent complete is withheld from the update when the
            /// owning project derives it from activity steps. The result is "" on success or the
            /// exception message.
            /// </summary>
            [DisplayName("Update activity")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivity([ParameterDisplayName("Activity ObjectId")] string activityObjectId, [ParameterDisplayName("Name")] string name, [ParameterDisplayName("Status value")] string statusValue)
            {
                var result = "";
                var resultCommentsUDF = "";
                var resultPONumberUDF = "";
                var resultDwgNumberUDF = "";
                var resultRemainingHoursUDF = "";
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = "ObjectId=" + activityObjectId;
                        var results = service.ReadActivities(read);
                        if (results.Length == 1)
                        {
                            var activity = results[0];
                            // Enum.Parse is case-sensitive by name and also accepts numeric text.
                            // An unknown value throws ArgumentException before anything is sent,
                            // and the catch returns its message.
                            activity.Status = (P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue);
                            activity.StatusSpecified = true;
                            activity.Name = name;
                            var projectHelper = new P6Helper.Projects(this.Credentials);
                            // A second service read. If GetProject returns null, reading the flag
                            // below throws and the message is returned without an update.
                            var project = projectHelper.GetProject(activity.ProjectObjectId);
                            if (project.ActivityPercentCompleteBasedOnActivitySteps == true)
                            {
                                // Clearing the Specified flag drops PercentComplete from the
                                // request, so the stored value remains the one P6 derives from
                                // steps.
                                activity.PercentCompleteSpecified = false;
                            }
                           
                            // The read array is sent back with its single element modified, which
                            // also resends the other fields as they were read.
                            var resultUpdateActivity = service.UpdateActivities(results);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result + resultCommentsUDF + resultPONumberUDF + resultDwgNumberUDF + resultRemainingHoursUDF;
            }

            /// <summary>
            /// Updates schedule, progress and four UDFs of one activity. The steps are read first
            /// to decide whether percent complete may be sent. The activity fields are then set
            /// according to the new status and written, and the UDFs change only if that write
            /// reports success. All messages are concatenated, so "" means no step failed.
            /// </summary>
            [DisplayName("Update activity (extended)")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivity([ParameterDisplayName("Activity ObjectId")]string activityObjectId, [ParameterDisplayName("Name")]string name, [ParameterDisplayName("Status value")]string statusValue, [ParameterDisplayName("po number")]string poNumber, [ParameterDisplayName("dwg number")]string dwgNumber, [ParameterDisplayName("Comments")]string comments, [ParameterDisplayName("Remaining hours")][ParameterPattern(@"{.*}$|^\d*$")] int remainingHours, [ParameterDisplayName("Remaining duration")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double remainingDuration, [ParameterDisplayName("Start date")]DateTime? startDate, [ParameterDisplayName("Finish date")]DateTime? finishDate, [ParameterDisplayName("Expected finish date")]DateTime? expectedFinishDate, [ParameterDisplayName("Actual labor units")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double actualLaborUnits, [ParameterDisplayName("Remaining labor units")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double remainingLaborUnits, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double percentComplete, [ParameterDisplayName("Review required")][ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool reviewRequired = true)
            {
                var result = "";
                var resultCommentsUDF = "";
                var resultPONumberUDF = "";
                var resultDwgNumberUDF = "";
                var resultRemainingHoursUDF = "";
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var activityStepsHelper = new P6Helper.CodesAssignmentsOwnersSteps(this.Credentials);
                        // If this read fails it returns an empty list, and percent complete is
                        // then treated as settable.
                        var allActivitySteps = activityStepsHelper.GetActivityStepsByActivityObjectId(activityObjectId);

                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = "ObjectId=" + activityObjectId;
                        var results = service.ReadActivities(read);
                        if (results.Length == 1)
                        {
                            // Enum.Parse throws for an unknown status before any write, and the
                            // catch turns that into the returned message.
                            results[0].Status = (P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue);
                            results[0].StatusSpecified = true;
                            results[0].Name = name;
                            // Always overwritten from the argument first. The InProgress branch
                            // below replaces it with a value computed from the dates.
                            results[0].RemainingDuration = new double?(remainingDuration);
                            if (startDate.HasValue)
                            {
                                results[0].StartDate = startDate.Value;
                                results[0].StartDateSpecified = true;
                            }
                            // For NotStarted activities, a given finish date is applied as-is. For
                            // statuses other than NotStarted and InProgress, the finish date is
                            // left unchanged.
                            if((P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue) == P6WSStubs.Ws.P6.Activity.ActivityStatus.NotStarted)
                            {
                                if (finishDate.HasValue)
                                {
                                    results[0].FinishDate = finishDate.Value;
                                    results[0].FinishDateSpecified = true;
                                }
                            }
                            else if ((P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue) == P6WSStubs.Ws.P6.Activity.ActivityStatus.InProgress)
                            {
                                // Missing dates fall back to the activity's stored values, so the
                                // duration is always computed from a concrete range.
                                var newStartDate = startDate ?? results[0].StartDate;
                                var newFinishDate = finishDate ?? results[0].FinishDate;
                                results[0].FinishDate = newFinishDate;
                                results[0].FinishDateSpecified = true;
                                // The business-day count is multiplied by 8. For example, if
                                // Helper.GetBusinessDays returns 5, RemainingDuration becomes 40.
                                results[0].RemainingDuration = new double?(Helper.GetBusinessDays(newStartDate, newFinishDate) * 8);
                                results[0].RemainingDurationSpecified = true;
                            }
                            results[0].ActualLaborUnits = actualLaborUnits;
                            results[0].ActualLaborUnitsSpecified = true;
                            results[0].RemainingLaborUnits = remainingLaborUnits;
                            results[0].RemainingLaborUnitsSpecified = true;
                            results[0].PercentComplete = percentComplete;
                            // Percent complete is sent only for activities without steps. With one
                            // or more steps, the value is assigned but not serialized.
                            results[0].PercentCompleteSpecified = (allActivitySteps.Count == 0);
                            // Uses local server time from DateTime.Now.
                            results[0].LastUpdateDate = new DateTime?(DateTime.Now);
                            results[0].LastUpdateDateSpecified = true;
                            if (expectedFinishDate.HasValue)
                            {
                                results[0].ExpectedFinishDate = new DateTime?(expectedFinishDate.Value);
                                results[0].ExpectedFinishDateSpecified = true;
                            }
                            var resultUpdateActivity = service.UpdateActivities(results);
                            // When P6 reports Return as false, no UDF is touched and the result
                            // stays empty.
                            if (resultUpdateActivity.Return)
                            {
                                // Each UDF update opens its own service call. A failure in one
                                // does not stop the next, because each returns its message rather
                                // than throwing.
                                resultPONumberUDF = this.UpdateUDFValueForActivity(activityObjectId, poNumber, Constants.PO_NUMBER_UDFTypeObjectId, true);
                                resultDwgNumberUDF = this.UpdateUDFValueForActivity(activityObjectId, dwgNumber, Constants.DWG_NUMBER_UDFTypeObjectId, true);
                                resultCommentsUDF = this.UpdateUDFValueForActivity(activityObjectId, comments, Constants.COMMENTS_UDFTypeObjectId, true);
                                // The int is sent as text to a numeric UDF. Because 0 becomes "0",
                                // a remaining-hours value of 0 deletes the stored UDF rather than
                                // writing zero.
                                resultRemainingHoursUDF = this.UpdateUDFValueForActivity(activityObjectId, remainingHours.ToString(), Constants.REMAINING_HOURS_UDFTypeObjectId,false);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                // Messages are joined with no separator, in PO, DWG, comments, remaining-hours
                // order.
                return result + resultPONumberUDF + resultDwgNumberUDF + resultCommentsUDF + resultRemainingHoursUDF;
            }

            /// <summary>
            /// Reconciles start date, finish date and remaining duration. It detects which of them
            /// differ from the stored activity and recomputes the others for NotStarted and
            /// InProgress activities, then sends one update. Both startDate and finishDate must
            /// have values, because .Value is read unconditionally. A null throws
            /// InvalidOperationException, which the catch returns as the message.
            /// </summary>
            internal string UpdateActivity(int activityObjectId, string statusValue, DateTime? startDate, DateTime? finishDate, double remainingDuration)
            {
                var result = "";
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = string.Format("ObjectId={0}", activityObjectId.ToString());
                        var results = service.ReadActivities(read);
                        if (results.Length == 1)
                        {
                            var activity = results[0];
                            var projectHelper = new P6Helper.Projects(this.Credentials);
                            var project = projectHelper.GetProject(activity.ProjectObjectId);
                            // Percent complete is dropped from the request when the project
                            // derives it from steps. A null project throws here and ends the
                            // method with its message.
                            if (project.ActivityPercentCompleteBasedOnActivitySteps == true)
                            {
                                activity.PercentCompleteSpecified = false;
                            }
                            #region order of statements
                            // Status is assigned before the branches, so the branches test the new
                            // status, not the stored one.
                            activity.Status = (P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue);
                            activity.StatusSpecified = true;
                            var startDateChanged = Helper.IsValueChanged(new DateTime?(activity.StartDate), new DateTime?(startDate.Value));
                            var finishDateChanged = Helper.IsValueChanged(new DateTime?(activity.FinishDate), new DateTime?(finishDate.Value));
                            // Object.Equals compares the boxed nullable with the argument. A
                            // stored 40.0 and an argument of 40 count as unchanged, and a null
                            // stored value always counts as changed.
                            var remainingDurationChanged = !Object.Equals(activity.RemainingDuration, remainingDuration);
                            // NotStarted branches derive the finish date as Helper.AddBusinessDays
                            // from the start date and (int)duration / 8. The cast applies before
                            // the division, so 45.5 becomes 45, and 45 / 8 gives 5. Combinations
                            // not listed, such as start and finish changed with the same duration
                            // or nothing changed, leave the dates as read.
                            if (activity.Status== P6WSStubs.Ws.P6.Activity.ActivityStatus.NotStarted) 
                            {
                                if (startDateChanged && finishDateChanged && remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                                else if(startDateChanged && !finishDateChanged && !remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)activity.RemainingDuration.Value / 8);
                                    activity.FinishDateSpecified = true;
                                }
                                else if (startDateChanged && !finishDateChanged && remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                                else if (!startDateChanged && finishDateChanged && remainingDurationChanged)
                                {
                                    activity.StartDate = Helper.SubstractBusinessDays(finishDate.Value, (int)remainingDuration / 8);
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = finishDate.Value;
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                                else if (!startDateChanged && finishDateChanged && !remainingDurationChanged)
                                {
                                    activity.StartDate = Helper.SubstractBusinessDays(finishDate.Value, (int)remainingDuration / 8);
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = finishDate.Value;
                                    activity.FinishDateSpecified = true;
                                }
                                else if (!startDateChanged && !finishDateChanged && remainingDurationChanged)
                                {
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                            }
                            else if (activity.Status == P6WSStubs.Ws.P6.Activity.ActivityStatus.InProgress)
                            {
                                if (startDateChanged && !finishDateChanged && remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                                else if (!startDateChanged && finishDateChanged && !remainingDurationChanged)
                                {
                                    activity.FinishDate = finishDate.Value;
                                    activity.FinishDateSpecified = true;
                                    activity.PlannedDuration = Helper.GetWorkingDays(activity.StartDate, activity.FinishDate);
                                    activity.PlannedDurationSpecified = true;

                                }
                                else if (startDateChanged && !finishDateChanged && !remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                }
                                else if (!startDateChanged && finishDateChanged && remainingDurationChanged)
                                {
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                                else if (startDateChanged && finishDateChanged && remainingDurationChanged)
                                {
                                    activity.StartDate = startDate.Value;
                                    activity.StartDateSpecified = true;
                                    activity.FinishDate = Helper.AddBusinessDays(startDate.Value, (int)remainingDuration / 8);
                                    activity.FinishDateSpecified = true;
                                    activity.RemainingDuration = new double?(remainingDuration);
                                    activity.RemainingDurationSpecified = true;
                                }
                            }
                            #endregion
                           // Sent whatever branch was taken, so the status change and any
                           // percent-complete suppression always reach P6 when the activity was
                           // found.
                           var resultUpdateActivity = service.UpdateActivities(results);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }

            /// <summary>
            /// Changes only the status of one activity. The result is "" on success, including when
            /// no activity matches, or the exception message when parsing or the call fails.
            /// </summary>
            [DisplayName("Update activity status")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivityStatus([ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] int activityObjectId, [ParameterDisplayName("Status value")] string statusValue)
            {
                var result = "";
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Activity.ActivityServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.Activity.ReadActivities>.Instance;
                        read.Filter = string.Format("ObjectId={0}", activityObjectId.ToString());
                        var results = service.ReadActivities(read);
                        if (results.Length == 1)
                        {
                            results[0].Status = (P6WSStubs.Ws.P6.Activity.ActivityStatus)Enum.Parse(typeof(P6WSStubs.Ws.P6.Activity.ActivityStatus), statusValue);
                            results[0].StatusSpecified = true;
                            service.UpdateActivities(results);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }
        }

        /// <summary>
        /// Manages notes and responsible-person code assignments on activities.
        /// </summary>
        [DisplayName("Activity notes")]
        public class ActivityNotes : P6Helper
        {
            public ActivityNotes(PrimaveraCredentials credentials) : base(credentials) { }

            /// <summary>
            /// Upserts the activity's responsible-person code. An existing single assignment within
            /// the responsible-person code types is repointed to the new code. With none, a new
            /// assignment is created under the given code type. With two or more, nothing changes
            /// and false is returned. Any exception, including a failed code lookup or a
            /// non-numeric id, also yields false.
            /// </summary>
            [DisplayName("Assign responsible person to activity")]
            [HasSideEffects(true)]
            [ApiMethod]
            public bool AssignResponsiblePersonToActivity([ParameterDisplayName("Activity object id")] string activityObjectId, [ParameterDisplayName("Activity code object id")] string activityCodeObjectId, [ParameterDisplayName("Responsible person code type object id")] string responsiblePersonCodeTypeObjectId)
            {
                bool result = false;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignmentServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityCodeAssignment.ReadActivityCodeAssignments>.Instance;
                        // The search covers every type in
                        // Constants.RESPONSIBLE_PERSON_CodeTypeObjectIds, so an existing
                        // assignment is found whichever responsible-person type it uses.
                        read.Filter = String.Format("ActivityObjectId={0} and ActivityCodeTypeObjectId IN ({1})", activityObjectId, Constants.RESPONSIBLE_PERSON_CodeTypeObjectIds);
                        var codesAssignments = service.ReadActivityCodeAssignments(read);

                        var activityCodesAssignmentsHelper = new P6Helper.CodesAssignmentsOwnersSteps(this.Credentials);
                        // GetActivityCode returns null on failure. Reading CodeValue below then
                        // throws, and the method returns false.
                        var activityCode = activityCodesAssignmentsHelper.GetActivityCode(activityCodeObjectId);

                        if (codesAssignments.Length == 1)
                        {
                            // Both the code value and the code's ObjectId are set so that they
                            // refer to the same code.
                            codesAssignments[0].ActivityCodeValue = activityCode.CodeValue;
                            codesAssignments[0].ActivityCodeObjectId = Int32.Parse(activityCodeObjectId);
                            codesAssignments[0].ActivityCodeObjectIdSpecified = true;
                            // The result reflects the Return flag of the service response.
                            result = service.UpdateActivityCodeAssignments(codesAssignments).Return;
                        }
                        else if ((codesAssignments.Length == 0))
                        {
                            var codeAssignment = new P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignment();
                            // Only the create path uses the caller's code type id. The update path
                            // keeps the type already stored on the assignment.
                            codeAssignment.ActivityCodeTypeObjectId = Int32.Parse(responsiblePersonCodeTypeObjectId);
                            codeAssignment.ActivityCodeTypeObjectIdSpecified = true;
                            codeAssignment.ActivityCodeValue = activityCode.CodeValue;
                            codeAssignment.ActivityObjectId = Int32.Parse(activityObjectId);
                            codeAssignment.ActivityObjectIdSpecified = true;
                            codeAssignment.CreateDate = new DateTime?(DateTime.Now);
                            codeAssignment.CreateDateSpecified = true;
                            codeAssignment.ActivityCodeObjectId = activityCode.ObjectId;
                            codeAssignment.ActivityCodeObjectIdSpecified = true;
                            var list = new P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignment[1];
                            list[0]=codeAssignment ;
                            service.CreateActivityCodeAssignments(list);
                            // True as soon as the create call returns without throwing. The
                            // response itself is not inspected.
                            result = true;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }

            /// <summary>
            /// Upserts the note for one activity and notebook topic. Exactly one existing note is
            /// updated. Otherwise a new note is created, which also happens when several notes
            /// already exist.
            /// </summary>
            [DisplayName("Create activity note")]
            [HasSideEffects(true)]
            [ApiMethod]
            public bool CreateActivityNote([ParameterDisplayName("Project object id")] [ParameterPattern(@"{.*}$|^\d*$")] int projectObjectId, [ParameterDisplayName("Activity object id")] [ParameterPattern(@"{.*}$|^\d*$")]int activityObjectId, [ParameterDisplayName("Notebook topic object id")][ParameterPattern(@"{.*}$|^\d*$")] int notebookTopicObjectId, [ParameterDisplayName("Note")] string note)
            {
                bool result = false;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityNote.ActivityNoteServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityNote.ReadActivityNotes>.Instance;
                        read.Filter = String.Format("ActivityObjectId={0} AND NotebookTopicObjectId={1}", activityObjectId, notebookTopicObjectId);
                        var activityNotes = service.ReadActivityNotes(read);

                        if (activityNotes.Length == 1)
                        {
                            activityNotes[0].Note = note;
                            // Note keeps the text as given, while RawTextNote receives it after
                            // Helper.EscapeSpecialCharacters.
                            activityNotes[0].RawTextNote = Helper.EscapeSpecialCharacters(note);
                            result = service.UpdateActivityNotes(activityNotes).Return;
                        }
                        else
                        {
                            var activityNote = new P6WSStubs.Ws.P6.ActivityNote.ActivityNote();
                            activityNote.Note = note;
                            activityNote.RawTextNote = Helper.EscapeSpecialCharacters(note);
                            activityNote.NotebookTopicObjectId = notebookTopicObjectId;
                            activityNote.NotebookTopicObjectIdSpecified = true;
                            activityNote.ProjectObjectId = new int?(projectObjectId);
                            activityNote.ProjectObjectIdSpecified = true;
                            activityNote.ActivityObjectId = activityObjectId;
                            activityNote.ActivityObjectIdSpecified = true;
                            // New notes are always recorded with the fixed CreateUser text
                            // "APIUSER", whatever the credentials.
                            activityNote.CreateUser = "APIUSER";
                            var list = new P6WSStubs.Ws.P6.ActivityNote.ActivityNote[1];
                            list[0] = activityNote;
                            service.CreateActivityNotes(list);
                            // Success is assumed once CreateActivityNotes returns, with no check
                            // of its response.
                            result = true;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }

            [DisplayName("Get activity notes by activity object id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityNote> GetActivityNotesByActivityObjectId([ParameterDisplayName("Activity object id")] string activityObjectId)
            {
                // Returns every note on the activity across all notebook topics. The list is empty
                // on failure.
                var list = new List<P6Classes.P6ActivityNote>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityNote.ActivityNoteServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityNote.ReadActivityNotes>.Instance;
                        read.Filter = string.Format("ActivityObjectId={0}", activityObjectId);
                        foreach (var item in service.ReadActivityNotes(read))
                        {
                            list.Add(new P6Classes.P6ActivityNote(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// Updates a note by its own ObjectId and returns false if no note, or more than one,
            /// matches.
            /// </summary>
            [DisplayName("Update activity note")]
            [HasSideEffects(true)]
            [ApiMethod]
            public bool UpdateActivityNote([ParameterDisplayName("Activity note object id")]string activityNoteObjectId, [ParameterDisplayName("Note")] string note)
            {
                bool result = false;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityNote.ActivityNoteServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.ActivityNote.ReadActivityNotes>.Instance;
                        read.Filter = string.Format("ObjectId={0}", activityNoteObjectId);
                        var activityNotes = service.ReadActivityNotes(read);
                        if (activityNotes.Length == 1) 
                        {
                            activityNotes[0].Note = note;
                            activityNotes[0].RawTextNote = Helper.EscapeSpecialCharacters(note);
                            // As in CreateActivityNote, the raw text is the escaped form and the
                            // result is the service's Return flag.
                            result = service.UpdateActivityNotes(activityNotes).Return;
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Connection details passed to every service stub and DBOperation. The ApiUsername and
        /// ApiPassword attributes tag which properties hold the login.
        /// </summary>
        public class PrimaveraCredentials
        {
            [ApiUsername]
            public string Username { get; set; }

            [ApiPassword]
            public string Password { get; set; }

            public string Url { get; set; }
        }

        /// <summary>
        /// Handles activity steps, activity codes, code assignments and owners. Activities and
        /// ActivityNotes also construct it for their lookups.
        /// </summary>
        [DisplayName("Activity: Codes, Assignments, Owners, Steps")]
        public class CodesAssignmentsOwnersSteps : P6Helper
        {
            public CodesAssignmentsOwnersSteps(PrimaveraCredentials credentials) : base(credentials) { }

            /// <summary>
            /// Creates one step under an existing activity. The activity is read first to obtain
            /// its ProjectObjectId. If that lookup returns null, nothing is created and "" is still
            /// returned, so an unknown activity id is indistinguishable from success.
            /// </summary>
            [DisplayName("Create activity step")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string CreateActivityStep([ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] int activityObjectId, [ParameterDisplayName("Name")] string name, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double percentComplete)
            {
                var result = "";
                try
                {
                    var activitiesHelper = new P6Helper.Activities(this.Credentials);
                    var activity = activitiesHelper.GetActivity(activityObjectId.ToString());
                    if (activity != null)
                    {
                        using (var service = Service<P6WSStubs.Ws.P6.ActivityStep.ActivityStepServiceWse>.CreateInstance(Credentials))
                        {
                            var newStep = new P6WSStubs.Ws.P6.ActivityStep.ActivityStep();
                            newStep.Name = name;
                            // Stamped with local server time. The step's percent complete is sent
                            // explicitly through its Specified flag.
                            newStep.LastUpdateDate = new DateTime?(DateTime.Now);
                            newStep.LastUpdateDateSpecified = true;
                            newStep.PercentComplete = new double?(percentComplete);
                            newStep.PercentCompleteSpecified = true;
                            newStep.ActivityObjectId = activityObjectId;
                            newStep.ActivityObjectIdSpecified=true;
                            newStep.ProjectObjectId = activity.ProjectObjectId;
                            newStep.ProjectObjectIdSpecified = true;
                            var list=new P6WSStubs.Ws.P6.ActivityStep.ActivityStep[1];
                            list[0]=newStep;
                            service.CreateActivitySteps(list);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }

            /// <summary>
            /// Takes the first result directly. An empty result throws IndexOutOfRangeException,
            /// which is caught, so null is returned for an unknown code.
            /// </summary>
            [DisplayName("Get activity code by ObjectId")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6Classes.P6ActivityCode GetActivityCode([ParameterDisplayName("Activity code object id")] string activityCodeObjectId)
            {
                P6Classes.P6ActivityCode result = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCode.ActivityCodeServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityCode.ReadActivityCodes>.Instance;
                        read.Filter = "ObjectId=" + activityCodeObjectId;
                        result = new P6Classes.P6ActivityCode(service.ReadActivityCodes(read)[0]);
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }

            /// <summary>
            /// Matches one code type and an exact, quoted code value. The internal overload further
            /// down accepts a list of type ids instead.
            /// </summary>
            [DisplayName("Get activity code assignments")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityCodeAssignment> GetActivityCodeAssignments([ParameterDisplayName("Activity code type object id")][ParameterPattern(@"{.*}$|^\d*$")] int activityCodeTypeObjectId, [ParameterDisplayName("Activity code value")] string activityCodeValue)
            {
                var list = new List<P6Classes.P6ActivityCodeAssignment>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignmentServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityCodeAssignment.ReadActivityCodeAssignments>.Instance;
                        read.Filter = string.Format("ActivityCodeTypeObjectId={0} and ActivityCodeValue='{1}'", activityCodeTypeObjectId, activityCodeValue);
                        foreach (var item in service.ReadActivityCodeAssignments(read))
                        {
                            list.Add(new P6Classes.P6ActivityCodeAssignment(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// A contains-match on the code type name. An empty name gives like '%%', which matches
            /// every code type name.
            /// </summary>
            [DisplayName("Get activity codes")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityCode> GetActivityCodes([ParameterDisplayName("Code type name")] string codeTypeName)
            {
                var list = new List<P6Classes.P6ActivityCode>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCode.ActivityCodeServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityCode.ReadActivityCodes>.Instance;
                        read.Filter = "CodeTypeName like '%" + codeTypeName + "%'";
                        foreach (var item in service.ReadActivityCodes(read))
                        {
                            list.Add(new P6Classes.P6ActivityCode(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get activity owners")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityOwner> GetActivityOwners([ParameterDisplayName("Activity object id")] string activityObjectId)
            {
                var list = new List<P6Classes.P6ActivityOwner>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityOwner.ActivityOwnerServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityOwner.ReadActivityOwners>.Instance;
                        // An empty id leaves Filter unset, so the owners of all activities are
                        // returned.
                        if (activityObjectId != "")
                        {
                            read.Filter = "ActivityObjectId=" + activityObjectId;
                        }
                        foreach (var item in service.ReadActivityOwners(read))
                        {
                            list.Add(new P6Classes.P6ActivityOwner(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get activity step")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6Classes.P6ActivityStep GetActivityStep([ParameterDisplayName("Activity step object id")] string activityStepObjectId)
            {
                // Null unless exactly one step matches or when an exception occurs.
                P6Classes.P6ActivityStep result = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityStep.ActivityStepServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityStep.ReadActivitySteps>.Instance;
                        read.Filter = "ObjectId=" + activityStepObjectId;
                        var results = service.ReadActivitySteps(read);
                        if (results.Length == 1)
                        {
                            result = new P6Classes.P6ActivityStep(results[0]);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }

            [DisplayName("Get activity steps by activity object id")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityStep> GetActivityStepsByActivityObjectId([ParameterDisplayName("Activity object id")] string activityObjectId)
            {
                // Concatenates the id into the filter, so it must be numeric text for a valid
                // query.
                return this.GetActivityStepsByFilter("ActivityObjectId=" + activityObjectId);
            }

            [DisplayName("Get activity steps by filter")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6ActivityStep> GetActivityStepsByFilter([ParameterDisplayName("Filter")] string filter)
            {
                // Each step's Description is escaped on the stub object before it is wrapped, so
                // P6ActivityStep always receives the escaped text. The extended UpdateActivity
                // uses only the count of this list.
                var list = new List<P6Classes.P6ActivityStep>();
                try
                {
                    var service = Service<P6WSStubs.Ws.P6.ActivityStep.ActivityStepServiceWse>.CreateInstance(Credentials);
                    var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityStep.ReadActivitySteps>.Instance;
                    read.Filter = filter;
                    foreach (var item in service.ReadActivitySteps(read))
                    {
                        item.Description = Helper.EscapeSpecialCharacters(item.Description);
                        var newItem = new P6Classes.P6ActivityStep(item);
                        list.Add(newItem);
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            /// <summary>
            /// Overwrites name, description, percent complete and weight of one step, and stamps
            /// LastUpdateDate. No match means no write and an empty result. The description is
            /// stored as given, without the escaping applied on read.
            /// </summary>
            [DisplayName("Update activity step")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivityStep([ParameterDisplayName("Activity step object id")]string activityStepObjectId, [ParameterDisplayName("Name")]string name, [ParameterDisplayName("Description")]string description, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double percentComplete, [ParameterDisplayName("Weight")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] double weight)
            {
                var result = "";
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityStep.ActivityStepServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityStep.ReadActivitySteps>.Instance;
                        read.Filter = string.Format("ObjectId={0}", activityStepObjectId);
                        var results = service.ReadActivitySteps(read);
                        if (results.Length == 1)
                        {
                            var step = results[0];
                            step.Name = name;
                            step.Description = description;
                            step.LastUpdateDate = new DateTime?(DateTime.Now);
                            step.LastUpdateDateSpecified = true;
                            step.PercentComplete = new double?(percentComplete);
                            step.PercentCompleteSpecified = true;
                            step.Weight = new double?(weight);
                            step.WeightSpecified = true;
                            service.UpdateActivitySteps(results);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }

            /// <summary>
            /// Internal variant taking a comma-separated list of code type ids for an IN clause.
            /// For example, types "3,4" and value "42" give ActivityCodeTypeObjectId IN (3,4) and
            /// ActivityCodeValue='42'. The Activities responsible-person queries call it.
            /// </summary>
            internal List<P6Classes.P6ActivityCodeAssignment> GetActivityCodeAssignments(string activityCodeTypeObjectIds, string activityCodeValue)
            {
                var list = new List<P6Classes.P6ActivityCodeAssignment>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.ActivityCodeAssignment.ActivityCodeAssignmentServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.ActivityCodeAssignment.ReadActivityCodeAssignments>.Instance;
                        read.Filter = string.Format("ActivityCodeTypeObjectId IN ({0}) and ActivityCodeValue='{1}'", activityCodeTypeObjectIds, activityCodeValue);
                        var results = service.ReadActivityCodeAssignments(read);
                        // Select converts each stub lazily, and AddRange enumerates it fully, so a
                        // failing conversion throws inside the try.
                        list.AddRange(results.Select((item) => { return new P6Classes.P6ActivityCodeAssignment(item); }));
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

        }

        /// <summary>
        /// Project lookups. GetProject is also used by the UpdateActivity overloads to read the
        /// steps-based percent-complete setting.
        /// </summary>
        [DisplayName("Projects")]
        public class Projects : P6Helper
        {
            public Projects(PrimaveraCredentials credentials) : base(credentials) { }

            [DisplayName("Get projects by CreateUser")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Project> GetProjects([ParameterDisplayName("CreateUser")] string createUser)
            {
                // An exact, quoted match on CreateUser.
                return this.GetProjectsByFilter("CreateUser='" + createUser + "'");
            }

            [DisplayName("Get projects by filter")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Project> GetProjectsByFilter([ParameterDisplayName("Filter")] string filter)
            {
                var list = new List<P6Classes.P6Project>();
                try
                {
                    var service = Service<P6WSStubs.Ws.P6.Project.ProjectServiceWse>.CreateInstance(Credentials);
                    var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.Project.ReadProjects>.Instance;
                    // An empty filter leaves Filter unset and reads every project visible to the
                    // credentials.
                    if (filter != "")
                    {
                        read.Filter = filter;
                    }
                    var results = service.ReadProjects(read);
                    list.AddRange(results.Select((item) => { return new P6Classes.P6Project(item); }));
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get projects by Name")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6Project> GetProjectsByName([ParameterDisplayName("Project name")] string projectName)
            {
                // A contains-match on the project name. An empty name matches every project name.
                return this.GetProjectsByFilter("Name like '%" + projectName + "%'");
            }

            [DisplayName("Get project by ObjectId")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6Classes.P6Project GetProject([ParameterDisplayName("Project object id")][ParameterPattern(@"{.*}$|^\d*$")] int projectObjectId)
            {
                // Null unless exactly one project matches. Callers that read its properties must
                // handle the null case.
                P6Classes.P6Project result = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.Project.ProjectServiceWse>.CreateInstance(Credentials))
                    {
                        var read = ReadBasicItems<P6WSStubs.Ws.P6.Project.ReadProjects>.Instance;
                        read.Filter = string.Format("ObjectId={0}", projectObjectId);
                        var results = service.ReadProjects(read);
                        if (results.Length == 1)
                        {
                            result = new P6Classes.P6Project(results[0]);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Team-member operations that write through Model.DBOperation instead of the P6 web
        /// service, except step creation, which goes through CodesAssignmentsOwnersSteps.
        /// </summary>
        [DisplayName("Team member")]
        [Description("Operations to create or update activity by team member")]
        public class TeamMember : P6Helper
        {
            public TeamMember(PrimaveraCredentials credentials) : base(credentials) { }

            [DisplayName("Create activity step by team member")]
			[Description("Creates the activity step by team member")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string CreateActivityStepByTeamMember([ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 activityObjectId, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? percentComplete, [ParameterDisplayName("Step name")] string stepName)
            {
                var result = "";
                try
                {
                    var codesAssignmentsOwnersSteps = new P6Helper.CodesAssignmentsOwnersSteps(Credentials);
                    // Casting a null decimal? to double throws InvalidOperationException, which is
                    // caught and returned as the message. Otherwise the value is converted to
                    // double and the step result is passed on.
                    result = codesAssignmentsOwnersSteps.CreateActivityStep(activityObjectId, stepName, (double)percentComplete);
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }


            /// <summary>
            /// Loads the task from the database, records the task change, and then records six UDF
            /// changes. An unknown activity returns a readable message. A non-empty message from
            /// the task entry stops the method before any UDF entry is written.
            /// </summary>
            [DisplayName("Update activity by team member (extended)")]
            [Description("Updates the activity team member")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivityByTeamMember([ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 activityObjectId, [ParameterDisplayName("Start activity")][ParameterPattern(@"{.*}$|(?i:(?:false)|(?:true))$")] bool startActivity, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? percentComplete, [ParameterDisplayName("Remaining duration")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? remainingDuration, [ParameterDisplayName("Remaining labor units")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? remainingLaborUnits, [ParameterDisplayName("Start date")] string startDate, [ParameterDisplayName("Expected finish date")] string expectedFinishDate, [ParameterDisplayName("Comments")] string comments, [ParameterDisplayName("po number")] string poNumber, [ParameterDisplayName("Planned start date")] string plannedStartDate, [ParameterDisplayName("Planned finish date")] string plannedFinishDate, [ParameterDisplayName("dwg number")] string dwgNumber, [ParameterDisplayName("Remaining hours")] string remainingHours, [ParameterDisplayName("Username")] string userName, [ParameterDisplayName("User id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 userId)
            {
                var result = "";
                try
                {
                    Model.TASK task;
                    var dbOperation = new Model.DBOperation(Credentials);
                    task = dbOperation.GetTask(activityObjectId);
                    // A missing task is reported as text rather than an exception, which keeps the
                    // string-result contract of the other methods.
                    if (task == null)
                        return $"No activity with ActivityObjectId={activityObjectId}";

                    result += dbOperation.CreateEntryInCHGTASK(activityObjectId, task, startActivity, percentComplete, remainingDuration, remainingLaborUnits, startDate, expectedFinishDate, userName, userId);
                    // The UDF entries depend on the task entry having succeeded, so any message
                    // ends the method here.
                    if (result != string.Empty)
                        return result;

                    // Each entry gets the task's project id and a DataTypeEnum value. Comments, PO
                    // number and DWG number are Text, remaining hours is Number, and the planned
                    // dates are DateTime. Their messages are appended in this order with no
                    // separator.
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, comments, Constants.COMMENTS_UDFTypeObjectId, P6Helper.DataTypeEnum.Text, userName, userId);
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, poNumber, Constants.PO_NUMBER_UDFTypeObjectId, P6Helper.DataTypeEnum.Text, userName, userId);
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, dwgNumber, Constants.DWG_NUMBER_UDFTypeObjectId, P6Helper.DataTypeEnum.Text, userName, userId);
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, remainingHours, Constants.REMAINING_HOURS_UDFTypeObjectId, P6Helper.DataTypeEnum.Number, userName, userId);
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, plannedStartDate, Constants.PLANNED_START_DATE_UDFTypeObjectId, P6Helper.DataTypeEnum.DateTime, userName, userId);
                    result += dbOperation.CreateEntryInCHGUDFVALUE(activityObjectId, task.proj_id, plannedFinishDate, Constants.PLANNED_FINISH_DATE_UDFTypeObjectId, P6Helper.DataTypeEnum.DateTime, userName, userId);
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }


            [DisplayName("Update activity by team member")]
			[Description("Updates the activity team member")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivityByTeamMember([ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 activityObjectId, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? percentComplete, [ParameterDisplayName("Username")] string userName, [ParameterDisplayName("User id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 userId)
            {
                var result = "";
                try
                {
                    Model.TASK task;
                    var dbOperation = new Model.DBOperation(Credentials);
                    task = dbOperation.GetTask(activityObjectId);
                    if (task == null)
                        return $"No activity with ActivityObjectId={activityObjectId}";

                    // Uses the short CreateEntryInCHGTASK overload, which takes only percent
                    // complete besides the user details.
                    result += dbOperation.CreateEntryInCHGTASK(activityObjectId, task, percentComplete, userName, userId);
                }
                catch (System.Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }

            [DisplayName("Update activity step by team member")]
			[Description("Updates the activity step by team member")]
            [HasSideEffects(true)]
            [ApiMethod]
            public string UpdateActivityStepByTeamMember([ParameterDisplayName("Activity step object id")][ParameterPattern(@"{.*}$|^\d*$")] int activityStepObjectId, [ParameterDisplayName("Activity object id")][ParameterPattern(@"{.*}$|^\d*$")] int activityObjectId, [ParameterDisplayName("Percent complete")][ParameterPattern(@"{.*}$|^\d*(?:\.|,)?\d*$")] decimal? percentComplete, [ParameterDisplayName("Step name")] string stepName, [ParameterDisplayName("Username")] string userName, [ParameterDisplayName("User id")][ParameterPattern(@"{.*}$|^\d*$")] Int32 userId)
            {
                var result = "";
                try
                {
                    // Only an exception produces a message. Whatever UpdateEntryInCHGTASKPROC
                    // returns is not used.
                    new Model.DBOperation(Credentials).UpdateEntryInCHGTASKPROC(activityStepObjectId, activityObjectId, stepName, percentComplete, userName, userId);
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                return result;
            }

        }


        /// <summary>
        /// Reads user-defined field codes and values.
        /// </summary>
        [DisplayName("User Defined Fields")]
        public class UDF : P6Helper
        {
            public UDF(PrimaveraCredentials credentials) : base(credentials) { }

            [DisplayName("Get UDF codes")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6UDFCode> GetUDFCodes([ParameterDisplayName("CodeTypeTitle")] string codeTypeTitle)
            {
                var list = new List<P6Classes.P6UDFCode>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.UDFCode.UDFCodeServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.UDFCode.ReadUDFCodes>.Instance;
                        // An empty title leaves Filter unset, so every UDF code is returned.
                        // Otherwise the title is a contains-match.
                        if (codeTypeTitle != "")
                        {
                            read.Filter = "CodeTypeTitle like '%" + codeTypeTitle + "%'";
                        }
                        foreach (var item in service.ReadUDFCodes(read))
                        {
                            list.Add(new P6Classes.P6UDFCode(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get UDF value")]
            [HasSideEffects(false)]
            [ApiMethod]
            public P6WSStubs.Ws.P6.UDFValue.UDFValue GetUDFValue([ParameterDisplayName("ForeignObjectId")][ParameterPattern(@"{.*}$|^\d*$")] int activityObjectId, [ParameterDisplayName("UDFTypeObjectId")][ParameterPattern(@"{.*}$|^\d*$")] int udfTypeObjectId)
            {
                // Returns the raw service stub rather than a P6Classes wrapper, and null unless
                // exactly one value matches the activity and type.
                P6WSStubs.Ws.P6.UDFValue.UDFValue result = null;
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.UDFValue.UDFValueServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.UDFValue.ReadUDFValues>.Instance;
                        read.Filter = String.Format("ForeignObjectId={0} and UDFTypeObjectId={1}", activityObjectId, udfTypeObjectId);
                        var results = service.ReadUDFValues(read);
                        if (results.Length == 1)
                        {
                            result = results[0];
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return result;
            }

            [DisplayName("Get UDF values")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6UDFValue> GetUDFValues([ParameterDisplayName("ForeignObjectId")] string activityObjectId)
            {
                var list = new List<P6Classes.P6UDFValue>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.UDFValue.UDFValueServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.UDFValue.ReadUDFValues>.Instance;
                        // Every UDF value whose ForeignObjectId equals the id is returned,
                        // whatever its UDF type.
                        read.Filter = "ForeignObjectId=" + activityObjectId;
                        foreach (var item in service.ReadUDFValues(read))
                        {
                            list.Add(new P6Classes.P6UDFValue(item));
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

        }

        [DisplayName("Get users")]
        public class Users : P6Helper
        {
            public Users(PrimaveraCredentials credentials) : base(credentials) { }

            [DisplayName("Get users by filter")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6User> GetUsersByFilter([ParameterDisplayName("Filter")] string filter)
            {
                // An empty filter reads all users, and any other filter is sent verbatim.
                // Conversion to P6User happens inside the try, so a failure there also yields the
                // partial list.
                var list = new List<P6Classes.P6User>();
                try
                {
                    using (var service = Service<P6WSStubs.Ws.P6.User.UserServiceWse>.CreateInstance(Credentials))
                    {
                        var read = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.User.ReadUsers>.Instance;
                        if (filter != "")
                        {
                            read.Filter = filter;
                        }
                        var results = service.ReadUsers(read);
                        list.AddRange(results.Select((item) => { return new P6Classes.P6User(item); }));
                    }
                }
                catch (System.Exception)
                {
                }
                return list;
            }

            [DisplayName("Get users by Name")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6User> GetUsersByName([ParameterDisplayName("Name")] string name)
            {
                // A contains-match on the user name.
                return this.GetUsersByFilter("Name like '%" + name + "%'");
            }

            [DisplayName("Get users by ObjectId")]
            [HasSideEffects(false)]
            [ApiMethod]
            public List<P6Classes.P6User> GetUsersByObjectId([ParameterDisplayName("ObjectId")] string objectId)
            {
                // ObjectId is compared as quoted text, and a list is returned even though at most
                // one user is expected.
                return this.GetUsersByFilter("ObjectId='" + objectId + "'");
            }
        }

        /// <summary>
        /// Passed to DBOperation.CreateEntryInCHGUDFVALUE to say how a UDF value's text is to be
        /// treated. Text is 1, and the later members take 2 and 3 by implicit increment.
        /// </summary>
        internal enum DataTypeEnum
        {
            Text = 1,
            Number,
            DateTime
        }
        #endregion
    }
}
