/*
 * Defines the base type for user-step instructions and two obsolete instruction kinds that are
 * kept so old workflows can be loaded and upgraded. InstructionBase holds the hide-condition
 * template and a readable type name. Its default problem search parses that template and wraps
 * each problem in an InstructionProblem that records the instruction and the property. FileInput
 * and Grid replace that search with a single blocker that asks for an update. They also describe
 * the one variable each would yield: a record or table with two fixed file members, or a table
 * built from the column definitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Designer.StepConfiguration.User {
	[Serializable]
	public abstract class InstructionBase {

		[UnlocalizedCategory("Appearance")]
		[FriendlyName("Condition To Hide")]
		[EditAsTemplateString]
		public string ConditionToHideTemplate { get; set; }

        /// <summary>
        /// The attribute lookup returns null when no friendly name is declared, so the plain CLR
        /// type name is used instead.
        /// </summary>
        public static string GetInstructionTypeName(Type type) {
            return FriendlyNameAttribute.GetOrNull(type) ?? type.Name;
        }

        public string GetTypeName() {
            return GetInstructionTypeName(GetType());
        }


        public abstract bool SearchForText(SearchCondition searchTerm, out SearchMatch match);


        [SuppressMessage("", "CS1998")]
		public virtual async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent) {
			// The template is parsed again on every call. Each problem is converted so it carries
			// this instruction and the ConditionToHideTemplate property name.
			await foreach(var problemNotAttachedToInstruction in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(ConditionToHideTemplate), variableSpace, parent)) {
				yield return problemNotAttachedToInstruction.ToInstructionProblem(this, nameof(ConditionToHideTemplate));
			}
		}


		/// <summary>
		/// An empty sequence means every client type is supported. Overrides yield the client types
		/// that cannot show the instruction.
		/// </summary>
		public virtual IEnumerable<ClientTypes> NonSupportedClients { get { yield break; } }

		public virtual bool IsReadOnly { get { return true; } }

		public virtual int WantedColumnSpan { get { return 1; } }

	}

	public class InstructionProblem : WorkflowProblem {

		/// <summary>
		/// Keeps the instruction and the optional property name next to the text, item and severity
		/// handled by the base class.
		/// </summary>
		public InstructionProblem(string text, InstructionBase instruction, string propertyNameOrNull, ImageItem item, WorkflowProblemSeverity severity) : base(text, item, null, severity) {
			this.PropertyNameOrNull = propertyNameOrNull;
			this.Instruction = instruction;
		}

		public string PropertyNameOrNull { get; }

		public InstructionBase Instruction { get; }
	}


	[Serializable]
	[Obsolete("We use the FileGallery item instead, but keep this class so that we can upgrade old workflows.")]
	public class FileInput : InputInstructionBase {
        /// <summary>
        /// A backing field is used so the setter can raise the target-type change after storing the
        /// value.
        /// </summary>
        private bool multipleFiles;


        [UnlocalizedCategory("Appearance")]
        public DesignerLocalizedString Prompt { get; set; }

        [UnlocalizedCategory("File Types")]
        [FriendlyName("Multiple Files")]
        public bool MultipleFiles {
            get { return multipleFiles; }
            // TargetType reads this field, so the value must be stored before OnTargetTypeChanged
            // runs, or listeners would see the old Record/Dataset type.
            set {
                multipleFiles = value;
                OnTargetTypeChanged();
            }
        }

        [UnlocalizedCategory("File Types")]
        [FriendlyName("Accepted any Type")]
        public bool AcceptAnyType { get; set; }

        [UnlocalizedCategory("File Types")]
        [FriendlyName("Accepted Extensions")]
        public string AcceptedTypes { get; set; }

		public override IEnumerable<ClientTypes> NonSupportedClients {
			get {
				yield return ClientTypes.PhoneTablet;
				yield return ClientTypes.WindowsCE;
			}
		}

		internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace) {
			var columns = new[] { RecordVariable.FileRecordDataMember, RecordVariable.FileRecordFilenameMember };
			// Yields exactly one variable named by Target. With MultipleFiles true, it is a table
			// with the data and filename columns. With MultipleFiles false, it is a record with
			// the same two members.
			return MultipleFiles ? new TableVariable(Target, columns).Yield().ToAsyncEnumerable() : new RecordVariable(Target, columns).Yield().ToAsyncEnumerable();
		}

        internal override WorkflowVariable.VariableType TargetType {
			get {
				return MultipleFiles ? WorkflowVariable.VariableType.Dataset : WorkflowVariable.VariableType.Record;
			}
		}


		/// <summary>
		/// Ignores the variable space and the condition template, and reports one blocker whatever
		/// the settings are.
		/// </summary>
		public override IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent) {
			return FindProblems(parent).ToAsyncEnumerable();
        }

		IEnumerable<WorkflowProblem> FindProblems(ImageItem parent) {
			yield return WorkflowProblem.Blocker("File Input controls imported from Flow 5 must be updated. Edit the document and double-click on the user step to update.", parent);
        }


        /// <summary>
        /// A file input never matches a search, so match is always null.
        /// </summary>
        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch match) {
            match = null;
            return false;
        }
    }



    [Serializable]
    [Obsolete("Only exists in old workflows; we keep the class so that we can upgrade.")]
    public class Grid : ColumnListInstructionBase {

        [IsDataSetReferenceAttribute(required: true)]
        [FriendlyName("Source")]
        [UnlocalizedCategory("Data")]
        public DesignerVariableUsage Source { get; set; }
        
        [FriendlyName("Allow Add Rows")]
        [UnlocalizedCategory("Data")]
        public bool AllowAdd { get; set; }

        [FriendlyName("Allow Remove Rows")]
        [UnlocalizedCategory("Data")]
        public bool AllowDelete { get; set; }

        [UnlocalizedCategory("Data")]
        [FriendlyName("Use Change Tracking")]
		public bool UseChangeTracking { get; set; }

		/// <summary>
		/// Always a dataset, which matches the table variable yielded below.
		/// </summary>
		internal override WorkflowVariable.VariableType TargetType {
			get {
				return WorkflowVariable.VariableType.Dataset;
			}
		}

        public override IEnumerable<ClientTypes> NonSupportedClients {
            get {
                yield return ClientTypes.PhoneTablet;
                yield return ClientTypes.Web;
                yield return ClientTypes.WindowsCE;
            }
        }

        public override IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent) {
            return FindProblems(parent).ToAsyncEnumerable();
        }
        public IEnumerable<WorkflowProblem> FindProblems(ImageItem parent) {
            yield return WorkflowProblem.Blocker("Grid controls imported from Flow 5 must be updated. Edit the document and double-click on the user step to update.", parent);
        }

        internal override IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace) {
			// Column names follow the order of ColumnDefinitions. For example, definitions A and B
			// with change tracking give A, B, RowState.
			var columns = ColumnDefinitions.Select(c => c.Name).ToList();
            if (UseChangeTracking) columns.Add("RowState");
			return new TableVariable(Target, columns).Yield().ToAsyncEnumerable();
		}

        public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText) {
            // The source variable usage is tried first. Only when it does not match does the base
            // search run, and that search sets matchingText again.
            if (WorkflowSearch.TryMatchString(Source?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText)) return true;
            return base.SearchForText(searchTerm, out matchingText);
        }
    }
}
