using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.ApplicationSettings;

namespace ElbeRix.Flow.Designer.Controls.Admin
{
    /// <summary>
    /// Remembers, per kind of admin detail (a key such as the type name), the label column width
    /// the user last gave the property grid, in the user settings.
    /// </summary>
    public static class AmazingGridColumnWidthHelper
    {
        /// <summary>The stored width of the key, or 0 (the grid's own minimum) when none is stored.</summary>
        public static int GetLabelColumnWidth(string key)
        {
            var mapping = StudioCurrent.UserSettings.Settings.AdminDetailsGridColumnWidthMapping;
            return mapping != null && mapping.TryGetValue(key, out var width) ? width : 0;
        }

        /// <summary>Stores the grid's label column width under the key whenever the user changes it.</summary>
        public static void AttachResizeEndedEvents(string key, AmazingPropertyGrid grid)
        {
            grid.LabelColumnWidthChanged += (sender, e) =>
            {
                var settings = StudioCurrent.UserSettings.Settings;
                if (settings.AdminDetailsGridColumnWidthMapping == null)
                    settings.AdminDetailsGridColumnWidthMapping = new System.Collections.Generic.Dictionary<string, int>();
                settings.AdminDetailsGridColumnWidthMapping[key] = grid.LabelColumnWidth;
            };
        }
    }
}
