/*
 * Defines a header step that shows one localized line of text and asks for four columns of the
 * step layout. Its problem check adds issues found in the text to the base instruction's issues.
 * Its search looks at the hide condition and at the text, and does not fall back to a base search.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    [FriendlyName( "Header" )]
    [HelpKeyword( "flow-studio/applications/workflow/user-step/header" )]
    public class SmallHeader : InstructionBase
    {
        [UnlocalizedCategory( "Appearance" )]
        public DesignerLocalizedString Text { get; set; }

        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync( IVariableSpace variableSpace, ImageItem parent )
        {
            await foreach ( WorkflowProblem problem in base.FindProblemsAsync( variableSpace, parent ) )
            {
                yield return problem;
            }

            // Text problems come after the base problems and are tagged with this step and the
            // Text property name.
            await foreach ( WorkflowProblem problem in this.Text.FindProblemsAsync( variableSpace, parent ) )
            {
                yield return problem.ToInstructionProblem( this, nameof( Text ) );
            }
        }

        public override int WantedColumnSpan
        {
            get { return 4; }
        }

        public override bool SearchForText( SearchCondition searchTerm, out SearchMatch matchingText )
        {
            // The hide condition is tried first; when it matches, || skips the text search and the
            // condition's match is returned.
            bool matchFound =
                (WorkflowSearch.TryMatchString( this.ConditionToHideTemplate, searchTerm, out matchingText )) ||
                (DesignerWorkflowSearch.TryMatchString( this.Text, searchTerm, out matchingText ));

            if ( matchFound )
            {
                return true;
            }

            // Clears whatever the failed text search left in matchingText, so a miss here reports
            // null.
            matchingText = null;
            return false;
        }
    }
}
