/*
 * The per-resource entry returned by the stack service: the resource's id and name with its list
 * of buckets.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels
{
    public class ResultViewModel
    {
        public string ResourceId { get; set; }
        public string ResourceName { get; set; }
        public List<BucketsAndTasks> BucketsAndTasks { get; set; }
    }
}
