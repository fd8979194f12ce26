/*
 * Describes a signature-capture step in the flow designer: its prompt, reload behaviour, layout
 * width and the client types that cannot show it. The captured value goes to a File-typed Target.
 * That Target is published to later steps as a record variable with a filename member and a data
 * member. Problem finding and text search both combine the base instruction's results with those
 * of the prompt.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using static ElbeRix.Framework.Util.Monads;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Client;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName( "Signature Input" )]
    [HelpKeyword( "flow-studio/applications/workflow/user-step/signature-capture-input" )]
    public class SignatureInput : InputInstructionBase, IInstructionWithPrompt
    {
        [UnlocalizedCategory( "Appearance" )]
        public DesignerLocalizedString Prompt { get; set; }

        [UnlocalizedCategory( "Reloading" )]
        [FriendlyName( "Reload Behavior" )]
        public ReloadStrategy ReloadStrategy { get; set; }

        /// <summary>
        /// Asks for four columns in the step layout, the same width the header step requests.
        /// </summary>
        public override int WantedColumnSpan
        {
            get { return 4; }
        }

        /// <summary>
        /// The step is marked unavailable on Web and Windows CE clients, and each enumeration
        /// yields exactly these two values.
        /// </summary>
        public override IEnumerable<ClientTypes> NonSupportedClients
        {
            get
            {
                yield return ClientTypes.Web;
                yield return ClientTypes.WindowsCE;
            }
        }

        /// <summary>
        /// Exposes Target as a record whose two members hold the captured file's name and its data,
        /// so later steps can reference either part; the one variable is returned as an async
        /// sequence.
        /// </summary>
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables( IVariableSpace variableSpace )
        {
            string[] members =
            {
                RecordVariable.FileRecordFilenameMember,
                RecordVariable.FileRecordDataMember
            };
            return Yield(
                    new RecordVariable( this.Target, members ) )
                .ToAsyncEnumerable();
        }

        internal override WorkflowVariable.VariableType TargetType
        {
            get { return WorkflowVariable.VariableType.File; }
        }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync( IVariableSpace variableSpace, ImageItem parent )
        {
            await foreach ( WorkflowProblem problem in base.FindProblemsAsync( variableSpace, parent ) )
            {
                yield return problem;
            }

            // Prompt problems follow the base problems and are tagged with this step and the
            // Prompt property name, so the designer can point at that property.
            await foreach ( WorkflowProblem problem in this.Prompt.FindProblemsAsync( variableSpace, parent ) )
            {
                yield return problem.ToInstructionProblem( this, nameof( Prompt ) );
            }
        }

        public override bool SearchForText( SearchCondition searchTerm, out SearchMatch matchingText )
        {
            bool matchFound =
                DesignerWorkflowSearch.TryMatchString( this.Prompt, searchTerm, out matchingText );

            // When the prompt matches, || skips the base search and keeps the prompt's match;
            // otherwise the base search runs and sets matchingText itself.
            return matchFound || base.SearchForText( searchTerm, out matchingText );
        }
    }
}
