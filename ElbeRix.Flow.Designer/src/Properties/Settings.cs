/*
 * Holds the Studio's settings through ApplicationSettingsBase: one read-only application-scope
 * address, plus user-scope sizes, places and a maximized flag for step dialogs. Each property
 * reads and writes the base indexer under its own name, so a saved value is found by property
 * name; renaming a property leaves values saved under the old name unread. When no value is saved,
 * the default strings are converted to Point, Size or bool.
 */
using System.Configuration;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Properties
{
    /// <summary>
    /// The Studio's settings: the launcher's address (application scope, from the app.config) and
    /// the sizes and places of the step dialogs (user scope, saved per user by Save).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so that reads and writes from different
        /// threads go through a lock.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// This setting has only a getter: the code never changes it, and it is read as stored.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("net.pipe://localhost/ElberixFlowLauncher")]
        public string HostBaseAddress => (string)this[nameof(HostBaseAddress)];

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point AssertionStepLocation
        {
            get => (Point)this[nameof(AssertionStepLocation)];
            set => this[nameof(AssertionStepLocation)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AssertionStepMaximized
        {
            get => (bool)this[nameof(AssertionStepMaximized)];
            set => this[nameof(AssertionStepMaximized)] = value;
        }

        /// <summary>
        /// "800, 600" is width, then height, as Size's converter reads it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("800, 600")]
        public Size AssertionStepWindowSize
        {
            get => (Size)this[nameof(AssertionStepWindowSize)];
            set => this[nameof(AssertionStepWindowSize)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point AssignmentLocation
        {
            get => (Point)this[nameof(AssignmentLocation)];
            set => this[nameof(AssignmentLocation)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("800, 600")]
        public Size AssignmentWindowSize
        {
            get => (Size)this[nameof(AssignmentWindowSize)];
            set => this[nameof(AssignmentWindowSize)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("800, 600")]
        public Size ColumnListWindowSize
        {
            get => (Size)this[nameof(ColumnListWindowSize)];
            set => this[nameof(ColumnListWindowSize)] = value;
        }
    }
}
