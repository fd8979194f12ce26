/*
 * Answers a posted ResourceBucketsRequest. It loads the portlet named by request.PortletId,
 * deserializes that portlet's JSON configuration, and hands it together with the request and the
 * current web session to ResourceBucketsService.BuildResult. It returns that service's
 * per-resource list unchanged.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Requests;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Services;
using ElbeRix.Portal.Services.Portlet;
using NServiceKit.Text;
using System;
using System.Web;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.ViewModels;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets.StackServices
{
    public class ResourceBucketsDataSourceStackService : BaseService
    {
        private readonly PortletService portletService;
        private readonly ResourceBucketsService resourceBucketsService;

        public ResourceBucketsDataSourceStackService(PortletService portletService, ResourceBucketsService resourceBucketsService,ICacheDataProvider cacheDataProvider):base(cacheDataProvider)
        {
            this.portletService = portletService??throw new ArgumentNullException(nameof(portletService));
            this.resourceBucketsService = resourceBucketsService ?? throw new ArgumentNullException(nameof(resourceBucketsService));
        }

        public System.Collections.Generic.List<ResultViewModel> Post(ResourceBucketsRequest request)
        {
            // The configuration is read from the portlet again on every post. Changes saved to the
            // portlet therefore apply from the next request, with nothing cached here.
            var configuration = JsonSerializer.DeserializeFromString<ResourceBucketsConfiguration>(portletService.Get(request.PortletId).Configuration);
            return resourceBucketsService.BuildResult(request, configuration, GetWebSession(GetCurrentContext()));
        }
    }
}
