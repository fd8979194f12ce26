/*
 * Names the data-source columns read for each marker's id, latitude, longitude and label. An empty
 * name skips that field.
 */
namespace ElbeRix.Portal.PortletPlugin.Map.Configuration
{
    public class MarkersDatasource
    {
        public string LatitudeColumnName { get; set; }

        public string LongitudeColumnName { get; set; }

        public string MarkerIdColumnName { get; set; }

        public string MarkerLabelColumnName { get; set; }
    }
}
