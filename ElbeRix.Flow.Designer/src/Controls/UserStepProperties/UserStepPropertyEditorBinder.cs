/*
 * Builds the property-grid editors for user-step instructions in the flow designer. CreateAdapter
 * wraps the selected item in a ReflectingPropertyGridAdapter and hooks BeforeDisplayProperty. That
 * hook matches each property by type, name or attribute and hands it to one Create method, which
 * puts a custom control or sub-adapter into the event args. Most editors write edits straight back
 * to the property through reflection and call NotifyPropertyValueChanged. Others subscribe through
 * RegisterForPropertyChangeNotification, so that a change to a dependent property, such as a
 * source table or a column list, rebuilds their variable space. The IVariableSpace passed to the
 * constructor is the base scope that these editors narrow, chain or extend.
 */
using ElbeRix.Controls;
using ElbeRix.Controls.Localization;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.IconPicker;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.StepConfiguration.User.CalendarView;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using static ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using PropertyInfo = System.Reflection.PropertyInfo;

namespace ElbeRix.Flow.Designer.Controls.UserStepProperties
{
	/// <summary>
	/// Holds the designer context the editors draw on: variables, languages, connected steps and
	/// workflow settings. One instance can create adapters for several items.
	/// </summary>
	internal class UserStepPropertyEditorBinder
	{
		/// <summary>
		/// Invoked again on each use by VariableSpaceIncludingCurrentItems, so that scope reflects
		/// the step's items at the moment an editor is built rather than at construction.
		/// </summary>
		private readonly Func<IEnumerable<InstructionBase>> itemsFunc;
		/// <summary>
		/// The steps offered by the arrow picker for ArrowReference properties.
		/// </summary>
		private readonly IReadOnlyCollection<ConnectedStepInfo> connectedSteps;
		/// <summary>
		/// Read only to decide whether a bool property is shown as a locked check box.
		/// </summary>
		private readonly WorkflowProperties _workflowProperties;

		public UserStepPropertyEditorBinder([NotNull] IVariableSpace variableSpace, Func<IEnumerable<InstructionBase>> itemsFunc, string defaultLanguage, IEnumerable<Language> languages, IReadOnlyCollection<ConnectedStepInfo> connectedSteps, WorkflowProperties workflowProperties)
		{
			VariableSpace = variableSpace;
			this.itemsFunc = itemsFunc;
			this.DefaultLanguage = defaultLanguage;
			// The languages are materialized into an array here, so later changes to the passed
			// sequence are not seen.
			this.Languages = languages.ToArray();

			this.connectedSteps = connectedSteps;
			_workflowProperties = workflowProperties;
		}

		[NotNull]
		public IVariableSpace VariableSpace { get; private set; }

		private string DefaultLanguage { get; set; }

		private Language[] Languages { get; set; }

		/// <summary>
		/// Recomputed from Languages on each read.
		/// </summary>
		private IEnumerable<string> LanguageCodes => this.Languages.Select(l => l.Code);

