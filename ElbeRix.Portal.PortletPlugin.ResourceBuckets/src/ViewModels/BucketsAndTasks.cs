/*
 * One bucket within a resource's result, with its identifier, title, overload flag and the tasks
 * placed in it.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels
{
    public class BucketsAndTasks
    {
        public string BucketIdentifier { get; set; }
        public string BucketTitle { get; set; }
        public bool IsOverloaded { get; set; }
        public List<TaskViewModel> Tasks { get; set; }
    }
}
