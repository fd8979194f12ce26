/*
 * Serializable workflow settings for the property grid. Only Title is browsable, under
 * Presentation. The icon name, server object type and the two user restriction flags are hidden
 * from the grid but still stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.Designer
{
    [Serializable]
    public class WorkflowProperties
    {
        private string iconStringName;

        /// <summary>
        /// Leaves Title and IconStringName null, unlike the constructor that takes language codes.
        /// </summary>
        public WorkflowProperties()
        {
        }

        /// <summary>
        /// Title gets one localized entry per language code, and the icon name starts as an empty
        /// string.
        /// </summary>
        public WorkflowProperties(IEnumerable<string> languageCodes)
        {
            Title = new DesignerLocalizedString(languageCodes);
            IconStringName = string.Empty;
        }

        [UnlocalizedCategory("Presentation")]
        public DesignerLocalizedString Title { get; set; }

        [Browsable(false)]
        public string IconStringName
        {
            get => iconStringName;
            set => iconStringName = value;
        }

        [Browsable(false)]
        public ServerObjectType Type { get; set; }

        [Browsable(false)]
        public bool PreventUserGoBack { get; set; }

        [Browsable(false)]
        public bool PreventUserToPause { get; set; }
    }
}
