/*
 * Configures a designer step that captures a camera image into a record variable, with a localized
 * prompt and a reload strategy. The step claims four layout columns, lists Windows CE as
 * unsupported, and reports a Record target type that matches the single record it yields for
 * variable analysis. Text search checks the prompt before falling back to the base instruction's
 * fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName("Camera Input")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/camera-input")]
    [XmlType(TypeName = "InputImage")]
    public class CameraInputInstruction : InputInstructionBase, IInstructionWithPrompt
    {
        public CameraInputInstruction()
        {
        }
        //////////////////////////////////////////////////////////////////////
        // PROPERTIES
        //////////////////////////////////////////////////////////////////////
        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }
        [UnlocalizedCategory("Reloading")]
        [FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }
        public override int WantedColumnSpan { get { return 4; } }
        //////////////////////////////////////////////////////////////////////
        // METHODS
        //////////////////////////////////////////////////////////////////////
        public override IEnumerable<ClientTypes> NonSupportedClients
        {
            get
            {
                // The sole unsupported client type listed for this step.
                yield return ClientTypes.WindowsCE;
            }
        }
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            // Produces one record named by Target whose members are the file data and the
            // filename, so later steps can reference both parts of the captured image.
            return
                Monads.Yield(new RecordVariable(Target,
                    new[] { RecordVariable.FileRecordDataMember,
                    RecordVariable.FileRecordFilenameMember }))
                .ToAsyncEnumerable<WorkflowVariable>();
        }
        internal override WorkflowVariable.VariableType TargetType { get { return WorkflowVariable.VariableType.Record; } }
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText) {
          // A prompt match returns at once and skips the base search; otherwise the base result,
          // including its out value, is passed through.
          if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText)) {
              return true;
          }
          return base.SearchForText(searchTerm, out matchingText);
      }
    }
}
