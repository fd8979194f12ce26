/*
 * Response body for both map endpoints: a list of markers and a list of overlays.
 */
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Map.ViewModels
{
    public class MapViewModel
    {
        public List<MarkerViewModel> Markers { get; set; }

        public List<OverlayViewModel> Overlays { get; set; }
    }
}
