using System;
using System.Collections.Generic;
using System.Linq;

using P6WSStubs.Ws.P6.Activity;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity object and it provides methods to perform operations on activity and related objects.
    /// </summary>
    public class P6Activity
    {
        /// <summary>
        /// Every service call made from this instance uses these credentials. It is a private
        /// field, so Assign never touches it.
        /// </summary>
        private readonly P6Helper.PrimaveraCredentials credentials;

        /// <summary>
        /// Initializes a new instance of the P6Activity class.
        /// </summary>
        /// <param name="a">An activity object</param>
        public P6Activity(Activity a, P6Helper.PrimaveraCredentials credentials)
        {
            // Assign throws if the activity passed in is null.
            this.credentials = credentials;
            Helper.Assign(this, a);
        }

        /// <summary>
        /// Initializes a new instance of the P6Activity class.
        /// </summary>
        /// <param name="a">An activity object</param>
        public P6Activity(Activity a, bool getAdditionalInformation, P6Helper.PrimaveraCredentials credentials)
        {
            this.credentials = credentials;
            Helper.Assign(this, a);

            // ObjectId must already have been filled by Assign, because it becomes the filter for
            // the read. The read runs even when getAdditionalInformation is false.
            var udfValues = this.GetSelectedUDFValues(this.ObjectId.ToString());

            if (getAdditionalInformation)
            {
                foreach (var udfValue in udfValues)
                {
                    // If several values share a type ID, the last one read wins. A null Integer
                    // becomes 0 in RemainingHours.
                    if (udfValue.UDFTypeObjectId == Constants.COMMENTS_UDFTypeObjectId)
                        this.Comments = udfValue.Text;
                    else if (udfValue.UDFTypeObjectId == Constants.DWG_NUMBER_UDFTypeObjectId)
                        this.DWGNumber = udfValue.Text;
                    else if (udfValue.UDFTypeObjectId == Constants.REMAINING_HOURS_UDFTypeObjectId)
                        this.RemainingHours = udfValue.Integer.GetValueOrDefault();
                    else if (udfValue.UDFTypeObjectId == Constants.PO_NUMBER_UDFTypeObjectId)
                        this.PONumber = udfValue.Text;
                    else if (udfValue.UDFTypeObjectId == Constants.PLANNED_FINISH_DATE_UDFTypeObjectId)
                        this.PlannedFinishDateUDF = udfValue.FinishDate;
                    else if (udfValue.UDFTypeObjectId == Constants.PLANNED_START_DATE_UDFTypeObjectId)
                        this.PlannedStartDateUDF = udfValue.StartDate;
                }

                // This is a second service call, made only when additional information is
                // requested.
                var activityCodeAssignments = (new P6Helper.Activities(credentials)).GetActivityCodeAssignments(this.ObjectId.ToString());
                foreach (var aca in activityCodeAssignments)
                {
                    // The first assignment whose type ID is in the list sets ResponsiblePerson.
                    // The return then ends the constructor, so later assignments are never looked
                    // at.
                    if (Constants.REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds.IndexOf(aca.ActivityCodeTypeObjectId.ToString()) > -1)
                    {
                        ResponsiblePerson = aca.ActivityCodeDescription;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Start date
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Finish date
        /// </summary>
        public DateTime FinishDate { get; set; }

        /// <summary>
        /// Early start date
        /// </summary>
        public DateTime? EarlyStartDate { get; set; }

        /// <summary>
        /// Early finish date
        /// </summary>
        public DateTime? EarlyFinishDate { get; set; }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Actual start date
        /// </summary>
        public DateTime? ActualStartDate { get; set; }

        /// <summary>
        /// Actual finish date
        /// </summary>
        public DateTime? ActualFinishDate { get; set; }

        /// <summary>
        /// Planned finish date
        /// </summary>
        public DateTime? PlannedFinishDate { get; set; }

        /// <summary>
        /// Gets or sets planned finish date from userdefined field
        /// </summary>
        public DateTime? PlannedFinishDateUDF { get; set; }

        /// <summary>
        /// Gets or sets planned start date from userdefined field
        /// </summary>
        public DateTime? PlannedStartDateUDF { get; set; }


        /// <summary>
        /// Expected finish date
        /// </summary>
        public DateTime? ExpectedFinishDate { get; set; }

        /// <summary>
        /// Remaining early finish date
        /// </summary>
        public DateTime? RemainingEarlyFinishDate { get; set; }

        /// <summary>
        /// Remaining early start date
        /// </summary>
        public DateTime? RemainingEarlyStartDate { get; set; }

        /// <summary>
        /// Actual labor units
        /// </summary>
        public double ActualLaborUnits { get; set; }

        /// <summary>
        /// Comments
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Cost percent complete
        /// </summary>
        public double? CostPercentComplete { get; set; }

        /// <summary>
        /// Create user
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// DWG number
        /// </summary>
        public string DWGNumber { get; set; }

        /// <summary>
        /// Activity ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Late finish date
        /// </summary>
        public DateTime? LateFinishDate { get; set; }

        /// <summary>
        /// Activity name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Activity object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Percent complete
        /// </summary>
        public double? PercentComplete { get; set; }

        /// <summary>
        /// Performance percent complete
        /// </summary>
        public double? PerformancePercentComplete { get; set; }

        /// <summary>
        /// PO number
        /// </summary>
        public string PONumber { get; set; }

        /// <summary>
        /// Primary constraint date
        /// </summary>
        public DateTime? PrimaryConstraintDate { get; set; }

        /// <summary>
        /// Primary constraint type
        /// </summary>
        public string PrimaryConstraintType { get; set; }

        /// <summary>
        /// Project ID
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// ProjectName
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Project object ID
        /// </summary>
        public int ProjectObjectId { get; set; }

        /// <summary>
        /// Remaining duration
        /// </summary>
        public double? RemainingDuration { get; set; }

        /// <summary>
        /// This is filled from a user-defined field in the constructor, not from a standard
        /// activity field.
        /// </summary>
        public int? RemainingHours { get; set; }

        /// <summary>
        /// This assumes 8 hours per day. It returns null when RemainingDuration
        /// is null. Math.Round rounds halves to even, so 20 hours gives 2.5 and then 2.
        /// </summary>
        public double? RemainingDurationInDays { get { return RemainingDuration.HasValue ? Math.Round(RemainingDuration.Value / 8) : null; } }

        /// <summary>
        /// Remaining labor units
        /// </summary>
        public double RemainingLaborUnits { get; set; }

        /// <summary>
        /// Responsible person
        /// </summary>
        public string ResponsiblePerson { get; set; }

        /// <summary>
        /// Review finish date
        /// </summary>
        public DateTime? ReviewFinishDate { get; set; }

        /// <summary>
        /// Review required
        /// </summary>
        public bool ReviewRequired { get; set; }

        /// <summary>
        /// Review status
        /// </summary>
        public string ReviewStatus { get; set; }

        /// <summary>
        /// Schedule percent complete
        /// </summary>
        public double? SchedulePercentComplete { get; set; }

        /// <summary>
        /// Start
        /// </summary>
        /// <remarks>
        /// Returns the start date as a short date string,
        /// with A appended if the activity is not in the not started status.
        /// </remarks>
        public string Start
        {
            get
            {
                // An empty string means no date is available, and then no suffix is added.
                string v = "";

                // Status is compared as exact, case-sensitive text. For a completed activity, a
                // null ActualStartDate throws InvalidOperationException.
                if (Status == "Completed")
                {
                    v = ActualStartDate.Value.ToShortDateString();
                }
                else if (EarlyStartDate.HasValue)
                {
                    v = EarlyStartDate.Value.ToShortDateString();
                }

                // The suffix is added for every status other than "NotStarted", including a null
                // status.
                if (Status != "NotStarted" && v != "")
                    v += " A";

                return v;
            }
        }

        /// <summary>
        /// Activity status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Work breakdown structure code
        /// </summary>
        public string WBSCode { get; set; }

        /// <summary>
        /// Work breakdown structure name
        /// </summary>
        public string WBSName { get; set; }

        /// <summary>
        /// Returns a list of User defined value objects assigned to an activity.
        /// </summary>
        /// <param name="activityObjectId">Activity object ID</param>
        /// <returns>Returns a list of UDF value objects</returns>
        internal List<P6WSStubs.Ws.P6.UDFValue.UDFValue> GetSelectedUDFValues(string activityObjectId)
        {
            // If the service returns nothing, an empty list comes back.
            var list = new List<P6WSStubs.Ws.P6.UDFValue.UDFValue>();

            using (var service = Proxies.Service<P6WSStubs.Ws.P6.UDFValue.UDFValueServiceWse>.CreateInstance(credentials))
            {
                P6WSStubs.Ws.P6.UDFValue.ReadUDFValues request = Proxies.ReadBasicItems<P6WSStubs.Ws.P6.UDFValue.ReadUDFValues>.Instance;
                // The filter is built from the object ID text, so only values attached to that
                // activity are returned.
                request.Filter = string.Format("ForeignObjectId={0}", activityObjectId);

                var readUDFValuesResponse = service.ReadUDFValues(request);
                // The results are copied into the list before the service is disposed at the end
                // of the using block.
                list.AddRange(readUDFValuesResponse);
            }
            return list;
        }
    }
}
