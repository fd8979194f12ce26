/*
 * Groups each resource's assigned tasks into date buckets by task end date and flags buckets whose
 * summed weight exceeds a configured volume. BuildResult sets the culture state, then GetData runs
 * three queries through the execution service (resources, assignments, tasks) and turns every row
 * into a view model. For each resource, assignments are joined to tasks and each matching task is
 * copied with that assignment's id and units as its weight. BuildBuckets then picks a month, week
 * or day layout from BucketsMode. The bucket builders are lazy iterators that read the culture
 * properties, so they depend on BuildResult having set them; BuildResult materialises them with
 * ToList while that state is current.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Requests;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels;
using ElbeRix.Portal.Services.Execution;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.Services
{
    public class ResourceBucketsService
    {
        private readonly  IPaginableExecutionService executionService;
        private readonly  ResourceBucketsHelper resourceBucketsHelper;
        
        /// <summary>
        /// Matched against request.BucketsMode by the switch in BuildBuckets, which compares
        /// case-sensitively; any other value, including null, yields an empty bucket list.
        /// </summary>
        private const string MONTHS_MODE = "Months";
        private const string WEEKS_MODE  = "Weeks";
        private const string DAYS_MODE   = "Days";
        private const string SINGLE_WEEK_MODE = "SingleWeek";
        private const string SINGLE_DAY_MODE = "SingleDay";

        /// <summary>
        /// Set at the start of every BuildResult call and read by the bucket builders, so one
        /// instance always carries the culture of its most recent BuildResult call.
        /// </summary>
        private CultureInfo CurrentCulture { get; set; }

        private DayOfWeek FirstDayOfWeek { get; set; }

        private CalendarWeekRule WeekRule { get; set; }

        /// <summary>
        /// The trailing Z is literal text; the DateTime is formatted as it stands, without any
        /// conversion to UTC.
        /// </summary>
        private static string UtcDateTimeFormat
        {
            get { return "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'"; }
        } 

        public ResourceBucketsService(IPaginableExecutionService executionService, ResourceBucketsHelper resourceBucketsHelper)
        {
            this.executionService = executionService ?? throw new ArgumentNullException("executionService");
            this.resourceBucketsHelper = resourceBucketsHelper ?? throw new ArgumentNullException("resourceBucketsHelper");
        }

        public List<ResultViewModel> BuildResult(ResourceBucketsRequest request, PluginConfigurationBase configuration, IWebSession session)
        {
            // Initialize culture settings
            try
            {
                // An unrecognised culture name falls back to en-US instead of failing the request.
                this.CurrentCulture = new CultureInfo(request.CurrentUiCulture);
            }
            catch (CultureNotFoundException)
            {
                this.CurrentCulture = new CultureInfo("en-US");
            }

            // These two culture values drive every week-number calculation in the single-week and
            // weeks modes.
            this.FirstDayOfWeek = this.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            this.WeekRule = this.CurrentCulture.DateTimeFormat.CalendarWeekRule;

            // Retrieve data from database
            List<ResultViewModel> res = new List<ResultViewModel>();

            List<ResourceViewModel> resourcesForFilteredTasks;
            List<AssignmentViewModel> assignmentsForFilteredTasks;
            List<TaskViewModel> filteredTasks;
            this.GetData(request, configuration, session, out resourcesForFilteredTasks, out assignmentsForFilteredTasks, out filteredTasks);

            foreach (var resource in resourcesForFilteredTasks)
            {
                // Joins assignments to tasks on TaskId = Id and keeps this resource's assignments.
                // Each match yields a separate copy of the task carrying that assignment's id and
                // units, so a task assigned twice to the same resource appears twice. Tasks with
                // no assignment are dropped, and so are tasks without an End date; the weeks
                // builder relies on this second filter.
                List<TaskViewModel> tasksForResource = assignmentsForFilteredTasks.Join(filteredTasks, ass => ass.TaskId, t => t.Id, (ass, t) => new { ass, t }).Where(t => t.ass.ResourceId == resource.Id).Select(t => new { Task = ExtendTaskViewModel(t.t, t.ass.Id, t.ass.Units) }).ToList().Select(ti => ti.Task).Where(t => t.End.HasValue).ToList();
                
                IEnumerable<BucketsAndTasks> buckets = BuildBuckets(tasksForResource, request, configuration);

                // A result is added for every resource, even one with no tasks; its buckets are
                // then still produced, each holding only what AddEmptyTask adds.
                res.Add(new ResultViewModel()
                {
                    ResourceId = resource.Id,
                    ResourceName = resource.Title,
                    BucketsAndTasks = buckets.ToList()
                });
            }

            return res;
        }

        /// <summary>
        /// Copies the mapped properties into a new instance so that a task shared by several
        /// assignments is not changed when one copy gets its assignment id and weight. A new
        /// AutoMapper configuration is built on every call, which means once per joined task.
        /// </summary>
        public TaskViewModel ExtendTaskViewModel(TaskViewModel baseTaskViewModel, string assId, decimal units)
        {
            TaskViewModel extendedTaskViewModel = new TaskViewModel();
            new AutoMapper.MapperConfiguration(cfg => cfg.CreateMap(typeof(TaskViewModel), typeof(TaskViewModel))).CreateMapper().Map(baseTaskViewModel, extendedTaskViewModel);
            extendedTaskViewModel.AssignmentId = assId;
            extendedTaskViewModel.weight = units;
            return extendedTaskViewModel;
        }

        private IEnumerable<BucketsAndTasks> BuildBuckets(List<TaskViewModel> filteredTasks, ResourceBucketsRequest request, PluginConfigurationBase configuration)
        {
            // Defaults to the current local time. If BasicFilter is present but cannot be parsed,
            // TryParse sets input to DateTime.MinValue rather than leaving it at now.
            DateTime input = DateTime.Now;

            if (!string.IsNullOrEmpty(request.BasicFilter))
            {
                DateTime.TryParse(request.BasicFilter, out input);
            }
            
            ResourceBucketsConfiguration customConfiguration = configuration as ResourceBucketsConfiguration;
            
            // Guards the as-cast above, so customConfiguration is non-null in every case of the
            // switch.
            if (!(configuration is ResourceBucketsConfiguration))
            {
                throw new Exception("Resource buckets : invalid configuration");
            }

            switch (request.BucketsMode)
            {
                case MONTHS_MODE:
                    // Centres the scope on the input month. For example, 6 default months plus an
                    // extension of 1 gives 7 / 2 = 3, so for a May input the seven buckets run
                    // from February through August.
                    int numberOfMonthsBeforeAndAfter = (customConfiguration.ScopeConfiguration.DefaultNoOfMonths + request.ScopeExtension) / 2;                    
                    DateTime firstDayOfMonthBase = new DateTime(input.Year, input.Month, 1).AddMonths(-numberOfMonthsBeforeAndAfter);
                    return BuildMonthsBuckets(filteredTasks, firstDayOfMonthBase, customConfiguration.ScopeConfiguration.DefaultNoOfMonths + request.ScopeExtension, customConfiguration.ScopeConfiguration.MonthVolume);

                case WEEKS_MODE:
                    return BuildWeeksBuckets(filteredTasks, input, customConfiguration.ScopeConfiguration.DefaultNoOfWeeks, request.ScopeExtension, customConfiguration.ScopeConfiguration.WeekVolume);

                case DAYS_MODE:                    
                    // With 5 default days and no extension, 5 / 2 = 2, so the five buckets run
                    // from two days before input to two days after. The time of day in input is
                    // kept, but day matching compares only the date parts.
                    int numberOfDaysBeforeAndAfter = (customConfiguration.ScopeConfiguration.DefaultNoOfDays + request.ScopeExtension) / 2;
                    DateTime firstDayOfDay = input.AddDays(-numberOfDaysBeforeAndAfter);
                    return BuildDaysBuckets(filteredTasks, firstDayOfDay, customConfiguration.ScopeConfiguration.DefaultNoOfDays + request.ScopeExtension, customConfiguration.ScopeConfiguration.DayVolume);

                case SINGLE_WEEK_MODE:
                    int currentWeek = this.CurrentCulture.Calendar.GetWeekOfYear(input, this.WeekRule, this.FirstDayOfWeek);                    
                    // Early January days can fall in week 52 or 53 of the previous year; in that
                    // case the week is looked up in the previous year so FirstDateOfWeek returns a
                    // date in late December.
                    int currentWeekYear = (input.Month == 1 && currentWeek >= 52) ? input.Year - 1 : input.Year;
                    DateTime firstDayOfWeek = this.resourceBucketsHelper.FirstDateOfWeek(currentWeekYear, currentWeek, this.CurrentCulture);                    
                    // Seven one-day buckets starting on the culture's first day of the week that
                    // contains input.
                    return BuildDaysBuckets(filteredTasks, firstDayOfWeek, 7, customConfiguration.ScopeConfiguration.DayVolume);

                case SINGLE_DAY_MODE:
                    return BuildDaysBuckets(filteredTasks, input, 1, customConfiguration.ScopeConfiguration.DayVolume);

                default:
                    return new List<BucketsAndTasks>();
            }
        }

        /// <summary>
        /// Build a bucket for each month
        /// </summary>
        /// <param name="tasks">tasks list</param>
        /// <param name="firstDay">the beginning of the scope</param>
        /// <param name="noOfMonthsToShow">the lenght of scope </param>
        /// <returns>A bucket for each month</returns>
        private IEnumerable<BucketsAndTasks> BuildMonthsBuckets(List<TaskViewModel> tasks, DateTime firstDay, int noOfMonthsToShow, int bucketVolume)
        {
            // One bucket per calendar month, matched on the year and month of End. A bucket counts
            // as overloaded only when its total weight is strictly greater than the volume, so a
            // total equal to the volume is not flagged.
            for (int monthNo = 0; monthNo < noOfMonthsToShow; monthNo++)
            {
                DateTime currentMonth = firstDay.AddMonths(monthNo);
                List<TaskViewModel> filteredTasks = tasks.Where(x => x.End.HasValue && x.End.Value.Year == currentMonth.Year && x.End.Value.Month == currentMonth.Month).ToList();
                decimal monthTotalWeight = filteredTasks.Sum(t => t.weight);
                // Called after the total is computed, so the total passed to the flag below
                // reflects only the real tasks.
                this.resourceBucketsHelper.AddEmptyTask(bucketVolume, currentMonth, filteredTasks, monthTotalWeight);

                // Title is the year followed by the abbreviated month name, both in the request
                // culture.
                string bucketTitle = currentMonth.ToString("yyyy", CurrentCulture) + " "+ currentMonth.ToString("MMM", CurrentCulture);
                yield return this.BuildBucketsAndTasks(currentMonth, bucketTitle, filteredTasks, (monthTotalWeight > bucketVolume));
            }
        }

        /// <summary>
        /// Build a bucket for each day
        /// </summary>
        /// <param name="tasks">tasks list</param>
        /// <param name="firstDay">the beginning of the scope</param>
        /// <param name="noOfDaysToShow">the lenght of scope </param>
        /// <returns>A bucket for each day</returns>
        private IEnumerable<BucketsAndTasks> BuildDaysBuckets(List<TaskViewModel> tasks, DateTime firstDay, int noOfDaysToShow, int bucketVolume)
        {
            for (int dayNo = 0; dayNo < noOfDaysToShow; dayNo++)
            {
                DateTime currentDay = firstDay.AddDays(dayNo);
                // Matches tasks whose End falls on the same calendar date, ignoring its time of
                // day.
                List<TaskViewModel> filteredTasks = tasks.Where(x => x.End.HasValue && x.End.Value.Year == currentDay.Year && x.End.Value.Month == currentDay.Month && x.End.Value.Day == currentDay.Day).ToList();
                decimal dayTotalWeight = filteredTasks.Sum(t => t.weight);
                this.resourceBucketsHelper.AddEmptyTask(bucketVolume, currentDay, filteredTasks, dayTotalWeight);
                yield return this.BuildBucketsAndTasks(currentDay, currentDay.ToString("D", CurrentCulture), filteredTasks, (dayTotalWeight > bucketVolume));
            }
        }

        /// <summary>
        /// Build a bucket for each week
        /// </summary>
        /// <param name="tasks">tasks list</param>
        /// <param name="input">the central day of the scope </param>
        /// <param name="noOfWeeksToShow">the lenght of scope </param>
        /// <param name="scopeExtension">the week number of extra pagination </param>
        /// <returns>A bucket for each week</returns>
        private IEnumerable<BucketsAndTasks> BuildWeeksBuckets(List<TaskViewModel> tasks, DateTime input, int noOfWeeksToShow, int scopeExtension, int bucketVolume)
        {
            int weekNoFirst;
            int weekNoLast;
            DateTime firstWeekStart;

            // When input is the first of a month, the range covers the weeks containing that
            // month's first and last days, extended by scopeExtension weeks. Otherwise the range
            // is centred on input.
            if (input.Day == 1)
            {
                DateTime firstDayOfMonth = new DateTime(input.Year, input.Month, 1);
                DateTime lastDayOfMonth = firstDayOfMonth.AddMonths(1).AddDays(-1);
                weekNoFirst = this.CurrentCulture.Calendar.GetWeekOfYear(firstDayOfMonth, this.WeekRule, this.FirstDayOfWeek);
                weekNoLast = this.CurrentCulture.Calendar.GetWeekOfYear(lastDayOfMonth, this.WeekRule, this.FirstDayOfWeek);
                weekNoLast+= scopeExtension;
                int weekYear = (input.Month == 1 && weekNoFirst >= 52) ? input.Year - 1 : input.Year;
                firstWeekStart = this.resourceBucketsHelper.FirstDateOfWeek(weekYear, weekNoFirst, this.CurrentCulture);
                // A 1 January in the last week of the year before starts the week before week 1.
                weekNoFirst = weekYear < input.Year ? 0 : weekNoFirst;
            }
            else
            {
                // Half of the requested weeks, in days, before input. For example, 4 default weeks
                // plus 1 of extension gives 5 / 2 = 2, so the scope starts 14 days earlier.
                // Because the loop bound is inclusive, 4 + 1 + 1 = 6 buckets are produced.
                int numberOfWeeksBeforeAndAfter = ((scopeExtension + noOfWeeksToShow) / 2) * 7;

                // Rebuilding the date from its parts drops the time of day before stepping back.
                DateTime firstDayExtended = new DateTime(input.Year,input.Month,input.Day).AddDays(-numberOfWeeksBeforeAndAfter);

                weekNoFirst = this.CurrentCulture.Calendar.GetWeekOfYear(firstDayExtended, this.WeekRule, this.FirstDayOfWeek);
                weekNoLast = weekNoFirst + noOfWeeksToShow + scopeExtension;
                int weekYear = (firstDayExtended.Month == 1 && weekNoFirst >= 52) ? firstDayExtended.Year - 1 : firstDayExtended.Year;
                firstWeekStart = this.resourceBucketsHelper.FirstDateOfWeek(weekYear, weekNoFirst, this.CurrentCulture);
            }



            // weekNo serves only as an offset from weekNoFirst. Bucket dates come from
            // firstWeekStart, so numbers past 52 still produce consecutive weeks, and the label is
            // recomputed from the actual date.
            for (int weekNo = weekNoFirst; weekNo <= weekNoLast; weekNo++)
            {
                DateTime firstDay = firstWeekStart.AddDays(7 * (weekNo - weekNoFirst));
                DateTime lastDay = firstDay.AddDays(6);
                int weekNoForLabel = this.CurrentCulture.Calendar.GetWeekOfYear(firstDay, this.WeekRule, this.FirstDayOfWeek);
                // Reads End.Value without a HasValue check, so the tasks passed in must all have
                // an End date; BuildResult filters them that way. Matching is inclusive on both
                // the first and last day of the week.
                List<TaskViewModel> filteredTasks = tasks.Where(x => x.End.Value.Date <= lastDay.Date && x.End.Value.Date >= firstDay.Date).ToList();
                decimal weekTotalWeight = filteredTasks.Sum(t => t.weight);
                // Unlike the month and day builders, this passes the week's last day to
                // AddEmptyTask, not the bucket's first day.
                this.resourceBucketsHelper.AddEmptyTask(bucketVolume, lastDay, filteredTasks, weekTotalWeight);

                // Title has the form "week number: first day   last day", both dates in the
                // culture's short date pattern.
                string bucketTitle = string.Format("{0}: {1}   {2}",weekNoForLabel, firstDay.ToString("d", CurrentCulture), lastDay.ToString("d", CurrentCulture));
                yield return this.BuildBucketsAndTasks(firstDay, bucketTitle, filteredTasks, (weekTotalWeight > bucketVolume));
            }
        }

        /// <summary>
        /// Formats the identifier with the invariant culture so it has the same shape whatever
        /// culture the request uses.
        /// </summary>
        public BucketsAndTasks BuildBucketsAndTasks(DateTime bucketIdentifier, string bucketTitle, List<TaskViewModel> tasks, bool isOverloaded)
        {
            BucketsAndTasks res = new BucketsAndTasks
            {
                BucketIdentifier = bucketIdentifier.ToString(UtcDateTimeFormat, CultureInfo.InvariantCulture),
                BucketTitle =  bucketTitle,
                Tasks = tasks,
                IsOverloaded = isOverloaded
            };
            return res;
        }

        /// <summary>
        /// Calling ToList forces each lazy query method, so every query runs exactly once here, in
        /// the order resources, assignments, tasks.
        /// </summary>
        private void GetData(ResourceBucketsRequest request, PluginConfigurationBase configuration, IWebSession session,
            out List<ResourceViewModel> resources, out List<AssignmentViewModel> assignments, out List<TaskViewModel> tasks)
        {
          
            resources = this.GetResources(request, configuration, session).ToList();
            assignments = this.GetAssignments(request, configuration, session).ToList();
            tasks = this.GetTasks(request, configuration, session).ToList();
        }

        /// <summary>
        /// Lazy: the query runs only when the result is enumerated. The helper builds the execution
        /// request from the request, the session is attached, and each returned row is mapped to a
        /// view model using the configuration. A null result or a null row list yields an empty
        /// sequence.
        /// </summary>
        public IEnumerable<ResourceViewModel> GetResources(ResourceBucketsRequest request, PluginConfigurationBase configuration, IWebSession session)
        {
            PaginableDataSourceExecutionDto resourceExecutionDto = this.resourceBucketsHelper.BuildResourcesExecutionDto(request);
            resourceExecutionDto.Session = session;
            PaginableDataSourceExecutionResultDto resourceData = this.executionService.Execute(resourceExecutionDto);
            
            if (resourceData?.Rows == null)
            {
                yield break; // No rows available for the given query.
            }

            foreach (var row in resourceData?.Rows)
            {
                ResourceViewModel vm = new ResourceViewModel();
                vm.Create(configuration, row);
                yield return vm;
            }
        }

        /// <summary>
        /// Same flow as GetResources, using the assignments query built by the helper; a null
        /// result or row list yields nothing.
        /// </summary>
        public IEnumerable<AssignmentViewModel> GetAssignments(ResourceBucketsRequest request, PluginConfigurationBase configuration, IWebSession session)
        {
            PaginableDataSourceExecutionDto assignmentExecutionDto = this.resourceBucketsHelper.BuildAssignmentsExecutionDto(request);
            assignmentExecutionDto.Session = session;
            PaginableDataSourceExecutionResultDto assignmentData = this.executionService.Execute(assignmentExecutionDto);

            if (assignmentData?.Rows == null)
            {
                yield break; // No rows available for the given query.
            }

            foreach (var row in assignmentData?.Rows)
            {
                AssignmentViewModel vm = new AssignmentViewModel();
                vm.Create(configuration, row);
                yield return vm;
            }
        }

        /// <summary>
        /// Same flow as GetResources, using the task query. The tasks are returned unfiltered, and
        /// BuildResult later drops those without an assignment or an End date.
        /// </summary>
        public IEnumerable<TaskViewModel> GetTasks(ResourceBucketsRequest request, PluginConfigurationBase configuration, IWebSession session)
        {
            PaginableDataSourceExecutionDto taskExecutionDto = this.resourceBucketsHelper.BuildTaskExecutionDto(request);
            taskExecutionDto.Session = session;
            PaginableDataSourceExecutionResultDto taskData = this.executionService.Execute(taskExecutionDto);

            if (taskData?.Rows == null)
            {
                yield break; // No rows available for the given query.
            }

            foreach (var row in taskData?.Rows)
            {
                TaskViewModel vm = new TaskViewModel();
                vm.Create(configuration, row);
                yield return vm;
            }
        }
    }
}
