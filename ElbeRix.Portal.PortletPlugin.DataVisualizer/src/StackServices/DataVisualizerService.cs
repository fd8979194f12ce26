/*
 * Answers the card-list request by reading the portlets from the portal unit of work, keeping
 * those whose PortletType is DataVisualizerCard, and projecting each to an anonymous object with
 * Id, InternalName and Title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.DataVisualizer.Requests;

namespace ElbeRix.Portal.PortletPlugin.DataVisualizer.StackServices
{
    /// <summary>
    /// Service that lists the data visualizer cards
    /// </summary>
    public class DataVisualizerService : BaseService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;

        /// <summary>
        /// Constructor for the DataVisualizerService.
        /// </summary>
        public DataVisualizerService(PortalUnitOfWork portalUnitOfWork, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        /// <summary>
        /// Get the cards.
        /// </summary>
        public IEnumerable<object> Get(DVCListRequest request)
        {
            // The filter string matches the card plugin package's code exactly, so any other
            // portlet type is left out.
            var element = _portalUnitOfWork.PortletRepository.Get().Where(x => x.PortletType == "DataVisualizerCard").Select(x => new 
            {
                x.Id,
                x.InternalName,
                x.Title
            });
            // ToList runs the query here, so the caller gets a built list, empty when no card
            // portlet exists.
            return element.ToList();
        }
    }
}
