/*
 * Describes a server object's name, folder, type, input and output kinds and public properties,
 * and keeps further application settings as strings in the ApplicationMetaData dictionary. Typed
 * getters read keys such as "ApplicationName" or "BackgroundColorIndex" through ValueOrNull and
 * parse them with defaults, and setters write through SetValue. Titles and descriptions use the
 * simple string form of SharedMultilanguageString. ToSharedWorkflowHeader builds a partial header
 * from these values: the title falls back to Name under an empty language code, and a null theme
 * falls back to the default theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectMetaData
    {
        public bool Deleted { get; set; }
        public Guid FolderIdentifier { get; set; }
        public string Name { get; set; }
        public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
        /// <summary>
        /// Both collections are initialised so that new instances start non-null, although their
        /// setters still accept null.
        /// </summary>
        public List<SharedPublicPropertyDescription> PublicProperties { get; set; } = new List<SharedPublicPropertyDescription>();
        public ServerObjectType Type { get; set; }
        public SharedWorkflowOutputType WorkflowOutputType { get; set; }
        public Dictionary<string, string> ApplicationMetaData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A null dictionary and a missing key both give null, so every getter below treats "not
        /// set" the same way.
        /// </summary>
        private string ValueOrNull(string key) => ApplicationMetaData != null && ApplicationMetaData.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Recreates the dictionary if it was set to null, and overwrites an existing key instead
        /// of throwing.
        /// </summary>
        private void SetValue(string key, string value)
        {
            if (ApplicationMetaData == null) ApplicationMetaData = new Dictionary<string, string>();
            ApplicationMetaData[key] = value;
        }

        public SharedMultilanguageString GetTitleOrNull()
        {
            var value = ValueOrNull("ApplicationName");
            // An empty stored string counts as unset. Example: "en:Invoices;de:Rechnungen" becomes
            // two translations.
            return string.IsNullOrEmpty(value) ? null : SharedMultilanguageString.FromSimpleString(value);
        }

        public SharedMultilanguageString GetDescriptionOrNull()
        {
            var value = ValueOrNull("ApplicationDescription");
            return string.IsNullOrEmpty(value) ? null : SharedMultilanguageString.FromSimpleString(value);
        }

        public string GetIconOrStringEmpty() => ValueOrNull("IconStringName") ?? string.Empty;

        /// <summary>
        /// A missing or non-numeric value gives 0: "7" gives 7, "seven" gives 0. The index is not
        /// checked against the theme.
        /// </summary>
        public int GetBackgroundColorIndex() => int.TryParse(ValueOrNull("BackgroundColorIndex"), out var index) ? index : 0;

        /// <summary>Older objects keep a colour code ("Color") instead of an index: the default theme's index for it replaces it.</summary>
        public void ReplaceColorWithColorIndex()
        {
            // Without a "Color" key nothing changes.
            var color = ValueOrNull("Color");
            if (color == null) return;
            // ValueOrNull returned non-null, so the dictionary exists here.
            ApplicationMetaData.Remove("Color");
            // An index that is already stored wins and the colour is simply dropped; otherwise the
            // default theme maps the code, with 0 passed as the fallback.
            if (ValueOrNull("BackgroundColorIndex") == null)
                SetValue("BackgroundColorIndex", SharedTheme.DefaultTheme.IndexForHexCodeOrDefault(color, 0).ToString());
        }

        /// <summary>
        /// Defaults to true: a missing or unparsable value counts as yes, and only a parsable
        /// "false", in any case, returns false.
        /// </summary>
        public bool GetShouldParticipateInMonitoring() => !bool.TryParse(ValueOrNull("ParticipateInMonitoring"), out var value) || value;

        public string GetProcessIdTemplateOrNull() => ValueOrNull("ProcessIdTemplate");

        public string GetApplicationShortNameOrNull() => ValueOrNull("ApplicationShortName");

        /// <summary>
        /// Not validated; a null short name is stored and later returned as null.
        /// </summary>
        public void SetApplicationShortName(string shortName) => SetValue("ApplicationShortName", shortName);

        /// <summary>The upper-case letters and digits of the name, at most six; "APP" when it has none.</summary>
        public string GetDefaultApplicationShortName()
        {
            // Example: "Order entry 2" gives "ORDERE", and "-- !" gives "APP".
            // char.IsLetterOrDigit also accepts non-ASCII letters.
            var letters = new string((Name ?? string.Empty).Where(char.IsLetterOrDigit).Select(char.ToUpperInvariant).Take(6).ToArray());
            return letters.Length > 0 ? letters : "APP";
        }

        public void SetApplicationCreatedBy(string fullName) => SetValue("CreatedBy", fullName);

        /// <summary>
        /// Uses the server's local time and current culture, so the month abbreviation depends on
        /// the server's language settings.
        /// </summary>
        public void SetApplicationCreatedDate() => SetValue("CreatedDate", DateTime.Now.ToString("d MMM yyyy"));
        /// <summary>Hours between offline updates of the workflow ("OfflineUpdateInterval"); 24 when not set.</summary>
        public int GetOfflineUpdateInterval() => int.TryParse(ValueOrNull("OfflineUpdateInterval"), out var hours) ? hours : 24;
        /// <summary>The workflow header the metadata describes, coloured with the theme.</summary>
        public SharedWorkflowHeader ToSharedWorkflowHeader(SharedTheme theme, Guid identity, Guid version) =>
            new SharedWorkflowHeader
            {
                Identity = identity,
                Version = version,
                Title = GetTitleOrNull() ?? new SharedMultilanguageString(string.Empty, Name),
                Description = GetDescriptionOrNull(),
                Icon = GetIconOrStringEmpty(),
                ThemeColor = (theme ?? SharedTheme.DefaultTheme).HexCodeForIndexOrFirstOrEmpty(GetBackgroundColorIndex()),
                WorkflowOutputType = WorkflowOutputType
            };
    }
}
