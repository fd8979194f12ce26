/*
 * Holds the settings of one user step as a model for the property grid. The category, friendly
 * name, tooltip and editor attributes control how each value is grouped, labelled and edited
 * there. The three auto-forward properties share one category, so they appear together. The
 * constructor sets all five values, and there are no defaults.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.VisualEditor
{
    public class UserStepConfiguration
    {
        public UserStepConfiguration(
            bool allowReloading,
            bool allowAutoForward,
            AutoForwardDelay autoForwardDelay,
            string autoForwardTemplate,
            bool preventUserBack)
        {
            AllowReloading = allowReloading;
            AllowAutoForward = allowAutoForward;
            AutoForwardDelay = autoForwardDelay;
            AutoForwardTemplate = autoForwardTemplate;
            PreventUserBack = preventUserBack;
        }

        /// <summary>
        /// BlockEditingWhenPreventUserGoBack is applied to this flag only, so its effect is tied to
        /// this property.
        /// </summary>
        [UnlocalizedCategory("General")]
        [FriendlyName("Prevent Going Back")]
        [BlockEditingWhenPreventUserGoBack]
        public bool PreventUserBack { get; set; }

        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Allow Reloading")]
        [ToolTipText("Reloading is only available for user steps with incoming data arrows.")]
        public bool AllowReloading { get; set; }

        [UnlocalizedCategory("Auto Forward")]
        [FriendlyName("Enabled")]
        public bool AllowAutoForward { get; set; }

        [UnlocalizedCategory("Auto Forward")]
        [FriendlyName("Delay")]
        public AutoForwardDelay AutoForwardDelay { get; set; }

        /// <summary>
        /// EditAsTemplateString marks this text for editing as a template string rather than as
        /// plain text.
        /// </summary>
        [UnlocalizedCategory("Auto Forward")]
        [FriendlyName("Condition")]
        [ToolTipText("Check if expression validates to true, true by default if empty")]
        [EditAsTemplateString]
        public string AutoForwardTemplate { get; set; }
    }
}
