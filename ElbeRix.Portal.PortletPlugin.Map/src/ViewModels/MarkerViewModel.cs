/*
 * Builds one map marker from a data-source row. It reads id, coordinates and label from the
 * columns named in the map's MarkersDatasource and keeps the full row as Data. Coordinates go
 * through GetDouble, which accepts either a dot or a comma as the decimal separator.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Interfaces.Configuration;
using ElbeRix.Portal.PortletPlugin.Map.Configuration;
using System;
using System.Globalization;

namespace ElbeRix.Portal.PortletPlugin.Map.ViewModels
{
	public class MarkerViewModel
	{
		public string Id { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public string Label { get; set; }

		public string Type { get; set; }

		public RowDto Data { get; set; }

		/// <summary>
		/// If the configuration is not a MapConfiguration, only Data is set. Each field is read
		/// only when its column name is non-empty, so an unmapped latitude or longitude stays 0.
		/// </summary>
		public void Create(PluginConfigurationBase configurationBase, RowDto row)
		{
			if (configurationBase is MapConfiguration configuration)
			{
				if (!string.IsNullOrEmpty(configuration.MarkersDatasource.MarkerIdColumnName))
				{
					Id = row[configuration.MarkersDatasource.MarkerIdColumnName].ToString();
				}
				if (!string.IsNullOrEmpty(configuration.MarkersDatasource.LatitudeColumnName))
				{
					Latitude = GetDouble(row[configuration.MarkersDatasource.LatitudeColumnName].ToString());
				}
				if (!string.IsNullOrEmpty(configuration.MarkersDatasource.LongitudeColumnName))
				{
					Longitude = GetDouble(row[configuration.MarkersDatasource.LongitudeColumnName].ToString());
				}
				if (!string.IsNullOrEmpty(configuration.MarkersDatasource.MarkerLabelColumnName))
				{
					Label = row[configuration.MarkersDatasource.MarkerLabelColumnName].ToString();
				}
			}
			Data = row;
		}

		/// <summary>
		/// Tries a dot as the decimal separator first, then a comma. For example, "53.55" parses on
		/// the first try. "53,55" fails there and is parsed again with a comma separator and
		/// NumberStyles.Any. A value that fails both throws from double.Parse.
		/// </summary>
		public static double GetDouble(string value)
		{
			// The clone is needed because the installed culture's NumberFormat is read-only; only
			// a copy can have its separator changed.
			NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
			format.NumberDecimalSeparator = ".";

			double result;
			if (double.TryParse(value, NumberStyles.Float, format, out result))
			{
				return result;
			}

			format.NumberDecimalSeparator = ",";

			return double.Parse(value, NumberStyles.Any, format);
		}
	}
}