		/// <summary>
		/// Returns an adapter whose display hook picks an editor per property. includeCurrentScope
		/// adds the variables yielded by the step's input items to the scope of localized-string
		/// and key-value editors. validatorOrNull goes to the adapter unchanged.
		/// </summary>
		public ReflectingPropertyGridAdapter CreateAdapter(bool includeCurrentScope, [NotNull] object selectedItem, Predicate<string> validatorOrNull = null)
		{
			var adapter = new ReflectingPropertyGridAdapter(selectedItem, validatorOrNull);
			// The ignore list is filled before the handler is attached and before the adapter is
			// returned, so it is in place for the first property displayed.
			adapter.IgnoreProperties.Add(typeof(Calendar).GetProperty(nameof(Calendar.SelectionMode)));
			adapter.IgnoreProperties.Add(typeof(Calendar).GetProperty(nameof(Calendar.RowHeight)));
			// The handler is async, so a branch that awaits hands control back to the event raiser
			// at its first await that does not finish synchronously, and sets e.Control only
			// afterwards. Branches without an await set it before the raiser continues.
			adapter.BeforeDisplayProperty += async (_, e) =>
			{
				// This check is a separate if, not part of the chain below. A string Target
				// property still runs through the chain, and any later match replaces the name
				// text box in e.Control.
				if (e.PropertyInfo.PropertyType == typeof(string) && e.PropertyInfo.Name == nameof(InputInstructionBase.Target))
				{
					this.CreateVariableNameTextBox(e, adapter, selectedItem);
				}

				// The branches below are tried in order and only the first match runs. A property
				// that meets several conditions, for example a string that is both a data-set
				// column reference and a template string, gets the editor of the earlier branch.
				if (e.PropertyInfo.PropertyType == typeof(List<Column>))
				{
					this.CreateColumnCollectionControl(e);
				}
				else if (e.PropertyInfo.PropertyType == typeof(List<ChartDataSerieModel>))
				{
					this.CreateChartDataSerieCollectionControl(e);
				}
				else if (e.PropertyInfo.PropertyType == typeof(DesignerVariableUsage) && e.PropertyInfo.IsPropertyDataSetReference())
				{
					CreateVariableBrowserControl(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(string) && e.PropertyInfo.IsDataSetColumnReference())
				{
					this.CreateVariableBrowserForDataSetColumn(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(string) && e.PropertyInfo.IsGridColumnReference())
				{
					await this.CreateVariableBrowserForGridColumnReference(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.ShouldEditAsTemplateString())
				{
					var variableSpace = this.VariableSpace;
					// Properties marked with GridColumnsAttribute are edited against a per-row
					// grid scope instead of the base scope. The owner is read as a GridInstruction
					// for that lookup.
					if (e.PropertyInfo.GetCustomAttributes(true).Any(d => d is GridColumnsAttribute))
					{
						variableSpace = await GetGridRowVariableSpace(e.Owner as GridInstruction, variableSpace);
					}

					await UserStepPropertyGridAdapterHelper.CreateCodeEditorControl(selectedItem, e, adapter, variableSpace);
				}
				else if (e.PropertyInfo.PropertyType == typeof(DesignerLocalizedString))
				{
					await this.CreateTallMultiLanguageStringEditorControl(e, adapter, selectedItem, includeCurrentScope);
				}
				else if (e.PropertyInfo.PropertyType == typeof(string) && e.PropertyInfo.Name == nameof(OutputSubTaskItem.IconString))
				{
					this.CreateIconPicker(e, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(List<DesignerLocalizedString>))
				{
					this.CreateExtendableMultiLanguageStringEditorControl(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(List<SubTaskItemBlurb>))
				{
					this.CreateBlurbsEditorControl(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(List<TitleValueLocalizedString>))
				{
					await this.CreateKeyValueListControl(e, includeCurrentScope);
				}
				else if (e.PropertyInfo.PropertyType == typeof(SerializableVariableMappingCollection))
				{
					this.CreateVariableMappingControl(e, selectedItem);
				}
				else if (e.PropertyInfo.PropertyType == typeof(string) && e.PropertyInfo.Name == "RecordVariableName")
				{
					this.CreateRecordVariableNameTextBox(e, selectedItem);
				}
				else if (e.PropertyInfo.Name == "MatchColumns")
				{
					this.CreateMatchColumnsControl(e, adapter, selectedItem);
				}
				else if (e.PropertyInfo.Name == nameof(ExternalAppLauncherInstruction.ExternalAppCallbackKeys))
				{
					this.CreateExternalAppCallbackControl(e);
				}
				else if (e.PropertyInfo.PropertyType == typeof(SerializableWorkflowVariableCollection))
				{
					this.CreateExternalAppVariableMappings(e);
				}
				else if (e.PropertyInfo.PropertyType == typeof(ArrowReference))
				{
					this.CreateArrowPicker(e);
				}
				else if (e.PropertyInfo.PropertyType == typeof(bool) && BlockEditingWhenPreventUserGoBackAttribute.ShouldPreventEditing(_workflowProperties, e.PropertyInfo))
				{
					this.CreateReadOnlyBoolControl(e, true);
				}
			};

			return adapter;
		}

		/// <summary>
		/// Builds a disabled check box that shows the given value, not the property's current
		/// value. The panel is sized from the check box plus 6 pixels of width and 2 of height,
		/// matching its left and top padding.
		/// </summary>
		private void CreateReadOnlyBoolControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, bool value)
		{
			var c = new System.Windows.Forms.CheckBox { Text = "", Checked = value, Font = new Font("Segoe UI", 8.25f), Enabled = false, Dock = DockStyle.Fill };
			var p = new System.Windows.Forms.Panel { BorderStyle = System.Windows.Forms.BorderStyle.None, BackColor = Color.White };
			p.Height = c.Height + 2;
			p.Width = c.Width + 6;
			p.Padding = new System.Windows.Forms.Padding(6, 2, 0, 0);
			p.Controls.Add(c);
			e.Control = p;
		}

		/// <summary>
		/// Shows the names of the item's output variables and lets a dialog replace the whole
		/// collection. On OK, each selected name is looked up in VariableSpace, and names it cannot
		/// find are dropped. A null selection gives an empty collection. The local name array is
		/// reassigned after each save, so the next dialog opens with the latest names.
		/// </summary>
		private void CreateExternalAppVariableMappings(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
		{
			var editor = new ColumnCollectionPropertyGridItemControl("No Variables Mapped");
			// The value is cast directly and dereferenced on the next line, so the property must
			// hold a non-null SerializableWorkflowVariableCollection when the editor is built.
			var outputVariables = (SerializableWorkflowVariableCollection)e.PropertyInfo.GetValue(e.Owner);
			var outputVariableMappings = outputVariables.WorkflowVariableCollection.Select(w => w.Name).ToArray();
			editor.ColumnNames = outputVariableMappings;

			editor.EditButtonClicked += (a, b) =>
			{
				using (var f = new OutputVariablesEditorForm())
				{
					f.SetEditable(true);
					f.Bind(outputVariableMappings, preSelectAll: false, this.VariableSpace);

					if (f.ShowDialog() == DialogResult.OK)
					{
						outputVariables = new SerializableWorkflowVariableCollection(
							new WorkflowVariableCollection(f.SelectedVariables
								?.ToList()
								.Select(this.VariableSpace.GetVariableOrNull)
								.Where(v => v != null) ?? Enumerable.Empty<WorkflowVariable>()));

						outputVariableMappings = outputVariables.WorkflowVariableCollection.Select(w => w.Name).ToArray();
						editor.ColumnNames = outputVariableMappings;
						e.PropertyInfo.SetValue(e.Owner, outputVariables);
					}
				}
			};

			e.Control = editor;
		}

		/// <summary>
		/// Keys are editable only when the property holds a List&lt;string&gt;. For any other
		/// value, including null, the control shows its empty text and gets no edit handler.
		/// </summary>
		private void CreateExternalAppCallbackControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
		{
			var editor = new ColumnCollectionPropertyGridItemControl("No Keys");

			if (e.PropertyInfo.GetValue(e.Owner) is List<string> keys)
			{
				editor.ColumnNames = keys;

				editor.EditButtonClicked += (a, b) =>
				{
					using (var f = new KeysEditorForm())
					{
						// The list is read again at click time, so the dialog starts from the
						// value saved by the previous edit rather than from the list seen when the
						// control was built.
						var currentKeys = (List<string>)e.PropertyInfo.GetValue(e.Owner);
						f.Bind(currentKeys);
						if (f.ShowDialog() == DialogResult.OK)
						{
							var newKeys = f.GetKeys();
							e.PropertyInfo.SetValue(e.Owner, newKeys);
							editor.ColumnNames = newKeys;
							e.Adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
						}
					}
				};
			}

			e.Control = editor;
		}

		/// <summary>
		/// Reads a property named Source by reflection on the item's runtime type and resolves it
		/// to a table. Returns null in three cases: there is no such property, its value is not a
		/// DesignerVariableUsage (null included), or VariableSpace cannot resolve it.
		/// </summary>
		private TableVariable GetSourceOrNull(object selectedItem)
		{
			if (selectedItem.GetType().GetProperty("Source")?.GetValue(selectedItem) is not DesignerVariableUsage source)
			{
				return null;
			}

			if (VariableSpace.CanResolve(source))
			{
				return VariableSpace.Resolve<TableVariable>(source);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Edits the list of match columns, chosen from the columns of the item's Source table.
		/// Only SimpleVariable members of that table count as columns.
		/// </summary>
		private void CreateMatchColumnsControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var control = new ColumnCollectionPropertyGridItemControl("No Columns");
			control.EmptyText = "No Columns";

			// Runs when Source changes and removes stored names the new table does not have. The
			// list is pruned in place, so when the property holds a list, the model itself
			// changes. Example: stored Id and Name with a new source holding only Id leaves just
			// Id. With no resolvable source, every name is removed.
			void OnTargetOrCodeChanged(object x)
			{
				var source = this.GetSourceOrNull(selectedItem);
				var columns = source == null
					? Enumerable.Empty<SimpleVariable>()
					: source.Members.Values.OfType<SimpleVariable>();

				var mpc = e.PropertyInfo.GetValue(selectedItem) as List<string> ?? new List<string>();
				mpc.RemoveAll(c => columns.All(x => x.Name != c));
				control.ColumnNames = mpc;
			}

			adapter.RegisterForPropertyChangeNotification(nameof(ListSelection.Source), OnTargetOrCodeChanged);

			control.EditButtonClicked += (a, b) =>
			{
				using (var f = new ScanningColumnListEditorForm())
				{
					// The source is resolved again on each click, so the dialog lists the table's
					// columns as they are now.
					TableVariable source = this.GetSourceOrNull(selectedItem);
					var columns = source?.Members.Values.OfType<SimpleVariable>() ?? Enumerable.Empty<SimpleVariable>();

					List<string> matchColumns = e.PropertyInfo.GetValue(selectedItem) as List<string> ?? new List<string>();
					f.Bind(columns, matchColumns);

					if (f.ShowDialog() == DialogResult.OK)
					{
						var updatedMatchColumns = f.MatchColumns.ToList();
						e.PropertyInfo.SetValue(selectedItem, updatedMatchColumns);
						control.ColumnNames = updatedMatchColumns;
					}
				}
			};

			// The first display shows the stored names unfiltered; pruning happens only after a
			// Source change.
			control.ColumnNames = e.PropertyInfo.GetValue(selectedItem) as List<string> ?? new List<string>();

			e.Control = control;
		}

		/// <summary>
		/// Binds an icon picker to IconString on a sub-task item or on an external-app launcher.
		/// Every change writes the picker's chosen icons back as a string. For any other item, no
		/// control is set.
		/// </summary>
		private void CreateIconPicker(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, object selectedItem)
		{
			if (selectedItem is ISubTaskItem subTaskItem)
			{
				var editor = new IconPickerSelector();
				editor.Bind(IconChoice.FromString(subTaskItem.IconString), Actually.No<Color>());
				editor.IconChanged += (_, _) =>
				{
					subTaskItem.IconString = editor.ChosenIcons().ToString();
				};
				e.Control = editor;
				return;
			}

			if (selectedItem is ExternalAppLauncherInstruction externalAppLauncher)
			{
				var editor = new IconPickerSelector();
				editor.Bind(IconChoice.FromString(externalAppLauncher.IconString), Actually.No<Color>());
				editor.IconChanged += (_, _) =>
				{
					externalAppLauncher.IconString = editor.ChosenIcons().ToString();
				};
				e.Control = editor;
				return;
			}
		}

		/// <summary>
		/// The item must be an ISubTaskItem, or the cast throws. The mappings are rebuilt from the
		/// start parameters when either one is null, when their counts differ, or when a start
		/// parameter has no mapping with its name. A rebuild makes one fresh mapping per parameter,
		/// replacing the existing ones. Example: parameters a and b with a mapping for a only is a
		/// count mismatch and yields new mappings for a and b.
		/// </summary>
		private void CreateVariableMappingControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, object selectedItem)
		{
			var subTask = (ISubTaskItem)selectedItem;
			if (subTask.VariableMappings == null
				|| subTask.StartParameters == null
				|| subTask.StartParameters.WorkflowVariableCollection.Count() != subTask.VariableMappings.VariableMappingCollection.Count
				|| !subTask.StartParameters.WorkflowVariableCollection.All(sp => subTask.VariableMappings.VariableMappingCollection.Any(vm => vm.VariableName.Equals(sp.Name))))
			{
				subTask.VariableMappings = new SerializableVariableMappingCollection(new VariableMappingCollection(subTask.StartParameters?.WorkflowVariableCollection.Select(VariableMapping.FromWorkflowVariable) ?? Enumerable.Empty<VariableMapping>()));
			}

			var vars = subTask.VariableMappings.VariableMappingCollection;

			// For a CheckListSubTask with a source, the scope comes from that source's table.
			// Otherwise spaceToUse is null and the base VariableSpace is used; in both cases it is
			// then chained with VariableSpace.
			var spaceToUse = (subTask as CheckListSubTask)?.Source?.VariableUsage?.ResolveVariable(VariableSpace)
				.As<TableVariable>()
				.ToVariableSubspace();

			var outerVariableCollection = spaceToUse ?? VariableSpace;
			var collection = outerVariableCollection.Chain(this.VariableSpace);

			// Sets SubAdapter rather than Control, so this property is shown through a nested
			// adapter over the mappings.
			e.SubAdapter = new VariableMappingAdapter(vars, new WorkflowVariableCollection(collection));
		}

		/// <summary>
		/// Calendars get blurbs bound with no output variables and a selected-date scope that the
		/// helper keeps updated. Any other item is cast to ISubTaskItem, and its scope is rebuilt
		/// by SetBlurbsVariableSpace whenever VersionIdentifier changes, or Source for a checklist.
		/// </summary>
		private void CreateBlurbsEditorControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var editor = new BlurbsEditorControl();

			if (selectedItem is Calendar calendarItem)
			{
				var blurbs = e.PropertyInfo.GetValue(selectedItem) as List<SubTaskItemBlurb>;
				editor.Bind(blurbs, this.DefaultLanguage, WorkflowVariableCollection.Empty(), this.Languages);

				var selectedDateBlurbSpace = calendarItem.CreateSelectedDateBlurbSpace(this.VariableSpace);
				editor.SetVariableSpace(selectedDateBlurbSpace);

				// The callback lets later scope changes for the calendar reach the editor.
				UserStepPropertyGridAdapterHelper.UpdateCalendarVariableSpace(e, adapter, selectedDateBlurbSpace, calendarItem, (space) =>
				{
					editor.SetVariableSpace(space);
				});

				e.Control = editor;

				return;
			}

			var subTaskItem = (ISubTaskItem)selectedItem;

			// True only when the property carries UseSubTaskVariableScopeAttribute with
			// UseSubtaskScope set. A missing attribute gives false.
			var useSubtaskScope = ((UseSubTaskVariableScopeAttribute)e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is UseSubTaskVariableScopeAttribute))?.UseSubtaskScope == true;
			adapter.RegisterForPropertyChangeNotification(nameof(OutputSubTaskItem.VersionIdentifier), _ =>
			{
				this.SetBlurbsVariableSpace(editor, subTaskItem, useSubtaskScope);
			});

			if (subTaskItem is CheckListSubTask checklistSubtask)
			{
				adapter.RegisterForPropertyChangeNotification(nameof(ListSelection.Source), _ =>
				{
					this.SetBlurbsVariableSpace(editor, checklistSubtask, useSubtaskScope);
				});
			}

			var bs = e.PropertyInfo.GetValue(selectedItem) as List<SubTaskItemBlurb>;
			editor.Bind(bs, this.DefaultLanguage, subTaskItem.OutputVariableCollection != null ? subTaskItem.OutputVariableCollection.WorkflowVariableCollection : WorkflowVariableCollection.Empty(), this.Languages);
			this.SetBlurbsVariableSpace(editor, subTaskItem, useSubtaskScope);

			e.Control = editor;
		}

		/// <summary>
		/// Offers the connected steps and preselects the one whose ArrowId matches the stored
		/// reference. Choosing a step stores a new ArrowReference with that id; an empty selection
		/// stores null.
		/// </summary>
		private void CreateArrowPicker(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
		{
			var arrowRef = e.PropertyInfo.GetValue(e.Owner, null) as ArrowReference;

			var control = new ConnectedStepPickerControl();
			control.Bind(
				this.connectedSteps,
				this.connectedSteps.FirstOrNone(cs => cs.ArrowId == arrowRef?.ArrowId),
				selection =>
				{
					e.PropertyInfo.SetValue(e.Owner, selection.Select(s =>
						new ArrowReference
						{
							ArrowId = s.ArrowId
						}).Otherwise(() => null));
				});

			e.Control = control;
		}

		/// <summary>
		/// An empty list gets one blank entry so the editor shows its defaults, and this entry is
		/// added to the model's own list. A null list is passed to the editor as it is.
		/// </summary>
		private async ValueTask CreateKeyValueListControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, bool includeCurrentScope)
		{
			var editor = new KvlEditorControl();

			var titles = e.PropertyInfo.GetValue(e.Owner, null) as List<TitleValueLocalizedString>;

			//If there are no items, add an empty TitleValueObject so the control displays the defaults.
			if (titles != null && !titles.Any())
			{
				titles.Add(
					new TitleValueLocalizedString
					{
						Title = new DesignerLocalizedString(this.Languages),
						Value = new DesignerLocalizedString(this.Languages)
					});
			}

			// includeCurrentScope widens the scope with the variables produced by the step's input
			// items.
			editor.Bind(titles, this.DefaultLanguage, includeCurrentScope ? await this.VariableSpaceIncludingCurrentItems() : this.VariableSpace, this.Languages);

			e.Control = editor;
		}

		/// <summary>
		/// The blurb scope is the subtask's output variables, a checklist source's table members,
		/// or both chained when useSubtaskScope is set. When the computed space is null, the output
		/// variables are used.
		/// </summary>
		private void SetBlurbsVariableSpace(BlurbsEditorControl editor, ISubTaskItem subTaskItem, bool useSubtaskScope)
		{
			var itemToEdit = subTaskItem as CheckListSubTask;
			var outerVariableCollection = subTaskItem.OutputVariableCollection != null
				? subTaskItem.OutputVariableCollection.WorkflowVariableCollection
				: WorkflowVariableCollection.Empty();

			var spaceToUse = itemToEdit?.Source?.VariableUsage?.ResolveVariable(this.VariableSpace).As<TableVariable>()
				.ToVariableSubspace();
			var newSpace = useSubtaskScope ? outerVariableCollection.Chain(spaceToUse) : spaceToUse;

			editor.SetVariableSpace(newSpace ?? outerVariableCollection);
		}

		/// <summary>
		/// Edits a list of localized strings. Output and verb sub-task items get a pill variable
		/// space that is rebuilt when Target or VersionIdentifier changes; other items use the base
		/// VariableSpace.
		/// </summary>
		private void CreateExtendableMultiLanguageStringEditorControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var editor = new ExpandableMultiLanguageStringEditorControl();
			var ls = e.PropertyInfo.GetValue(selectedItem) as List<DesignerLocalizedString>;
			var variableSpace = this.VariableSpace;

			if (selectedItem is OutputSubTaskItem subTaskItem)
			{
				variableSpace = SetOutputSubtaskVariableSpace(adapter, editor, subTaskItem, variableSpace);
			}
			else if (selectedItem is VerbSubTaskItem verbSubTaskItem)
			{
				variableSpace = SetVerbSubtaskVariableSpace(adapter, editor, verbSubTaskItem, variableSpace);
			}

			editor.Bind(ls, this.DefaultLanguage, variableSpace, this.Languages);
			e.Control = editor;
		}

		/// <summary>
		/// Ignores the incoming variableSpace value and returns the item's PillsVariableSpace over
		/// the base space, after subscribing the editor to later changes.
		/// </summary>
		private IVariableSpace SetOutputSubtaskVariableSpace(ReflectingPropertyGridAdapter adapter, ExpandableMultiLanguageStringEditorControl editor, OutputSubTaskItem subTaskItem, IVariableSpace variableSpace)
		{
			void OnTargetOrCodeChanged(object x)
			{
				editor.SetVariableSpace(subTaskItem.PillsVariableSpace(this.VariableSpace));
			}

			adapter.RegisterForPropertyChangeNotification(nameof(InputInstructionBase.Target), OnTargetOrCodeChanged);
			adapter.RegisterForPropertyChangeNotification(nameof(OutputSubTaskItem.VersionIdentifier), OnTargetOrCodeChanged);
			variableSpace = subTaskItem.PillsVariableSpace(this.VariableSpace);
			return variableSpace;
		}

		/// <summary>
		/// Same as the output variant, for verb items. The watched names are plain strings, so
		/// VersionIdentifier is watched on whatever item the adapter holds.
		/// </summary>
		private IVariableSpace SetVerbSubtaskVariableSpace(ReflectingPropertyGridAdapter adapter, ExpandableMultiLanguageStringEditorControl editor, VerbSubTaskItem subTaskItem, IVariableSpace variableSpace)
		{
			void OnTargetOrCodeChanged(object x)
			{
				editor.SetVariableSpace(subTaskItem.PillsVariableSpace(this.VariableSpace));
			}

			adapter.RegisterForPropertyChangeNotification(nameof(InputInstructionBase.Target), OnTargetOrCodeChanged);
			adapter.RegisterForPropertyChangeNotification(nameof(OutputSubTaskItem.VersionIdentifier), OnTargetOrCodeChanged);
			variableSpace = subTaskItem.PillsVariableSpace(this.VariableSpace);
			return variableSpace;
		}

		/// <summary>
		/// Builds a single localized-string box. Its scope is chosen in steps, each overriding the
		/// last: the base or current-items scope, then a table named by
		/// VariableStringScopeAttribute, then the subtask's output variables, then calendar columns
		/// layered on top. The box is bound only when the property holds a DesignerLocalizedString.
		/// </summary>
		private async ValueTask CreateTallMultiLanguageStringEditorControl(
			ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e,
			ReflectingPropertyGridAdapter adapter,
			object selectedItem,
			bool includeCurrentScope)
		{
			var editor = new LocalizedStringTextBox
			{
				BorderStyle = System.Windows.Forms.BorderStyle.None
			};

			var ls = e.PropertyInfo.GetValue(e.Owner, null) as DesignerLocalizedString;
			var variableSpace = this.VariableSpace;

			if (includeCurrentScope)
			{
				variableSpace = await this.VariableSpaceIncludingCurrentItems();
			}

			var propertyAtts = e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is VariableStringScopeAttribute);
			var scopeAttr = propertyAtts as VariableStringScopeAttribute;

			if (scopeAttr != null)
			{
				// When the scoping property changes, the box switches to that table's members. If
				// the new value is not a resolvable DesignerVariableUsage, it switches to an empty
				// scope.
				adapter.RegisterForPropertyChangeNotification(scopeAttr.ScopePropertyName, x =>
				{
					if (x is DesignerVariableUsage var
						&& this.VariableSpace.CanResolve(var))
					{
						editor.UpdateVariableSpace(this.VariableSpace.Resolve<TableVariable>(var)
							.ToVariableSubspace());
					}
					else
					{
						editor.UpdateVariableSpace(WorkflowVariableCollection.Empty());
					}
				});

				// First throws when the item has no public property with the attribute's name.
				var scopingProp = selectedItem.GetType()
					.GetProperties()
					.First(p => p.Name == scopeAttr.ScopePropertyName)
					.GetValue(selectedItem) as DesignerVariableUsage;

				variableSpace = (scopingProp != null && this.VariableSpace.CanResolve(scopingProp))
					? this.VariableSpace.Resolve<TableVariable>(scopingProp).ToVariableSubspace()
					: WorkflowVariableCollection.Empty();
			}

			var useSubtaskScopeAttr = propertyAtts as UseSubTaskVariableScopeAttribute
				?? e.PropertyInfo.GetCustomAttributes(true).FirstOrDefault(a => a is UseSubTaskVariableScopeAttribute) as UseSubTaskVariableScopeAttribute;
			// Assigning the captured variableSpace inside this handler also changes the base that
			// the Columns handler below reads.
			if (useSubtaskScopeAttr != null && useSubtaskScopeAttr.UseSubtaskScope == true)
			{
				if (selectedItem is ISubTaskItem subTaskItem)
				{
					adapter.RegisterForPropertyChangeNotification(nameof(OutputSubTaskItem.VersionIdentifier), _ =>
					{
						variableSpace = subTaskItem.OutputVariableCollection?.WorkflowVariableCollection ?? WorkflowVariableCollection.Empty();
						editor.UpdateVariableSpace(variableSpace);
					});

					variableSpace = subTaskItem.OutputVariableCollection?.WorkflowVariableCollection ?? WorkflowVariableCollection.Empty();
				}
			}


			if (e.PropertyInfo.GetCustomAttributes(true).Any(d => d is GridColumnsAttribute))
			{
				if (selectedItem is Calendar calendarItem)
				{
					adapter.RegisterForPropertyChangeNotification(nameof(Calendar.Columns), _ =>
					{
						var columns = GetGridColumnNames(calendarItem);
						// Outer removes the previous column layer, so repeated column edits
						// replace it instead of stacking. Example: Start and End over the base
						// become Start and Title over the same base after an edit.
						var varSpace = ((ChainedVariableSpace)variableSpace).Outer;
						editor.UpdateVariableSpace(new ChainedVariableSpace(new WorkflowVariableCollection(columns), varSpace));
					});

					var columns = GetGridColumnNames(calendarItem);
					variableSpace =
						new ChainedVariableSpace(new WorkflowVariableCollection(columns), variableSpace);
				}
			}

			if (ls != null)
			{
				// The string's languages are set to the configured codes before the two-way bind.
				ls.SetLanguages(this.Languages.Select(l => l.Code));
				editor.BindTwoWay(this.LanguageCodes, ls, variableSpace, this.DefaultLanguage, showRoundTextBox: true);
				// Each text change is reported to the adapter against the selected item.
				editor.TextChanged += (_, _) =>
				{
					adapter.NotifyPropertyValueChanged(e.PropertyInfo, selectedItem);
				};
			}

			e.Control = editor;
		}

		/// <summary>
		/// Lets the user pick one column of the table a GridInstruction returns; the owner is cast,
		/// so it must be one. The table is rebuilt whenever the property named by
		/// IsGridColumnReferenceAttribute changes. A null or empty column list gives an empty
		/// browser.
		/// </summary>
		private async ValueTask CreateVariableBrowserForGridColumnReference(
			ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e,
			ReflectingPropertyGridAdapter adapter,
			object selectedItem)
		{
			var editor = new VariableBrowserControl
			{
				AllWhite = true
			};

			var grid = (GridInstruction)e.Owner;

			async ValueTask UpdateBrowser(IReadOnlyList<Column> newColumns)
			{
				if (newColumns != null && newColumns.Any())
				{
					// The editor's current VariableUsage is passed to Bind along with the new
					// table.
					var table = await grid.GetReturnedTable(this.VariableSpace);
					editor.Bind(table.ToVariableSubspace(), editor.VariableUsage);
				}
				else
				{
					editor.Bind(EmptyVariableSpace.Instance);
				}
			}

			// Declared async void so it can serve as the change callback; it awaits the rebuild
			// for the new column list.
			async void OnColumnsChanged(object newValue)
			{
				await UpdateBrowser(newValue as IReadOnlyList<Column>);
			}

			// First requires the property to carry IsGridColumnReferenceAttribute.
			var metadata = e.PropertyInfo.GetCustomAttributes(true).OfType<IsGridColumnReferenceAttribute>().First();
			var initialColumns = e.Owner.GetType().GetProperty(metadata.ColumnsPropertyName)?.GetValue(e.Owner) as IReadOnlyList<Column>;
			var initialColumn = e.PropertyInfo.GetValue(selectedItem) as string;

			adapter.RegisterForPropertyChangeNotification(metadata.ColumnsPropertyName, OnColumnsChanged);

			await UpdateBrowser(initialColumns);

			// A stored column name is parsed back into a usage and bound against a freshly fetched
			// table, so the browser opens with it selected.
			if (!string.IsNullOrEmpty(initialColumn) && initialColumns != null)
			{
				editor.Bind(
					(await grid.GetReturnedTable(this.VariableSpace)).ToVariableSubspace(),
					VariableUsage.Parse(initialColumn));
			}

			editor.VariableReferenceChanged += (a, b) =>
			{
				// Only the last element of the chosen usage's path is stored, so the property
				// keeps a bare column name. Clearing the selection stores null.
				e.PropertyInfo.SetValue(e.Owner, editor.VariableUsage?.Path.Last());
				adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
			};

			e.Control = editor;
		}

		/// <summary>
		/// Same pattern as the grid-column picker, but synchronous. Columns come from the table
		/// named by the data-set property in IsDataSetColumnAttribute, and a missing or
		/// unresolvable data set gives an empty browser.
		/// </summary>
		private void CreateVariableBrowserForDataSetColumn(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var editor = new VariableBrowserControl
			{
				AllWhite = true
			};

			void UpdateBrowser(DesignerVariableUsage dataSet)
			{
				if (dataSet?.VariableUsage != null
					&& this.VariableSpace.CanResolve(dataSet.VariableUsage))
				{
					var table = this.VariableSpace.Resolve<TableVariable>(dataSet);
					editor.Bind(table.ToVariableSubspace(), editor.VariableUsage);
				}
				else
				{
					editor.Bind(WorkflowVariableCollection.Empty());
				}
			}

			void OnDataSetChanged(object x)
			{
				UpdateBrowser(x as DesignerVariableUsage);
			}

			var metadata = e.PropertyInfo.GetCustomAttributes(true).OfType<IsDataSetColumnAttribute>().First();
			var initialDataSet = e.Owner.GetType().GetProperty(metadata.DataSetPropertyName)?.GetValue(e.Owner) as DesignerVariableUsage;
			var initialColumn = e.PropertyInfo.GetValue(selectedItem) as string;

			adapter.RegisterForPropertyChangeNotification(metadata.DataSetPropertyName, OnDataSetChanged);

			UpdateBrowser(initialDataSet);

			if (!string.IsNullOrEmpty(initialColumn) && initialDataSet != null && this.VariableSpace.CanResolve(initialDataSet))
			{
				// UpdateBrowser has already bound the table, so its VariableSpace is reused
				// together with the parsed column.
				editor.Bind(editor.VariableSpace, VariableUsage.Parse(initialColumn));
			}

			editor.VariableReferenceChanged += (a, b) =>
			{
				e.PropertyInfo.SetValue(e.Owner, editor.VariableUsage?.Path.Last());
				adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
			};

			e.Control = editor;
		}

		/// <summary>
		/// Picks a table variable for a data-set reference, with the browser limited to
		/// VariableType.Table. The choice is stored as a new DesignerVariableUsage wrapping the
		/// editor's usage, or null when cleared.
		/// </summary>
		private void CreateVariableBrowserControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var value = e.PropertyInfo.GetValue(selectedItem) as DesignerVariableUsage;

			var editor = new VariableBrowserControl
			{
				AllWhite = true
			};
			editor.Bind(this.VariableSpace, value, true, VariableType.Table);
			editor.VariableReferenceChanged += (a, b) =>
			{
				e.PropertyInfo.SetValue(e.Owner, editor.VariableUsage != null ? new DesignerVariableUsage(editor.VariableUsage) : null);
				adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
			};
			e.Control = editor;
		}

		/// <summary>
		/// Shows the series by source column and edits them in a dialog that needs the chart's
		/// source and category column, so the owner must be a ColumnChartInstruction. On OK, the
		/// whole list is replaced.
		/// </summary>
		private void CreateChartDataSerieCollectionControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
		{
			var editor = new ChartDataSeriePropertyControl("No Series");

			if (e.PropertyInfo.GetValue(e.Owner) is List<ChartDataSerieModel> serieModels)
			{
				editor.SeriesNames = serieModels.Select(c => c.SourceColumn.ToString());
			}

			editor.EditButtonClicked += (a, b) =>
			{
				using var f = new ChartDataSeriesEditorForm();
				f.Bind(e.PropertyInfo.GetValue(e.Owner) as List<ChartDataSerieModel>, this.VariableSpace, ((ColumnChartInstruction)e.Owner).Source, ((ColumnChartInstruction)e.Owner).CategoryColumn);
				if (f.ShowDialog() == DialogResult.OK)
				{
					var l = f.Series.ToList();
					e.PropertyInfo.SetValue(e.Owner, l);
					editor.SeriesNames = l.Select(c => c.SourceColumn.ToString());
					e.Adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
				}
			};

			e.Control = editor;
		}

		/// <summary>
		/// Shows the columns' output names and edits the list in a dialog. The calendar flag is
		/// passed to the dialog, and the owner must be a GridInstruction to supply its source.
		/// </summary>
		private void CreateColumnCollectionControl(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e)
		{
			var isCalendar = e.Owner is Calendar;
			var editor = new ColumnCollectionPropertyGridItemControl("No Columns");

			if (e.PropertyInfo.GetValue(e.Owner) is List<Column> columns)
			{
				editor.ColumnNames = columns.Select(c => c.OutputName);
			}

			editor.EditButtonClicked += (a, b) =>
			{
				using var f = new ColumnListEditorForm(isCalendar);
				f.Bind(e.PropertyInfo.GetValue(e.Owner) as List<Column>, this.VariableSpace, ((GridInstruction)e.Owner).SourceOrNull, this.Languages.Select(l => l.Code), this.DefaultLanguage);
				if (f.ShowDialog() == DialogResult.OK)
				{
					var l = f.Columns.ToList();
					e.PropertyInfo.SetValue(e.Owner, l);
					editor.ColumnNames = l.Select(c => c.OutputName);
					e.Adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
				}
			};

			e.Control = editor;
		}

		/// <summary>
		/// Builds a new collection from the base scope and adds the variables yielded by each input
		/// item with a non-empty Target. Each item is evaluated against the growing collection, so
		/// a second item already sees the variable the first one targets. An item that throws is
		/// skipped, and its variables are left out.
		/// </summary>
		private async ValueTask<WorkflowVariableCollection> VariableSpaceIncludingCurrentItems()
		{
			var space = new WorkflowVariableCollection(this.VariableSpace);
			foreach (var i in itemsFunc().OfType<InputInstructionBase>().Where(i => !string.IsNullOrEmpty(i.Target)))
			{
				try
				{
					var vars = i.GetYieldedVariables(space);
					await space.AddRangeAsync(vars);
				}
				catch (Exception)
				{
					// This is ok
				}
			}

			return space;
		}

		/// <summary>
		/// The editor's variable type follows the item's TargetType through TargetTypeChanged. Text
		/// edits are written to the property and reported to the adapter. The item must be an
		/// InputInstructionBase.
		/// </summary>
		private void CreateVariableNameTextBox(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, ReflectingPropertyGridAdapter adapter, object selectedItem)
		{
			var editor = new VariableNameTextBox();
			var input = (InputInstructionBase)selectedItem;
			input.TargetTypeChanged += (a, b) =>
			{
				editor.VariableType = input.TargetType;
			};

			editor.TextChanged += (a, b) =>
			{
				e.PropertyInfo.SetValue(e.Owner, editor.Text);
				adapter.NotifyPropertyValueChanged(e.PropertyInfo, e.Owner);
			};

			editor.Text = e.PropertyInfo.GetValue(selectedItem) as string;
			editor.VariableType = input.TargetType;
			e.Control = editor;
		}

		/// <summary>
		/// Same text box with the type fixed to Record. Edits are written to the property without
		/// notifying the adapter.
		/// </summary>
		private void CreateRecordVariableNameTextBox(ReflectingPropertyGridAdapter.BeforeDisplayPropertyEventArgs e, object selectedItem)
		{
			var editor = new VariableNameTextBox();
			editor.TextChanged += (_, _) =>
			{
				e.PropertyInfo.SetValue(selectedItem, editor.Text);
			};

			editor.Text = e.PropertyInfo.GetValue(selectedItem) as string;
			editor.VariableType = VariableType.Record;
			e.Control = editor;
		}

		/// <summary>
		/// Reads Columns by reflection on the runtime type and returns the distinct non-empty
		/// output names, or null when no such property exists. Example: A, empty, A, B gives A and
		/// B.
		/// </summary>
		public static IEnumerable<string> GetGridColumnNames(GridInstruction grid)
		{
			var property = grid.GetType().GetProperties().FirstOrDefault(p => p.Name == nameof(GridInstruction.Columns));

			if (property == null)
			{
				return null;
			}

			var columns = property.GetValue(grid).Cast<List<Column>>().Where(column => !string.IsNullOrEmpty(column.OutputName));
			return columns.Select(column => column.OutputName).Distinct();
		}

		/// <summary>
		/// Builds the per-row scope for a grid from two sources. The first is the member names of
		/// the resolved source table, if any. The second is the configured columns, meaning those
		/// with an output name and a non-null ConfigurationOrNull. Without a Columns property, null
		/// is passed for the columns.
		/// </summary>
		public static async ValueTask<GridRowVariableSpace> GetGridRowVariableSpace(GridInstruction grid, IVariableSpace variableSpace)
		{
			var regularColumnNames = Enumerable.Empty<string>();
			if (grid.SourceOrNull != null && variableSpace.CanResolve(grid.SourceOrNull))
			{
				regularColumnNames = variableSpace.Resolve<TableVariable>(grid.SourceOrNull).Members.Keys.Distinct();
			}

			var columnsProperty = grid.GetType().GetProperties().FirstOrDefault(p => p.Name == nameof(GridInstruction.Columns));
			List<Column> columns = null;
			if (columnsProperty != null)
			{
				columns = (from a in columnsProperty.GetValue(grid).Cast<List<Column>>()
						   where !string.IsNullOrEmpty(a.OutputName) && a.ConfigurationOrNull != null
						   select a).ToList();
			}
			var ctx = await GridRowVariableSpace.Create(columns, variableSpace, regularColumnNames);

			return ctx;
		}
	}
}
