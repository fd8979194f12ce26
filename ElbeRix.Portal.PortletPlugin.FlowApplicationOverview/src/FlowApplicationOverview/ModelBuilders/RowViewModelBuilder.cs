using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.ModelBuilders
{
    public static class RowViewModelBuilder
    {
        /// <summary>
        /// pageNumber is 1-based. Rows get a running "id" that continues across pages.
        /// </summary>
        public static List<RowViewModel> Build(IEnumerable<SharedMonitoringApplicationInstance> instances, int pageNumber, int pageSize)
        {
            var rowCollection = new List<RowViewModel>();
            //kada se uradi skip prvi element uvek bude id 1
            pageNumber--;
            int id = 0;
            // Page 3 of size 20 gives id 40, so the first row is 41. Page 1, or a size of 0 or
            // less, starts at 1.
            if (pageSize > 0 && pageNumber > 0)
            {
                id = pageNumber * pageSize;
            }
            
            foreach (var instance in instances)
            {
                var rowViewModel = new RowViewModel();
                // Public properties come first, so a property named like one of the fixed keys
                // below is replaced by that fixed key's value.
                foreach (var key in instance.PublicProperties.Keys)
                {
                    rowViewModel.Add(key,instance.PublicProperties[key]);
                }

                rowViewModel["__startTime"] = instance.StartTime;
                rowViewModel["__endTime"] = instance.EndTimeOrNull;
                rowViewModel["__id"] = instance.InstanceIdenfier;
                rowViewModel["id"] = ++id;
                rowCollection.Add(rowViewModel);
            }
            return rowCollection;
        }
    }
}
