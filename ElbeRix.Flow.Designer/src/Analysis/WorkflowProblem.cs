/*
 * Describes one problem found while analysing a workflow: a message, the canvas item it points at
 * (possibly none), a severity, an optional search condition and a separate flag that decides
 * whether runtime compilation is blocked. Every construction path ends in the five-argument
 * constructor, and by default that flag follows severity, so only blockers stop runtime builds
 * unless a caller says otherwise. The static Blocker and Warning factories wrap a search term into
 * a SearchCondition and can add a variable name. WorkflowProblemsReport reads IsBlocker and
 * BlockRuntimeCompilation to decide, per compilation target, whether a build stops.
 */
using System;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Framework.Search;

namespace ElbeRix.Flow.Designer.Analysis
{
    public class WorkflowProblem
    {
        public string Text { get; private set; }

        /// <summary>
        /// Null when the problem is not tied to a canvas item, which is the default in the
        /// optional-parameter factories. AttachToIncludedWorkflowItem can replace it later.
        /// </summary>
        public ImageItem ImageItemOrNull { get; private set; }

        public WorkflowProblemSeverity Severity { get; private set; }

        public bool IsBlocker { get { return Severity == WorkflowProblemSeverity.Blocker; } }

        public bool IsWarning { get { return Severity == WorkflowProblemSeverity.Warning; } }

        public SearchCondition SearchCondition { get; private set; }

        /// <summary>
        /// WorkflowProblemsReport reads this for Runtime builds. When set through the five-argument
        /// constructor it can differ from Severity.
        /// </summary>
        public bool BlockRuntimeCompilation { get; private set; }

        /// <summary>
        /// Derives the runtime flag from severity: Blocker gives true and Warning gives false.
        /// </summary>
        public WorkflowProblem(string text, ImageItem item, SearchCondition searchCondition, WorkflowProblemSeverity severity) : this(text, item, searchCondition, severity, severity == WorkflowProblemSeverity.Blocker)
        { }
        /// <summary>
        /// This is the only constructor that assigns the stored properties.
        /// </summary>
        public WorkflowProblem(string text, ImageItem item, SearchCondition searchCondition, WorkflowProblemSeverity severity, bool blockRuntimeCompilation)
        {
            Severity = severity;
            ImageItemOrNull = item;
            SearchCondition = searchCondition;
            Text = text;
            BlockRuntimeCompilation = blockRuntimeCompilation;
        }

        /// <summary>
        /// With an optional search term (a null term means none), the variable the problem is about and
        /// whether the problem marks an invalid state (e.g. an uncommitted version) rather than a plain mistake.
        /// </summary>
        public WorkflowProblem(string text, ImageItem item, string searchTermOrNull = null, WorkflowProblemSeverity severity = WorkflowProblemSeverity.Warning, bool isInvalidState = false)
            : this(text, item, searchTermOrNull == null ? null : new SearchCondition(searchTermOrNull, true, false, false), severity)
        {
            // This runs after the chained constructors. Only problems built through this
            // constructor can be marked invalid; all others keep false.
            IsInvalidState = isInvalidState;
        }

        /// <summary>The problem marks an invalid state of something the workflow refers to.</summary>
        public bool IsInvalidState { get; private set; }

        /// <summary>The variable the problem is about, when there is one.</summary>
        public string VariableName { get; private set; }

        /// <summary>The version of the (included) workflow the problem was found in, when known.</summary>
        public Guid? WorkflowVersion { get; set; }

        /// <summary>
        /// The object initializer sets VariableName after construction, which the private setter
        /// allows inside the class. A null term leaves SearchCondition null.
        /// </summary>
        public static WorkflowProblem Blocker(string text, ImageItem item = null, string searchTerm = null, string variableName = null)
            => new WorkflowProblem(text, item, searchTerm == null ? null : new SearchCondition(searchTerm, true, false, false), WorkflowProblemSeverity.Blocker) { VariableName = variableName };

        public static WorkflowProblem Warning(string text, ImageItem item = null, string searchTerm = null, string variableName = null)
            => new WorkflowProblem(text, item, searchTerm == null ? null : new SearchCondition(searchTerm, true, false, false), WorkflowProblemSeverity.Warning) { VariableName = variableName };

        /// <summary>
        /// With exactly two arguments, C# picks this overload over the optional-parameter one,
        /// because it prefers overloads that leave no optional parameters omitted.
        /// </summary>
        public static WorkflowProblem Blocker(string text, ImageItem item)
        {
            return new WorkflowProblem(text, item, null, WorkflowProblemSeverity.Blocker);
        }

        /// <summary>
        /// Wraps the term with the same flags as the other factories. VariableName stays null.
        /// </summary>
        public static WorkflowProblem Blocker(string text, ImageItem item, string searchTerm)
        {
            return new WorkflowProblem(text, item, new SearchCondition(searchTerm, true, false, false), WorkflowProblemSeverity.Blocker);
        }

        public static WorkflowProblem Warning(string text, ImageItem item)
        {
            return new WorkflowProblem(text, item, null, WorkflowProblemSeverity.Warning);
        }

        public static WorkflowProblem Warning(string text, ImageItem item, string searchTerm)
        {
            return new WorkflowProblem(text, item, new SearchCondition(searchTerm, true, false, false), WorkflowProblemSeverity.Warning);
        }

        public void AttachToIncludedWorkflowItem(ImageItem item)
        {
            // A null item also fails this type check, so this method cannot clear ImageItemOrNull.
            if (!(item is IncludedWorkflowItem))
            {
                throw new ArgumentException("Invalid item type, must be included workflow item.");
            }

            ImageItemOrNull = item;
        }
    }
}
