/*
 * Records requested changes to P6 activities, activity steps and UDF values as pending rows in the
 * PMDB change tables, without writing to TASK itself. Each write method first compares the
 * submitted values with the current ones. These come from the TASK row, or from lookups through
 * CodesAssignmentsOwnersSteps and UDF built with the stored credentials. Only when something
 * differs does the method insert a CHGHEAD row with the next transaction id and a detail row with
 * status "PENDING" that shares that id. CHGTASK writes reuse an activity's existing pending row.
 * Every method opens its own data context and returns exception text, with an empty string meaning
 * success or nothing to record.
 */
using ElbeRix.Flow.Connector.Primavera.P6Classes;
using P6WSStubs.Ws.P6.UDFValue;
using System;
using System.Linq;
using static ElbeRix.Flow.Connector.Primavera.P6Helper;

namespace ElbeRix.Flow.Connector.Primavera.Model
{
    internal partial class DBOperation
    {
        /// <summary>
        /// Used only to build the CodesAssignmentsOwnersSteps and UDF helpers; database access goes
        /// through the parameterless data context, which takes its connection string from settings
        /// rather than from these credentials.
        /// </summary>
        private readonly PrimaveraCredentials credentials;

        public DBOperation(PrimaveraCredentials credentials)
        {
            this.credentials = credentials;
        }

