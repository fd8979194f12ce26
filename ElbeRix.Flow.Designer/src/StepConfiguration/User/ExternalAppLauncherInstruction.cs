/*
 * Holds the designer-side settings for a user step that opens an external app through a separate
 * URI for Android, iOS and Universal Windows, and gets values back under a list of callback keys.
 * The attributes on each property place it in a property-grid category, give it a display name and
 * mark some values for template-string editing. GetYieldedVariables declares the one record that
 * later steps can use. FindProblemsAsync and SearchForText go over the same eight localized
 * strings in the same order: title, the three URIs, then the four pre and post texts. Both run the
 * base class logic as well: FindProblemsAsync runs it first, and SearchForText runs it only when
 * none of these strings matched.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Search;
using static ElbeRix.Framework.Util.Monads;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;
namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    /// <summary>
    /// User input that launches an external app with a custom URI for each platform.
    /// </summary>
    [Serializable]
    [FriendlyName("External App Launcher")]
    [HelpKeyword("flow-studio/applications/workflow/user-step/external-app-launcher")]
    [XmlType(TypeName = "ExternalAppLauncher")]
    public class ExternalAppLauncherInstruction : InputInstructionBase
    {
        #region Properties

        /// <summary>
        /// Localized Title
        /// </summary>
        [EditAsTemplateString]
        public DesignerLocalizedString Title { get; set; } = new DesignerLocalizedString();
        /// <summary>
        /// Callback Keys
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Configuration)]
        [FriendlyName("External App Callback Keys")]
        [Browsable(true)]
        public List<string> ExternalAppCallbackKeys { get; set; } = new List<string>();


        /// <summary>
        /// Unlike Title, the pre and post texts have no initializer, so each one stays null until
        /// it is set or deserialized. They sit in the Appearance category and are edited as
        /// template strings.
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Appearance)] [EditAsTemplateString] [FriendlyName("Pre Large Text")] public DesignerLocalizedString PreLargeText { get; set; }
        /// <summary>
        /// The small pre text goes with the large one above it. Both are checked for problems and
        /// searched right after the URIs.
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Appearance)] [EditAsTemplateString] [FriendlyName("Pre Small Text")] public DesignerLocalizedString PreSmallText { get; set; }

        /// <summary>
        /// The post texts are set up like the pre texts, and they come last when problems are found
        /// and when text is searched.
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Appearance)] [EditAsTemplateString] [FriendlyName("Post Large Text")] public DesignerLocalizedString PostLargeText { get; set; }
        /// <summary>
        /// The small post text is the last string that SearchForText checks before it falls back to
        /// the base class.
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Appearance)] [EditAsTemplateString] [FriendlyName("Post Small Text")] public DesignerLocalizedString PostSmallText { get; set; }

        /// <summary>
        /// Icon
        /// </summary>
        [UnlocalizedCategory("\t\t" + CategoryNames.Appearance)]  
        [FriendlyName("Icon")] public string IconString { get; set; }



        /// <summary>
        /// External App Input Variables
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Configuration)]
        [FriendlyName("External App Input Variables")]
        [Browsable(true)]
        public SerializableWorkflowVariableCollection ExternalAppInputVariableCollection { get; set; } = new SerializableWorkflowVariableCollection();
        /// <summary>
        /// Auto Run
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Behaviour)]
        [FriendlyName("Auto Run")]
        public bool AutoRun { get; set; }
        /// <summary>
        /// Allow Empty
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Behaviour)]
        [FriendlyName("Allow Empty")]
        public bool AllowEmpty { get; set; }
        /// <summary>
        /// Wanted Column Span
        /// </summary>
        public override int WantedColumnSpan { get { return 4; } }
        /// <summary>
        /// Allow Multiple Runs
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Behaviour)]
        [FriendlyName("Allow Multiple Runs")]
        public bool AllowMultipleInvokes { get; set; }
        /// <summary>
        /// Android URI
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Configuration)]
        [EditAsTemplateString]
        [FriendlyName("Android URI")]
        public DesignerLocalizedString AndroidURI { get; set; }
        /// <summary>
        /// iOS URI
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Configuration)]
        [EditAsTemplateString]
        [FriendlyName("iOS URI")]
        public DesignerLocalizedString IosURI { get; set; }
        /// <summary>
        /// UWP URI
        /// </summary>
        [UnlocalizedCategory(CategoryNames.Configuration)]
        [EditAsTemplateString]
        [FriendlyName("Universal Windows URI")]
        public DesignerLocalizedString UwpURI { get; set; }

        /// <summary>
        /// Reload behavior
        /// </summary>
        [UnlocalizedCategory(Util.CategoryNames.Reloading)]
        [FriendlyName("Reload Behavior")]
        public ReloadStrategy ReloadStrategy { get; set; }

        /// <summary>
        /// Target Type
        /// </summary>
        internal override WorkflowVariable.VariableType TargetType { get { return WorkflowVariable.VariableType.Record; } }
        /// <summary>
        /// Get Yielded Variables
        /// </summary>
        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
        {
            // The step declares exactly one variable: a record built from Target and the callback
            // key list, which fits TargetType returning Record. For keys "status" and "code",
            // later steps get one record named by Target, made from those two keys.
            // ToAsyncEnumerable wraps the single-item sequence in the async interface that the
            // override must return.
            return Yield(new RecordVariable(Target, ExternalAppCallbackKeys)).ToAsyncEnumerable();
        }

        /// <summary>
        /// Find Problems
        /// </summary>
        public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
        {
            // find problems within parent method
            await foreach (var problem in base.FindProblemsAsync(variableSpace, parent))
                yield return problem;

            // find problems within the title
            await foreach (var problem in Title.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(Title));

            // find problems within the URIs
            await foreach (var problem in AndroidURI.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(AndroidURI));
            // Each URI is checked on its own, and its problems are tagged with that property's
            // name. A template error in the iOS URI is therefore reported against IosURI and not
            // against the step as a whole.
            await foreach (var problem in IosURI.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(IosURI));
            // The Universal Windows URI gets the same check and tagging as the other two platform
            // URIs.
            await foreach (var problem in UwpURI.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(UwpURI));

            // find problems within the large and small texts in front and after GUI appearance
            await foreach (var problem in PreLargeText.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(PreLargeText));
            // Problems are tagged per property here too, so the designer can tell the small text
            // apart from the large one.
            await foreach (var problem in PreSmallText.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(PreSmallText));
            // The post texts are checked in the same order as they are searched: large first, then
            // small.
            await foreach (var problem in PostLargeText.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(PostLargeText));
            // The problem sequence ends here. Nothing after the post small text is checked by this
            // override.
            await foreach (var problem in PostSmallText.FindProblemsAsync(variableSpace, parent))
                yield return problem.ToInstructionProblem(this, nameof(PostSmallText));
        }

        /// <summary>
        /// Search for text
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
        {
            // The order of these checks decides which match is reported: title first, then the
            // URIs, then the texts. Each call writes to matchingText, but the method returns as
            // soon as one call succeeds, so only the first hit is kept.
            if (DesignerWorkflowSearch.TryMatchString(Title, searchTerm, out matchingText))
                return true;

            // The platform URIs are searched right after the title, so a term found in both the
            // title and a URI reports the title.
            if (DesignerWorkflowSearch.TryMatchString(AndroidURI, searchTerm, out matchingText))
                return true;

            // A term found in both the Android and iOS URIs reports only the Android match,
            // because that check runs first.
            if (DesignerWorkflowSearch.TryMatchString(IosURI, searchTerm, out matchingText))
                return true;

            // The Universal Windows URI is the last URI searched.
            if (DesignerWorkflowSearch.TryMatchString(UwpURI, searchTerm, out matchingText))
                return true;

            // The pre and post texts are searched only after no title or URI matched.
            if (DesignerWorkflowSearch.TryMatchString(PreLargeText, searchTerm, out matchingText))
                return true;

            // A term found in both pre texts reports the large one, because it is checked first.
            if (DesignerWorkflowSearch.TryMatchString(PreSmallText, searchTerm, out matchingText))
                return true;

            // The post large text is only reached once neither pre text matched.
            if (DesignerWorkflowSearch.TryMatchString(PostLargeText, searchTerm, out matchingText))
                return true;

            // This is the last string this class checks on its own.
            if (DesignerWorkflowSearch.TryMatchString(PostSmallText, searchTerm, out matchingText))
                return true;

            // When none of these strings match, the base class result decides, and its
            // matchingText replaces whatever the earlier failed calls wrote.
            return base.SearchForText(searchTerm, out matchingText);
        }
        /// <summary>
        /// Non-supported clients
        /// </summary>
        public override IEnumerable<ClientTypes> NonSupportedClients => new[] { ClientTypes.WindowsCE, ClientTypes.Web };
        #endregion
    }
}
