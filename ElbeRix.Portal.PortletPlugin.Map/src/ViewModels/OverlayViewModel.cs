/*
 * Builds one overlay from a data-source row. It reads the id and GeoJSON text from the columns
 * named in OverlaysDatasource, then blanks the GeoJSON cell and keeps the row as Data. This way
 * the geometry is sent only once.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Map.Configuration;

namespace ElbeRix.Portal.PortletPlugin.Map.ViewModels
{
    public class OverlayViewModel
    {
        public string Id { get; set; }

        public string GeoJSON { get; set; }

        public RowDto Data { get; set; }

        public void Create(PluginConfigurationBase configurationBase, RowDto row)
        {
            // A configuration that is not a MapConfiguration leaves every property null, including
            // Data.
            var configuration = configurationBase as MapConfiguration;
            if (configuration != null)
            {
                // Id and GeoJSON are read only when their column names are set.
                if (!string.IsNullOrEmpty(configuration.OverlaysDatasource.OverlayIdColumnName))
                {
                    Id = row[configuration.OverlaysDatasource.OverlayIdColumnName].ToString();
                }
                if (!string.IsNullOrEmpty(configuration.OverlaysDatasource.GeoJSONColumnName))
                {
                    GeoJSON = row[configuration.OverlaysDatasource.GeoJSONColumnName].ToString();
                }

                // Make sure GeoJSON does not get send to the client in the Data:
                row[configuration.OverlaysDatasource.GeoJSONColumnName] = string.Empty;

                Data = row;
            }
        }
    }
}