        #region CHGTASK
        /// <summary>
        /// Decides which of five activity values differ from the TASK row and stores only those on
        /// a pending CHGTASK row. The dates arrive as strings and are parsed leniently.
        /// </summary>
        internal string CreateEntryInCHGTASK(int activityObjectId, TASK currentTask, bool startActivity, decimal? percentComplete, decimal? remainingDuration, decimal? remainingLaborUnits, string startDate, string expectedFinishDate, string userName, int userId)
        {
            // Scales the fractional percentComplete to the stored percent scale: 0.45 * 100 = 45
            // is compared with phys_complete_pct.
            int progress = 100;
            string errorMessage = "";
            DateTime? actualStartDate = null;
            DateTime? expectedFinishDateObject = null;
            // True for every status code other than "TK_NotStart", so any started or finished
            // activity counts as started here.
            var status = currentTask.status_code != "TK_NotStart";

            try
            {
                // The outer try catches failures in creating or disposing the data context; the
                // inner try handles the work itself, and both turn an exception into the returned
                // message.
                using (var dbContext = new PMDBContextDataContext())
                    try
                    {
                        try
                        {
                            // A null or unparsable startDate is swallowed and leaves
                            // actualStartDate null; that null is then compared and, if counted as
                            // changed, stored.
                            actualStartDate = DateTime.Parse(startDate);
                        }
                        catch
                        {
                            // OK, do nothing
                        }
                        try
                        {
                            expectedFinishDateObject = DateTime.Parse(expectedFinishDate);
                        }
                        catch
                        {
                            // OK, do nothing
                        }
                        if (errorMessage != string.Empty)
                            return errorMessage;

                        // Both sides are truncated to five decimals before comparing. For example,
                        // 8.1234561 and 8.1234569 both become 812345, so differences below 0.00001
                        // are not treated as changes. A null remainingDuration throws at .Value
                        // and comes back as the error message.
                        decimal remainingDurationInDb = Math.Truncate(currentTask.remain_drtn_hr_cnt.Value * 100000);
                        decimal remainingDurationComputed = Math.Truncate(remainingDuration.Value * 100000);
                        bool remainingDurationChanged = !Equals(remainingDurationInDb, remainingDurationComputed);

                        decimal remainingLaborUnitsInDb = Math.Truncate(currentTask.remain_work_qty.Value * 100000);
                        decimal remainingLaborUnitsComputed = Math.Truncate(remainingLaborUnits.Value * 100000);
                        bool remainingLaborUnitsChanged = !Equals(remainingLaborUnitsInDb, remainingLaborUnitsComputed);

                        bool actualStartDateChanged = false;
                        // Asking to start an activity that has not started always counts as a
                        // start-date change. Otherwise the parsed date is compared with
                        // target_start_date for a not-started task, or with act_start_date for a
                        // started one.
                        if (startActivity && !status)
                            actualStartDateChanged = true;
                        else
                            actualStartDateChanged = Helper.IsValueChanged(currentTask.status_code == "TK_NotStart" ? currentTask.target_start_date : currentTask.act_start_date, actualStartDate);

                        bool expectedFinishDateChanged = Helper.IsValueChanged(currentTask.expect_end_date, expectedFinishDateObject);

                        var allActivityCodeSteps = new CodesAssignmentsOwnersSteps(credentials).GetActivityStepsByActivityObjectId(activityObjectId.ToString());
                        // A percent change counts only when the activity has no steps. Stored 45
                        // against 0.45 * 100 gives no change; with any step present, the percent
                        // is never recorded by this method.
                        bool percentageCompleteChanged = (currentTask.phys_complete_pct != percentComplete * progress) && allActivityCodeSteps.Count() == 0;

                        if (actualStartDateChanged || remainingDurationChanged || expectedFinishDateChanged || percentageCompleteChanged || remainingLaborUnitsChanged)
                        {
                            // Uses the overload that queries through this same context, so the
                            // returned row is tracked and the edits below are saved by this
                            // context's SubmitChanges.
                            var changeTask = GetPendingTask(activityObjectId, dbContext);
                            // Update task object if found as "PENDING" state
                            if (changeTask != null)
                            {
                                // Every new_* field is overwritten on each call. A value that did
                                // not change this time becomes null, which clears any earlier
                                // pending value for that field. For example, a pending duration
                                // followed by a call that changes only the finish date leaves just
                                // the finish date pending.
                                changeTask.new_act_start_date = actualStartDateChanged ? actualStartDate : null;
                                changeTask.new_remain_drtn = remainingDurationChanged ? remainingDuration : null;
                                changeTask.new_exp_end_date = expectedFinishDateChanged ? expectedFinishDateObject : null;
                                changeTask.new_remain_work_qty = remainingLaborUnitsChanged ? remainingLaborUnits : null;
                                changeTask.new_complete_pct = percentageCompleteChanged ? percentComplete : null;

                                // Only the update stamps change on an existing pending row; its
                                // transaction id and create fields stay as first written.
                                changeTask.update_date = DateTime.Now;
                                changeTask.update_user = userName;
                                // Persist data
                                dbContext.SubmitChanges();
                            }
                            else
                            {      //there is not any PENDING transaction task being sent earlier
                                   // Create head object then task object and persist
                                int maxTransactionId = dbContext.CHGHEADs.Any() ? dbContext.CHGHEADs.Max(h => h.transaction_id) : 0;
                                if (maxTransactionId >= 0)
                                {
                                    // The new transaction id is one above the highest existing id,
                                    // so an empty CHGHEAD table gives 1.
                                    var headObject = new CHGHEAD()
                                    {
                                        transaction_id = maxTransactionId + 1,
                                        transaction_date = DateTime.Now,
                                        request_user_name = userName,
                                        request_user_id = userId,
                                        update_date = DateTime.Now,
                                        update_user = userName,
                                        create_date = DateTime.Now,
                                        delete_session_id = null,
                                        delete_date = null,
                                    };

                                    // The detail row is linked to the head by the shared
                                    // transaction_id and follows the same rule: only changed
                                    // values are filled and the rest stay null.
                                    var taskObject = new CHGTASK
                                    {
                                        transaction_id = headObject.transaction_id,
                                        task_id = activityObjectId,
                                        status_code = "PENDING",
                                        proj_id = currentTask.proj_id,
                                        new_act_start_date = actualStartDateChanged ? actualStartDate : null,
                                        new_remain_drtn = remainingDurationChanged ? remainingDuration : null,
                                        new_exp_end_date = expectedFinishDateChanged ? expectedFinishDateObject : null,
                                        new_remain_work_qty = remainingLaborUnitsChanged ? remainingLaborUnits : null,
                                        new_complete_pct = percentageCompleteChanged ? percentComplete : null,

                                        update_date = DateTime.Now,
                                        update_user = userName,
                                        create_date = DateTime.Now,
                                        create_user = userName,
                                    };

                                    // Both inserts are queued and then written by one
                                    // SubmitChanges call, so the head and its detail row are saved
                                    // together.
                                    dbContext.CHGHEADs.InsertOnSubmit(headObject);
                                    dbContext.CHGTASKs.InsertOnSubmit(taskObject);
                                    dbContext.SubmitChanges();
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // An exception raised before SubmitChanges leaves nothing written for this
                        // call; only the message is returned.
                        errorMessage = ex.Message;
                    }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            // An empty string means either that the change was stored or that no value differed.
            return errorMessage;
        }

        /// <summary>
        /// Percent-only variant: the same step-count rule and pending-row reuse apply, but no
        /// dates, duration or labor units are compared or stored.
        /// </summary>
        internal string CreateEntryInCHGTASK(int activityObjectId, TASK currentTask, decimal? percentComplete, string userName, int userId)
        {
            int progress = 100;

            string errorMessage = "";
            try
            {
                using (var dbContext = new PMDBContextDataContext())
                    try
                    {
                        var allActivityCodeSteps = new CodesAssignmentsOwnersSteps(credentials).GetActivityStepsByActivityObjectId(activityObjectId.ToString());
                        // With progress = 100, a stored 60 and a percentComplete of 0.6 give no
                        // change; any steps on the activity also suppress the change.
                        bool percentageCompleteChanged = (currentTask.phys_complete_pct != percentComplete * progress) && allActivityCodeSteps.Count() == 0;

                        if (percentageCompleteChanged)
                        {
                            var changeTask = GetPendingTask(activityObjectId, dbContext);
                            // Update task object if found as "PENDING" state
                            if (changeTask != null)
                            {
                                // Unlike the five-value overload, this overwrites only
                                // new_complete_pct, so other values already pending on the row are
                                // kept.
                                changeTask.new_complete_pct = percentComplete;
                                changeTask.update_date = DateTime.Now;
                                changeTask.update_user = userName;
                                // Persist data
                                dbContext.SubmitChanges();
                            }
                            else
                            {      //there is not any PENDING transaction task being sent earlier
                                   // Create head object then task object and persist
                                int maxTransactionId = dbContext.CHGHEADs.Any() ? dbContext.CHGHEADs.Max(h => h.transaction_id) : 0;
                                if (maxTransactionId >= 0)
                                {
                                    // Same id rule as the other writers: highest transaction_id
                                    // plus one, or 1 when the table is empty.
                                    var headObject = new CHGHEAD()
                                    {
                                        transaction_id = maxTransactionId + 1,
                                        transaction_date = DateTime.Now,
                                        request_user_name = userName,
                                        request_user_id = userId,
                                        update_date = DateTime.Now,
                                        update_user = userName,
                                        create_date = DateTime.Now,
                                        delete_session_id = null,
                                        delete_date = null,
                                    };

                                    // Only new_complete_pct is filled; the other new_* fields of
                                    // the new row stay unset.
                                    var taskObject = new CHGTASK
                                    {
                                        transaction_id = headObject.transaction_id,
                                        task_id = activityObjectId,
                                        status_code = "PENDING",
                                        proj_id = currentTask.proj_id,
                                        new_complete_pct = percentComplete,
                                        update_date = DateTime.Now,
                                        update_user = userName,
                                        create_date = DateTime.Now,
                                        create_user = userName,
                                    };

                                    dbContext.CHGHEADs.InsertOnSubmit(headObject);
                                    dbContext.CHGTASKs.InsertOnSubmit(taskObject);
                                    dbContext.SubmitChanges();
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return errorMessage;
        }
        #endregion

        #region UDF
        /// <summary>
        /// Compares a submitted UDF value with the stored value for the activity and the UDF type,
        /// and records a CHGUDFVALUE row when they differ. paramType decides how the string is
        /// compared and which column receives it.
        /// </summary>
        internal string CreateEntryInCHGUDFVALUE(int activityObjectId, int projectId, string udfValue, int udfTypeObjectId, DataTypeEnum paramType, string userName, int userId)
        {
            string errorMessage = "";

            #region UDFValueChange
            bool udfValueChanged = false;
            #endregion

            try
            {
                using (var dbContext = new PMDBContextDataContext())
                    try
                    {
                        // The current value is fetched from P6 through the UDF helper; null means
                        // no value is stored for this activity and type.
                        UDFValue updValue = new UDF(credentials).GetUDFValue(activityObjectId, udfTypeObjectId);
                        // An empty submission becomes null, so clearing a field is compared as
                        // null against the stored value.
                        udfValue = string.IsNullOrEmpty(udfValue) ? null : udfValue;
                        // With no stored value, any non-null submission counts as a change, while
                        // a null submission against nothing stored records nothing.
                        if (updValue != null)
                        {
                            // Text is compared as an exact string. For Number, the stored Integer
                            // is turned into a string first, so a stored 5 and a submitted "5" are
                            // equal.
                            if (paramType == DataTypeEnum.Text)
                                udfValueChanged = updValue.Text != udfValue;
                            else if (paramType == DataTypeEnum.Number)
                                udfValueChanged = updValue.Integer.ToString() != udfValue;
                            else if (paramType == DataTypeEnum.DateTime)
                            {
                                DateTime? udfDate = null;
                                // udfTypeObjectId 129 reads StartDate and 130 reads FinishDate;
                                // any other id leaves udfDate null for the comparison. An
                                // unparsable date throws, and the exception text is returned.
                                if (udfTypeObjectId == 129)
                                    udfDate = updValue.StartDate;
                                else if (udfTypeObjectId == 130)
                                    udfDate = updValue.FinishDate;
                                // An empty date submission is compared as null against the
                                // stored date.
                                udfValueChanged = Helper.IsValueChanged(udfDate, udfValue == null ? null : DateTime.Parse(udfValue));
                            }
                        }
                        else if (udfValue != null)
                            udfValueChanged = true;

                        // An unchanged value returns early, before any row is built or written.
                        if (!udfValueChanged)
                            return "";

                        //inserting into CHGHEAD and CHGUDFVALUE Table
                        int maxTransactionId = dbContext.CHGHEADs.Any() ? dbContext.CHGHEADs.Max(h => h.transaction_id) : 0;
                        // Each recorded UDF change gets a new head and a new detail row; pending
                        // UDF rows are never looked up or reused.
                        var headObject = new CHGHEAD()
                        {
                            transaction_id = maxTransactionId + 1,
                            transaction_date = DateTime.Now,
                            request_user_name = userName,
                            request_user_id = userId,
                            update_date = DateTime.Now,
                            update_user = userName,
                            create_date = DateTime.Now,
                            delete_session_id = null,
                            delete_date = null
                        };

                        // new_udf_text is filled only for Text, and the number and date columns
                        // are filled below for their types, so exactly one new_udf_* column
                        // carries the value.
                        CHGUDFVALUE udfValueObject = new CHGUDFVALUE
                        {
                            transaction_id = headObject.transaction_id,
                            fk_id = activityObjectId,
                            status_code = "PENDING",
                            proj_id = projectId,
                            udf_type_id = udfTypeObjectId,
                            new_udf_text = paramType == DataTypeEnum.Text ? udfValue : null,
                            create_date = DateTime.Now,
                            create_user = userName,
                        };
                        // A non-numeric string makes Convert.ToDecimal throw before SubmitChanges,
                        // so nothing is written and the message is returned.
                        if (paramType == DataTypeEnum.Number)
                        {
                            if (udfValue == null)
                                udfValueObject.new_udf_number = null;
                            else
                                udfValueObject.new_udf_number = Convert.ToDecimal(udfValue);
                        }
                        // Same rule for dates: a null submission stores a null date, and an
                        // unconvertible string throws before anything is saved.
                        if (paramType == DataTypeEnum.DateTime)
                        {
                            if (udfValue == null)
                                udfValueObject.new_udf_date = null;
                            else
                                udfValueObject.new_udf_date = Convert.ToDateTime(udfValue);
                        }

                        dbContext.CHGHEADs.InsertOnSubmit(headObject);
                        dbContext.CHGUDFVALUEs.InsertOnSubmit(udfValueObject);
                        // The head and the UDF row are queued together and written by this single
                        // SubmitChanges call.
                        dbContext.SubmitChanges();
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return errorMessage;
        }
        #endregion

        /// <summary>
        /// Returns the newest PENDING row for the activity by transaction_id. The context is
        /// disposed on return, so the row is not tracked by any live context. A query error returns
        /// null, the same result as having no pending row.
        /// </summary>
        internal CHGTASK GetPendingTask(int activityObjectId)
        {
            using (var dbContext = new PMDBContextDataContext())
            {
                try
                {
                    return dbContext.CHGTASKs.OrderByDescending(t => t.transaction_id).FirstOrDefault(t => t.task_id == activityObjectId && t.status_code == "PENDING");
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Queries through the caller's context so that the returned row stays tracked and the
        /// caller's SubmitChanges saves edits made to it; this is the overload the CHGTASK writers
        /// use.
        /// </summary>
        internal CHGTASK GetPendingTask(int activityObjectId, PMDBContextDataContext dbContext)
        {
            try
            {
                return dbContext.CHGTASKs.OrderByDescending(t => t.transaction_id).FirstOrDefault(t => t.task_id == activityObjectId && t.status_code == "PENDING");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when no row has this task_id. More than one match throws,
        /// which is caught here and also returns null.
        /// </summary>
        internal TASK GetTask(int activityObjectId)
        {
            using (var dbContext = new PMDBContextDataContext())
            {
                try
                {
                    return dbContext.TASKs.SingleOrDefault(t => t.task_id == activityObjectId);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        #region CHGTASKPROC
        /// <summary>
        /// Compares a step's name and percent with the values held in P6 and records only the
        /// changed ones on a new CHGTASKPROC row. Nothing is reused from earlier pending rows.
        /// </summary>
        internal string UpdateEntryInCHGTASKPROC(int activityStepObjectId, int activityObjectId, string stepName, decimal? percentComplete, string userName, int userId)
        {
            string errorMessage = "";

            bool stepNameChanged = false, percentageCompleteChanged = false;
            try
            {
                using (var db = new PMDBContextDataContext())
                    try
                    {
                        var step = new CodesAssignmentsOwnersSteps(credentials).GetActivityStep(activityStepObjectId.ToString());
                        // When the step lookup returns null, both flags stay false, nothing is
                        // written and an empty string is returned.
                        if (step != null)
                        {
                            stepNameChanged = step.Name != stepName;
                            // The step percent is compared as a double on the percent scale: a
                            // stored 50 and a percentComplete of 0.5 give 50 == 50, so no change.
                            // A null percentComplete throws here and is returned as the message.
                            percentageCompleteChanged = step.PercentComplete.Value != (double)percentComplete.Value * 100;
                        }

                        if (stepNameChanged || percentageCompleteChanged)
                        {
                            int maxTransactionId = db.CHGHEADs.Any() ? db.CHGHEADs.Max(h => h.transaction_id) : 0;
                            // The head row is built only once a change is known; its id is the
                            // highest transaction_id plus one, or 1 on an empty table.
                            var headObject = new CHGHEAD()
                            {
                                transaction_id = maxTransactionId + 1,
                                transaction_date = DateTime.Now,
                                request_user_name = userName,
                                request_user_id = userId,
                                update_date = DateTime.Now,
                                update_user = userName,
                                create_date = DateTime.Now,
                                delete_session_id = null,
                                delete_date = null
                            };

                            // proj_id for the change row comes from the TASK row read through the
                            // same context. If no TASK row exists, the access to task.proj_id
                            // throws and the exception text is returned.
                            TASK task = db.TASKs.SingleOrDefault(t => t.task_id == activityObjectId);
                            // proc_id is taken from the fetched step, not from the
                            // activityStepObjectId parameter. A field that did not change is
                            // stored as null.
                            CHGTASKPROC stepObject = new CHGTASKPROC
                            {
                                transaction_id = headObject.transaction_id,
                                proc_id = step.ObjectId,
                                task_id = activityObjectId,
                                status_code = "PENDING",
                                proj_id = task.proj_id,
                                new_complete_pct = percentageCompleteChanged ? percentComplete : null,
                                proc_name = stepNameChanged ? stepName : null,
                                create_date = DateTime.Now,
                                create_user = userName,
                            };

                            db.CHGHEADs.InsertOnSubmit(headObject);
                            db.CHGTASKPROCs.InsertOnSubmit(stepObject);
                            // The head and the step row are written together by this one
                            // SubmitChanges call.
                            db.SubmitChanges();
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = ex.Message;
                    }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return errorMessage;
        }
        #endregion

        #region CHGHEAD
        /// <summary>
        /// Creates and saves a head row on its own and returns it. The date and progress parameters
        /// are not stored on the head.
        /// </summary>
        CHGHEAD CreateEntryInCHGHEAD(int activityObjectId, decimal? percentComplete, decimal? remainingDuration, DateTime actualStartDate, DateTime actualEndDate, DateTime expectedFinishDate, string userName, int userId)
        {
            // Nothing in this method catches exceptions, so database errors reach the caller
            // instead of being returned as text.
            CHGHEAD headObject = null;
            #region CHGHEAD
            using (var dbContext = new PMDBContextDataContext())
            {
                // The same id rule as the other writers applies, but this method submits
                // immediately in its own context, separate from any detail row the caller writes
                // later.
                int maxTransactionId = dbContext.CHGHEADs.Any() ? dbContext.CHGHEADs.Max(h => h.transaction_id) : 0;
                if (maxTransactionId >= 0)
                {
                    headObject = new CHGHEAD()
                    {
                        transaction_id = maxTransactionId + 1,
                        transaction_date = DateTime.Now,
                        request_user_name = userName,
                        request_user_id = userId,
                        update_date = DateTime.Now,
                        update_user = userName,
                        create_date = DateTime.Now,
                        delete_session_id = null,
                        delete_date = null
                    };

                    dbContext.CHGHEADs.InsertOnSubmit(headObject);
                    dbContext.SubmitChanges();
                }
            }
            #endregion
            // Null is returned only if the id guard above is not met; otherwise the head as saved
            // is returned.
            return headObject;
        }
        #endregion
    }
}
