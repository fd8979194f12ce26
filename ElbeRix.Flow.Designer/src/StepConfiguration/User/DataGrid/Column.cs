using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
	[Serializable]
	public class Column
	{
		public Column()
		{
			// Each new column gets a fresh identity; a deserialized column keeps its stored one
			// through the setter.
			Identity = Guid.NewGuid();
		}

		/// <summary>A deep copy (for editing without touching the original).</summary>
		public Column Clone() => DeepClone.Clone(this);

		public DesignerVariableUsage SourceColumn { get; set; }

		public bool IncludeInOutput { get; set; }

		public string OutputName { get; set; }

		public Guid Identity { get; set; }

		public ColumnConfiguration ConfigurationOrNull { get; set; }

		/// <summary>
		/// Output variable is the variable produced by this column for output table.
		/// For TextColumn, ComputedColumn, CheckboxColumn, NumericColumn it is trivially the column itself.
		/// For ValueList columns with KeyOnly, end result is the key value, that can be of a complex type.
		/// For ValueList columns with Key and Value, end result is a table valued variable.
		/// 
		/// rowSpace is anything but RowState, see ValueListGrid.UpdateRow
		/// </summary>
		public async ValueTask<WorkflowVariable> GetOutputVariableOrNull(IVariableSpace sourceSpace, IVariableSpace rowSpace)
		{
			// An invalid output name or a missing space means no output variable, never an
			// exception.
			if (!WorkflowVariable.IsValidName(OutputName) || sourceSpace == null || rowSpace == null)
				return null;

			// Reduce reference if possible
			if (ConfigurationOrNull == null && SourceColumn != null && sourceSpace.CanResolve(SourceColumn))
				return sourceSpace.Resolve(SourceColumn).CloneAndRename(OutputName);

			switch (ConfigurationOrNull)
			{
				case ValueListColumnConfiguration valueList:
					// The source expression is evaluated against the row space, not the source
					// space; a non-table result yields no output variable.
					var returnValue = await TemplateString.Parse(valueList.SourceExpression).TryGetReturnVariableOrNull(rowSpace);
					if (returnValue is TableVariable table)
					{
						// Key-only mode needs a key expression; without one the whole row is
						// emitted as a table-valued variable instead.
						if (valueList.SelectKeyOnly && !string.IsNullOrEmpty(valueList.KeyExpression))
							return (await TemplateString.Parse(valueList.KeyExpression).TryGetReturnVariableOrNull(table.ToVariableSubspace()))?.CloneAndRename(OutputName);
						return table.ToRowVariable(OutputName);
					}
					return null;
				case TextColumnConfiguration _:
				case ComputedColumnConfiguration _:
				case CheckboxColumnConfiguration _:
				case NumericColumnConfiguration _:
					return new SimpleVariable(OutputName);
				default:
					return null;
			}
		}

		/// <summary>
		/// Problems are not exclusive: one column can yield several blockers, followed by those of
		/// its configuration.
		/// </summary>
		public virtual async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace rowSpace, IVariableSpace sourceSpace, IVariableSpace outerSpace, ImageItem parent)
		{
			if (!WorkflowVariable.IsValidName(OutputName))
			{
				yield return WorkflowProblem.Blocker($"'{OutputName}' is not a valid column name.", parent);
			}

			// The comparison is ordinal and case-sensitive, so only the exact name "RowState" is
			// rejected.
			if (string.Equals(OutputName, "RowState"))
			{
				yield return WorkflowProblem.Blocker($"RowState column is being created automatically, user cannot redefine it. ", parent);
			}

			if (SourceColumn != null && !sourceSpace.CanResolve(SourceColumn))
			{
				yield return WorkflowProblem.Blocker($"Cannot resolve source column {SourceColumn}", parent);
			}

			// Resolved again even when the check above failed, so the configuration may receive a
			// null source and must cope with it.
			var source = SourceColumn?.VariableUsage?.ResolveVariable(sourceSpace);
			if (ConfigurationOrNull != null)
				await foreach (var problem in ConfigurationOrNull.FindProblemsAsync(source, rowSpace, outerSpace, parent))
					yield return problem;
		}
	}
}
