/*
 * Serves the map's two POST endpoints and turns data-source rows into map view models. Each
 * handler loads the portlet and deserializes its stored JSON as MapConfiguration. It then runs a
 * data source under the current web session and wraps each returned row in a MarkerViewModel or an
 * OverlayViewModel. The map request yields markers with an empty overlay list. The overlays
 * request yields overlays with an empty marker list, so a full map takes both calls.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Map.Configuration;
using ElbeRix.Portal.PortletPlugin.Map.Requests;
using ElbeRix.Portal.PortletPlugin.Map.ViewModels;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Portlet;
using NServiceKit.ServiceHost;
using NServiceKit.Text;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.Services
{
    public class MapDataSourceStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableExecutionService;

        private readonly IExecutionService executionService;

        private readonly PortletService portletService;

        public MapDataSourceStackService(
            IPaginableExecutionService paginableExecutionService,
            IExecutionService executionService,
            ICacheDataProvider cacheDataProvider,
            PortletService portletService)
            : base(cacheDataProvider)
        {
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
        }

        /// <summary>
        /// Runs the overlay workflow named in the request, not the one stored in FlowConfiguration;
        /// the stored one only decides whether anything runs. With no OverlaysDataSource
        /// configured, it returns two empty lists without executing anything.
        /// </summary>
        public MapViewModel Post(OverlaysRequest overlaysRequest)
        {
            var overlays = new List<OverlayViewModel>();

            var portlet = this.portletService.Get(overlaysRequest.PortletId);
            var mapConfiguration = portlet.Configuration;
            var configurationBase = JsonSerializer.DeserializeFromString<MapConfiguration>(mapConfiguration);

            if (configurationBase.FlowConfiguration.OverlaysDataSource != null)
            {
                var dataSourceRequest = BuildOverlaysRequest(overlaysRequest);
                // The session is attached here because BuildOverlaysRequest is static and cannot
                // reach WebSession.
                dataSourceRequest.Session = this.WebSession;
                var dataSourceResult = this.executionService.Execute(dataSourceRequest);

                foreach (var row in dataSourceResult.Rows)
                {
                    var overlayViewModel = new OverlayViewModel();
                    overlayViewModel.Create(configurationBase, row);
                    overlays.Add(overlayViewModel);
                }
            }

            return new MapViewModel
            {
                Markers = new List<MarkerViewModel>(),
                Overlays = overlays
            };
        }

        /// <summary>
        /// Fetches markers through the paginated execution service, using the request's own
        /// data-source settings.
        /// </summary>
        public MapViewModel Post(MapRequest mapRequest)
        {
            var markers = new List<MarkerViewModel>();
            var overlays = new List<OverlayViewModel>();

            var portlet = this.portletService.Get(mapRequest.PortletId);
            var mapConfiguration = portlet.Configuration;
            var configurationBase = JsonSerializer.DeserializeFromString<MapConfiguration>(mapConfiguration);

            // These overrides replace whatever the client sent, so one call returns at most 1000
            // markers, taken from whichever page the request names.
            mapRequest.SkipTotal = true;
            mapRequest.PageSize = 1000;
            // Mapper copies the adjusted request into a plain execution DTO. The overrides must be
            // set before this call to be carried over.
            var paginableDataSourceRequest = Mapper.Map<PaginableDataSourceExecutionDto>(mapRequest);
            paginableDataSourceRequest.Session = this.WebSession;
            var paginableResult = this.paginableExecutionService.Execute(paginableDataSourceRequest);

            foreach (var row in paginableResult.Rows)
            {
                var markerViewModel = new MarkerViewModel();
                markerViewModel.Create(configurationBase, row);
                markers.Add(markerViewModel);
            }

            return new MapViewModel
            {
                Markers = markers,
                Overlays = overlays
            };
        }

        /// <summary>
        /// Builds a workflow data-source request from the overlay-specific fields, asking for page
        /// 1 with up to 10000 rows. The request's own PageNumber and PageSize are ignored. Only the
        /// filter, search, portlet id and cache flag are carried over.
        /// </summary>
        private static PaginableDataSourceExecutionDto BuildOverlaysRequest(OverlaysRequest overlaysRequest)
        {
            var dataSourceRequest = new PaginableDataSourceExecutionDto()
            {
                DataSourceType = "Workflow",
                OutputVariable = overlaysRequest.OverlaysOutputVariable,
                WorkflowId = overlaysRequest.OverlaysWorkflowId,
                PortletId = overlaysRequest.PortletId,
                RefreshWorkflowCache = overlaysRequest.RefreshWorkflowCache,
                PageSize = 10000,
                PageNumber = 1,
                RowFilter = overlaysRequest.RowFilter,
                Search = overlaysRequest.Search
            };
            return dataSourceRequest;
        }

    }
}
