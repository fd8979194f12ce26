/*
 * Rewrites legacy user instructions into their current forms in place. UpgradeOldItems walks the
 * instruction array and hands each old grid, table presentation, file input or verb subtask to a
 * converter, reporting whether anything was replaced. Grids and table presentations both become
 * GridInstruction, with each old column mapped to a Column and a column configuration. File inputs
 * become FileGalleryInstruction, and verb subtasks are kept but given default pills and a unique
 * target. Converters throw on column or size kinds they cannot map, leaving earlier entries
 * already replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using static ElbeRix.Flow.Designer.StepConfiguration.User.ColumnListInstructionBase;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using Path = System.IO.Path;
using System.Drawing.Design;
using System.Drawing;
using System.Collections;

namespace ElbeRix.Flow.Designer.Upgrading {
	static class WorkflowUpgrader {
		/// <summary>
		/// Returns true when at least one instruction was recognised; a verb subtask counts as
		/// changed even if its pills and target were already set. Instructions of other types are
		/// left untouched.
		/// </summary>
		public static bool UpgradeOldItems(UserInstructionCollection instructions, IVariableSpace variableSpace, Language[] languages) {
			bool changed = false;
			for (int i = 0; i < instructions.Instructions.Length; i++) {
				InstructionBase instruction = instructions.Instructions[i];

				if (instruction is Grid) {
					instructions.Instructions[i] = ConvertOldGrid(instruction as Grid, variableSpace);
					changed = true;
				} else if (instruction is TablePresentation) {
					instructions.Instructions[i] = ConvertTablePresentation(instruction as TablePresentation, variableSpace);
					changed = true;
				} else if (instruction is FileInput) {
					instructions.Instructions[i] = ConvertFileInput(instruction as FileInput, variableSpace);
					changed = true;
				} else if (instruction is VerbSubTaskItem) {
					instructions.Instructions[i] = ConvertVerbSubtask(instruction as VerbSubTaskItem, variableSpace, languages, instructions);
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// The old grid's Source is resolved to a table's variable subspace only when it is set and
		/// resolvable; otherwise sourceSpace stays null and no converted column gets a
		/// SourceColumn. Null column definitions yield an empty column list.
		/// </summary>
		private static ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.GridInstruction ConvertOldGrid(Grid grid, IVariableSpace space) {
			IVariableSpace sourceSpace = null;
			if (grid.Source != null && space.CanResolve(grid.Source)) {
				sourceSpace = space.Resolve<TableVariable>(grid.Source).ToVariableSubspace();
			}
			return new GridInstruction() {
				AllowAdd = grid.AllowAdd,
				AllowDelete = grid.AllowDelete,
				Prompt = grid.Prompt,
				Target = grid.Target,
				SourceOrNull = grid.Source,
				UseChangeTracking = grid.UseChangeTracking,
				Columns = (grid.ColumnDefinitions ?? Enumerable.Empty<GridColumnDefinition>())
					.Select(c => ConvertOldColumnOrNull(c, sourceSpace))
					.Where(c => c != null)
					.ToList(),
			};
		}

		/// <summary>
		/// Each new column gets a fresh Guid identity, is included in output, and uses Clip sizing
		/// and an empty cell colour. Text and checkbox columns keep a link to the source table only
		/// when it has a simple variable with the column's name.
		/// </summary>
		private static Column ConvertOldColumnOrNull(GridColumnDefinition old, IVariableSpace sourceTableSpaceOrNull) {
			if (old is TextGridColumnDefinition) {
				TextGridColumnDefinition gc = old as TextGridColumnDefinition;
				bool foundColumn = sourceTableSpaceOrNull != null ? (sourceTableSpaceOrNull.ContainsSimpleVariable(gc.Name)) : false;
				ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnConfiguration columnConfigurationOrNull = null;
				// Number-valued text columns become numeric columns carrying the format string;
				// everything else becomes a text column carrying the default value.
				if(gc.ValueType == TextColumnValueType.Number) {
					columnConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.NumericColumnConfiguration() {
						FormatString = gc.FormatString,
						IsEditable = gc.IsEditable,
						Size = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize.Medium,
						Title = gc.Title,
						Hidden = gc.Hidden,
						CellColor = string.Empty
					};
				} else {
					columnConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.TextColumnConfiguration() {
						IsEditable = gc.IsEditable,
						Size = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize.Medium,
						Title = gc.Title,
						Hidden = gc.Hidden,
						DefaultValue = gc.DefaultValue,
						CellColor = string.Empty
					};
				}
				columnConfigurationOrNull.SizeMode = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSizeMode.Clip;
				return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
					IncludeInOutput = true,
					OutputName = gc.Name,
					ConfigurationOrNull = columnConfigurationOrNull,
					SourceColumn = foundColumn ? VariableUsage.Simple(gc.Name) : null,
					Identity = System.Guid.NewGuid(),
				};
			} else if (old is CheckboxGridColumnDefinition) {
				// Checkbox columns are made editable and Small.
				CheckboxGridColumnDefinition gc = old as CheckboxGridColumnDefinition;
				bool foundColumn = sourceTableSpaceOrNull != null ? (sourceTableSpaceOrNull.ContainsSimpleVariable(gc.Name)) : false;

				return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
					SourceColumn = foundColumn ? VariableUsage.Simple(old.Name) : null,
					OutputName = old.Name,
					IncludeInOutput = true,
					Identity = System.Guid.NewGuid(),
					ConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.CheckboxColumnConfiguration() {
						Title = gc.Title,
						Size = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize.Small,
						IsEditable = true,
						SizeMode = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSizeMode.Clip,
						CellColor = string.Empty
					},
				};
			} else if (old is ValueListGridColumnDefinition) {
				// Value-list columns never link a source column; the old key/value template
				// becomes the source expression, with SelectKeyOnly set and rows shown through the
				// {value} expression.
				ValueListGridColumnDefinition gc = old as ValueListGridColumnDefinition;
				return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
					SourceColumn = null,
					OutputName = gc.Name,
					IncludeInOutput = true,
					Identity = System.Guid.NewGuid(),
					ConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ValueListColumnConfiguration() {
						SourceExpression = gc.KeyValueListTemplate,
						SelectKeyOnly = true,
						KeyExpression = "{key}",
						RowTextExpression = "{value}",
						Size = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize.Medium,
						Title = gc.Title,
						SizeMode = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSizeMode.Clip,
						CellColor = string.Empty
					},
				};
			} else if (old is ComputedGridColumnDefinition) {
				// Computed columns carry the old value template as their value expression.
				ComputedGridColumnDefinition gc = old as ComputedGridColumnDefinition;
				return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
					OutputName = gc.Name,
					Identity = System.Guid.NewGuid(),
					SourceColumn = null,
					IncludeInOutput = true,
					ConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ComputedColumnConfiguration() {
						Size = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize.Medium,
						Title = gc.Title,
						Hidden = gc.Hidden,
						ValueExpression = gc.ValueTemplate,
						SizeMode = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSizeMode.Clip,
						CellColor = string.Empty
					},
				};
			} else {
				// Any other column kind throws, failing the whole grid conversion.
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Updates the existing item rather than building a new one, so the same object is written
		/// back into the array.
		/// </summary>
		private static VerbSubTaskItem ConvertVerbSubtask(VerbSubTaskItem input, IVariableSpace variableSpace, Language[] languages, UserInstructionCollection instructionCollection) {
			if (input.Pills == null || !input.Pills.Any()) {
				// An absent or empty pill list becomes one localized string over the supplied
				// languages.
				input.Pills = new List<ElbeRix.Flow.Designer.Util.DesignerLocalizedString>(new ElbeRix.Flow.Designer.Util.DesignerLocalizedString[] { new ElbeRix.Flow.Designer.Util.DesignerLocalizedString(languages) });
			}

			// A missing target or the placeholder "DefaultTargetName" is replaced by a name
			// derived from "value" through UniqueName, checked against every variable name in the
			// space and every input instruction's target in this collection.
			if (string.IsNullOrEmpty(input.Target) || input.Target == "DefaultTargetName") {
				string name = variableSpace.Select(v => v.Name).Concat(instructionCollection.Instructions.OfType<InputInstructionBase>().Select(i => i.Target)).UniqueName<string>("value", v => v);
				input.Target = name;
			}
			return input;
		}

		/// <summary>
		/// Multiple-file inputs map to Multiple upload mode and others to Single; accepted types
		/// become the allowed suffixes, and images are shown Large.
		/// </summary>
		private static FileGalleryInstruction ConvertFileInput(FileInput input, IVariableSpace variableSpace) {
			return new FileGalleryInstruction() {
				Mode = input.MultipleFiles ? FileGalleryInstruction.FileBoxUploadMode.Multiple : FileGalleryInstruction.FileBoxUploadMode.Single,
				Prompt = input.Prompt,
				AllowedUploadFileSuffixes = input.AcceptedTypes,
				Target = input.Target,
				ImageSize = ImageSizeMode.Large
			};
		}

		private static ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.GridInstruction ConvertTablePresentation(TablePresentation item, IVariableSpace variableSpace) {
			// Column index i is used to name computed columns: the third column (i = 2) becomes
			// "C2".
			IEnumerable<ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column> columns = item.Columns.Select((c, i) => {
				TemplateString pt = TemplateString.Parse(c.Value);

				// Sizes are mapped by enum member name, so a size name missing from the new
				// ColumnSize enum makes Enum.Parse throw.
				ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize size = (ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize)Enum.Parse(typeof(ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnSize), c.Size.ToString());

				// For single-variable columns, return the columns with same names as variables
				if (pt.IsSingleExpression && (pt.GetSingleExpression().IsSingleVariable)) {
					ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ColumnConfiguration tempColumnConfigurationOrNull = null;
					var variable = pt.GetSingleExpression().Code;
					// These columns are read-only; Numeric sorting picks a numeric configuration
					// and any other sorting a text one.
					if (c.SortingType == TablePresentation.ColumnSortingType.Numeric) {
						tempColumnConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.NumericColumnConfiguration() {
							IsEditable = false,
							Size = size,
							Title = c.Name
						};
					} else {
						tempColumnConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.TextColumnConfiguration() {
							IsEditable = false,
							Size = size,
							Title = c.Name
						};
					}
					return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
						ConfigurationOrNull = tempColumnConfigurationOrNull,
						IncludeInOutput = false,
						OutputName = variable,
						SourceColumn = VariableUsage.Simple(variable)
					};
				} else { // For computed- or text columns, create the column configurations manually
					// Anything else, such as a template mixing literal text and expressions, keeps
					// its raw Value as the computed expression.
					return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.Column() {
						ConfigurationOrNull = new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.ComputedColumnConfiguration() {
							Size = size,
							Title = c.Name,
							ValueExpression = c.Value,
						},
						IncludeInOutput = false,
						OutputName = "C" + i,
					};
				}
			});

			// The column projection is lazy until ToList here, so parsing errors surface at this
			// point. The resulting grid is display-only: no add, delete or change tracking,
			// columns excluded from output, and a fixed "dummy" target.
			return new ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.GridInstruction() {
				Columns = columns.ToList(),
				AllowAdd = false,
				AllowDelete = false,
				Prompt = item.Prompt,
				SourceOrNull = item.Source,
				Target = "dummy",
				UseChangeTracking = false,
			};
		}
	}
}
