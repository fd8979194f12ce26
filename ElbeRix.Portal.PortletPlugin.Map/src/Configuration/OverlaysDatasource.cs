/*
 * Names the columns that hold each overlay's id and its GeoJSON text.
 */
namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
    public class OverlaysDatasource
    {
        public string OverlayIdColumnName { get; set; }

        public string GeoJSONColumnName { get; set; }
    }
}
