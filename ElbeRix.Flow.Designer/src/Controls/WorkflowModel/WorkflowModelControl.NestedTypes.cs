/*
 * Adds small nested types to WorkflowModelControl: an event argument class carrying one canvas
 * item, a private holder for an item text, and a check of whether a terminate item lies past the
 * control's currentEndStep. The check reads currentEndStep, so its answer depends on that field's
 * value at call time.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Controls.UserStepProperties;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Localization;
using ElbeRix.Flow.Connector.UI;
using ElbeRix.Flow.Client.Runtime;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Svg;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl : UserControl

    {
        internal class HintItemEventArgs : EventArgs
        {
            public BoundedItem HintItem { get; set; }
        }
        private class ConfigurationChangeRevisionIdentifier
        {
            public string ItemText { get; set; }
        }
        private bool IsBeyondCurrentEndStep(TerminateTaskItem x)
        {
            // int.Parse throws if Identity is not integer text or is out of range; with Identity
            // "5" and currentEndStep 3 the result is true, and an equal value returns false.
            return int.Parse(x.Identity) > currentEndStep;
        }
    }
}
