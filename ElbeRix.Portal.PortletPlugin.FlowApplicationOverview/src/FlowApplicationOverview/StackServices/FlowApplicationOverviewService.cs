/*
 * Answers the three plugin routes through the monitoring service, scoping every call by the
 * SittingKey GUID from the base service. Posting an ApplicationRequest turns its sort, paging and
 * filter values into a monitoring request and builds numbered rows. When a group code is present,
 * those rows are moved into groups. Posting an ApplicationHeaderRequest returns only the column
 * headers. The GET returns the name and id of each application in the current Language.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.ModelBuilders;
using ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Requests;
using ElbeRix.Portal.Services.Monitoring;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.StackServices
{
    public class FlowApplicationOverviewService : BaseService
    {
        private readonly IMonitoringService monitoringService;

        public FlowApplicationOverviewService(ICacheDataProvider cacheDataProvider, IMonitoringService monitoringService) : base(cacheDataProvider)
        {
            if(monitoringService == null) throw new ArgumentNullException(nameof(monitoringService));
            this.monitoringService = monitoringService;
        }

        public Flow.Communication.DC.Portal.Models.ResultViewModel Post(ApplicationRequest application)
        {
            var sortFields = new List<SharedOrderByField>();
            // Sort is iterated directly, so it must not be null. Asc is true only for
            // SortOrder.Asc; every other order is sent as descending.
            foreach (var sortPredicate in application.Sort)
            {
                sortFields.Add(new SharedOrderByField()
                {
                    Name = sortPredicate.Code,
                    Asc = sortPredicate.Order == Portal.DTO.DataSource.SortOrder.Asc
                });
            }
            var request = new SharedMonitoredApplicationInstancesRequest()
            {
                ApplicationIdentity = application.ApplicationIdentifier,
                LanguageCode = Language,
                PageNumber = application.PageNumber,
                PageSize = application.PageSize,
                StringFieldsFilter = application.StringFieldsFilter,
                OrderByFields = sortFields
            };
            // new Guid(SittingKey) throws when SittingKey is not a GUID string. Paging is passed
            // again so row ids continue across pages; for example, page 3 with size 10 starts at
            // id 21.
            var resultViewModel = ResultViewModelBuilder.Build(monitoringService.GetApplicationInstances(new Guid(SittingKey), request), application.PageNumber, application.PageSize);
            if (string.IsNullOrEmpty(application.Group?.Code))
            {
                return resultViewModel;
            }

            // Groups hold the same row objects, so Rows is cleared afterwards to return each row
            // only inside its group. Total stays the full count.
            resultViewModel.Groups = GroupBuilder.Build(application.Group.Code, resultViewModel.Headers, resultViewModel.Rows);
            resultViewModel.Rows.Clear();
            return resultViewModel;
        }

        public Flow.Communication.DC.Portal.Models.ResultViewModel Post(ApplicationHeaderRequest applicationHeaderRequest)
        {
            var request = new SharedMonitoredApplicationInstancesRequest()
            {
                ApplicationIdentity = applicationHeaderRequest.ApplicationIdentifier
            };
            // The header request carries only the application identity, with no language, paging
            // or filter.
            var headers = monitoringService.GetApplicationInstanceHeader(new Guid(SittingKey), request);
            return new Flow.Communication.DC.Portal.Models.ResultViewModel()
            {
                Headers = headers
            };
        }

        /// <summary>
        /// ToList runs the query and the mapping before the result is returned.
        /// </summary>
        public IEnumerable<ApplicationViewModel> Get(ApplicationsRequest flowApplicationOverviewRequest)
        {
            return monitoringService
                .GetApplications(new Guid(SittingKey), Language)
                .Select(application => new ApplicationViewModel()
                {
                    Name = application.ApplicationTitle,
                    Id = application.ApplicationIdentifier
                })
                .ToList();
        }
    }
}
