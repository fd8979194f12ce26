using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Communication;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Framework.Search;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid
{
   /// <summary>
   /// An instruction which takes a table variable as input and generates a data grid to display it
   /// to the client. The client can then, for instance, edit the data and send it back to the engine, which will
   /// receive the resulting table on the same step.
   /// </summary>
   [Serializable]
   [FriendlyName("Data Grid")]
   [HelpKeyword("flow-studio/applications/workflow/user-step/data-grid")]
   [XmlType(TypeName = "Grid2")]
   public class GridInstruction : InputInstructionBase
   {
      /// <summary>
      /// The prompt text which is shown to client.
      /// </summary>
      public DesignerLocalizedString Prompt { get; set; }

      /// <summary>
      /// The table variable whose rows will appear to the user.
      /// </summary>
      [IsDataSetReference(true)]
      [FriendlyName("Source")]
      public DesignerVariableUsage SourceOrNull { get; set; }

      /// <summary>
      /// A collection of columns which will define the columns shown to the user. Their order will be the final
      /// order of the columns.
      /// </summary>
      public List<Column> Columns { get; set; }

      /// <summary>
      /// If true, the user can add new rows.
      /// </summary>
      [FriendlyName("Allow Add")]
      public bool AllowAdd { get; set; }

      /// <summary>
      /// If true, the user can remove rows.
      /// </summary>
      [FriendlyName("Allow Delete")]
      public bool AllowDelete { get; set; }

      /// <summary>
      /// If true, a RowState column with the state of each row is also returned.
      /// </summary>
      [FriendlyName("Use Change Tracking")]
      public bool UseChangeTracking { get; set; }

      /// <summary>
      /// Decides whether the user can select individual rows or multiple rows.
      /// </summary>
      [FriendlyName("Row Selection Mode")]
      public RowSelectionMode SelectionMode { get; set; }

      [EditAsTemplateString]
      [GridColumns]
      [UnlocalizedCategory("Appearance")]
      [FriendlyName("Item Style")]
      [ToolTipText("Available colors are GREEN, RED, YELLOW, BLUE, GRAY and PURPLE")]
      public string ItemStyle { get; set; }

      /// <summary>
      /// The height applied to all rows in the table.
      /// </summary>
      [UnlocalizedCategory("Appearance")]
      [FriendlyName("Row Height")]
      public GridRowHeight RowHeight { get; set; }

      /// <summary>
      /// Decides whether to reload on selection changes, even if there are no selection-dependent columns.
      /// </summary>
      [UnlocalizedCategory("Reloading")]
      [FriendlyName("Selection Reload Behavior")]
      public ReloadStrategy ReloadStrategy { get; set; }

      /// <summary>
      /// Points to the name of a grid column. When the grid is merged, this column identifies the rows that correspond.
      /// </summary>
      [UnlocalizedCategory("Reloading")]
      [FriendlyName("Unique Identifier Column")]
      [IsGridColumnReference("Columns")]
      public string MergeIdentifierColumn { get; set; }
      public override int WantedColumnSpan => 4;

      internal override WorkflowVariable.VariableType TargetType => WorkflowVariable.VariableType.Table;

      /// <summary>
      /// Enumerates the identities of the columns in the order in which they must be evaluated.
      /// </summary>
      internal static IEnumerable<Guid> GetWriteOrderOrThrow(IReadOnlyList<Column> columns)
      {
         // Dependencies are worked out once up front. GetDependencies matches by output name, so a
         // symbol naming several columns makes this column depend on all of them.
         var remainingColumns = columns.Select(c => new { Column = c, Dependencies = GetDependencies(columns, c.Identity) }).ToList();
         var orderedIDs = new List<Guid>();

         while (true)
         {
            bool foundAnotherOne = false;

            foreach (var p in remainingColumns)
            {
               // A column is ready when it has no dependencies or all of them are already ordered.
               // Columns with no dependencies go first in list order, so with no dependencies at
               // all the result keeps the original column order.
               if (p.Dependencies.Any() && !p.Dependencies.All(i => orderedIDs.Contains(i)))
               {
                  continue;
               }

               orderedIDs.Add(p.Column.Identity);
               remainingColumns.Remove(p);
               foundAnotherOne = true;
               // The loop restarts after each pick because the list was just modified and cannot
               // be enumerated further. Each round places one column, so ordering n columns costs
               // up to n full scans.
               break;
            }

            if (remainingColumns.Any())
            {
               if (foundAnotherOne)
               {
                  // Iterate with the new info.
                  continue;
               }
               // Reached only when a full pass added no column while some remain, so each
               // remaining column waits on another remaining one, directly or through a chain. A
               // dependency on a column's own output name also lands here.
               throw new GridWriteOrderException("Circular reference in Data Grid columns: cannot find order of evaluation for columns " + remainingColumns.Select(c => c.Column.OutputName).Aggregate((sum, next) => sum + ", " + next));
            }

            break;
         }
         return orderedIDs;
      }

      internal override async IAsyncEnumerable<WorkflowVariable> GetYieldedVariables(IVariableSpace variableSpace)
      {
         yield return await GetReturnedTable(variableSpace);
      }

      internal async ValueTask<TableVariable> GetReturnedTable(IVariableSpace variableSpace)
      {
         IVariableSpace sourceSpace = CreateSourceRowSpace(variableSpace);
         GridRowVariableSpace rowSpace = await GridRowVariableSpace.Create(Columns, variableSpace, sourceSpace);
         // Only columns marked for output yield a variable, and null results are dropped. The
         // column order is the order of the returned table's members.
         IAsyncEnumerable<WorkflowVariable> en = Columns.Where(c => c.IncludeInOutput).ToAsyncEnumerable().SelectAwait(c => c.GetOutputVariableOrNull(sourceSpace, rowSpace)).Where(c => c != null);

         if (UseChangeTracking)
         {
            // These extra members are appended after the configured columns, so they always come
            // last. Change tracking comes before selection.
            en = en.Concat(new SimpleVariable("RowState").Yield().ToAsyncEnumerable());
         }

         if (SelectionMode != RowSelectionMode.NoSelection)
         {
            en = en.Concat(new SimpleVariable("IsSelected").Yield().ToAsyncEnumerable());
         }

         return await TableVariable.Create(Target, en);
      }

      public override async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(IVariableSpace variableSpace, ImageItem parent)
      {
         if (SourceOrNull != null)
         {
            if (!variableSpace.CanResolve(SourceOrNull))
            {
               yield return WorkflowProblem.Blocker("Cannot find table variable " + SourceOrNull.VariableUsage.ToString(), parent).ToInstructionProblem(this, nameof(SourceOrNull));
            }
         }

         string exceptionMessage = null;
         try
         {
            // Runs only for the exception. The order is discarded, and a cycle becomes one blocker
            // problem instead of stopping the analysis.
            GetWriteOrderOrThrow(Columns);
         }
         catch (Exception ex)
         {
            exceptionMessage = ex.Message;
         }

         if (exceptionMessage != null)
         {
            yield return WorkflowProblem.Blocker(exceptionMessage, parent).ToInstructionProblem(this);
         }

         await foreach (WorkflowProblem p in TemplateStringAnalysis.FindProblemsAsync(Prompt, variableSpace, parent))
         {
            yield return p.ToInstructionProblem(this, nameof(Prompt));
         }

         // When rows can be added, a source column in the output with no configuration gives the
         // user no way to supply a value for new rows.
         if (AllowAdd && Columns.Any(c => c.ConfigurationOrNull == null && c.IncludeInOutput && c.SourceColumn != null))
         {
            yield return WorkflowProblem.Blocker("A source column cannot be included and hidden if the grid allows adding rows.", parent);
         }

         // Check that column names are unique
         string[] nonUniqueNames = Columns.Where(c => !string.IsNullOrEmpty(c.OutputName) && Columns.Count(c2 => c2.OutputName == c.OutputName) > 1).Select(c => c.OutputName).Distinct().ToArray();
         if (nonUniqueNames.Any())
         {
            yield return WorkflowProblem.Blocker("Column output names must be unique. Columns " + string.Join(", ", nonUniqueNames) + " occur more than once.", parent).ToInstructionProblem(this);
         }

         // Check that the unique column exists
         if (!string.IsNullOrEmpty(MergeIdentifierColumn) && Columns.All(c => c.OutputName != MergeIdentifierColumn))
         {
            yield return WorkflowProblem.Blocker("The unique identifier column " + MergeIdentifierColumn + " is not a part of the grid column collection.", parent);
         }

         IVariableSpace sourceSpace = CreateSourceRowSpace(variableSpace);
         GridRowVariableSpace rowSpace = await GridRowVariableSpace.Create(Columns, variableSpace, sourceSpace);
         IEnumerable<WorkflowProblem> columnProblems = Enumerable.Empty<WorkflowProblem>();

         exceptionMessage = null;
         try
         {
            // Must wait for completion before enumerating since we are in a try-catch block.
            columnProblems = await Columns.ToAsyncEnumerable().SelectMany(c => c.FindProblemsAsync(rowSpace, sourceSpace, variableSpace, parent)).ToListAsync();
         } catch (Exception ex)
         {
            exceptionMessage = ex.Message;
         }

         if (exceptionMessage != null)
         {
            yield return WorkflowProblem.Blocker(exceptionMessage, parent).ToInstructionProblem(this);
         }

         foreach (WorkflowProblem p2 in columnProblems)
         {
            yield return p2.ToInstructionProblem(this);
         }

         // The keeper names depend on the incoming variables.
         CachedKeeperVariableNames = await AsyncEnumerable.Range(0, Columns.Count).SelectMany(i => GetRequiredOuterVariables(i, variableSpace)).Select(v => v.Name).Distinct().ToListAsync();

         // The item style is checked against the row space, so it can refer to column values of
         // the row.
         await foreach (WorkflowProblem p3 in TemplateStringAnalysis.FindProblemsAsync(TemplateString.Parse(ItemStyle), rowSpace, parent))
         {
            yield return p3.ToInstructionProblem(this, nameof(ItemStyle));
         }

         await foreach (WorkflowProblem p4 in base.FindProblemsAsync(variableSpace, parent))
         {
            yield return p4;
         }
      }


      internal async IAsyncEnumerable<WorkflowVariable> GetRequiredOuterVariables(int colIndex, IVariableSpace outerSpace)
      {
         ColumnConfiguration config = Columns[colIndex].ConfigurationOrNull;

         // Unresolvable templates add nothing here, which is why the result may be incomplete at
         // design time.
         IEnumerable<WorkflowVariable> requiredVars = Enumerable.Empty<WorkflowVariable>();

         IVariableSpace sourceSpace = CreateSourceRowSpace(outerSpace);
         GridRowVariableSpace rowSpace = await GridRowVariableSpace.Create(Columns, outerSpace, sourceSpace);

         // Unlike other instructions, we do not necessarily know the exact required variables yet.
         if (config is ComputedColumnConfiguration c)
         {
            // Computed and value list expressions resolve against the row space because they can
            // use other columns. An input default resolves against the outer space only.
            requiredVars = await TemplateString.Parse(c.ValueExpression).TryGetResolvedVariablesOrEmpty(rowSpace);
         }
         else if (config is ValueListColumnConfiguration vl)
         {
            requiredVars = await TemplateString.Parse(vl.SourceExpression).TryGetResolvedVariablesOrEmpty(rowSpace);
         }
         else if (config is InputColumnConfiguration input)
         {
            requiredVars = await TemplateString.Parse(input.DefaultValue).TryGetResolvedVariablesOrEmpty(outerSpace);
         }

         if (config != null)
         {
            requiredVars = requiredVars.Concat(await TemplateString.Parse(config.CellColor).TryGetResolvedVariablesOrEmpty(rowSpace));
         }

         // The item style is added for every column index. This is why the callers remove
         // duplicates or accept repeats.
         requiredVars = requiredVars.Concat(await TemplateString.Parse(ItemStyle).TryGetResolvedVariablesOrEmpty(rowSpace));

         // Row locals are dropped so that only variables from outside the grid remain. A name that
         // is both a row local and an outer variable is excluded too.
         foreach (WorkflowVariable v in requiredVars.Where(v => !rowSpace.RowLocals.ContainsVariable(v.Name)))
         {
            yield return v;
         }
      }

      internal static IEnumerable<Guid> GetDependencies(IReadOnlyList<Column> columns, Guid colId)
      {
         // Throws when no column has the given identity. Callers here always pass an identity
         // taken from the same list.
         ColumnConfiguration config = columns.First(c => c.Identity == colId).ConfigurationOrNull;

         IEnumerable<string> dependencies = Enumerable.Empty<string>();
         if (config is ComputedColumnConfiguration c)
         {
            dependencies = TemplateString.Parse(c.ValueExpression).AllSymbols.ToList();
         }
         else if (config is ValueListColumnConfiguration vl)
         {
            dependencies = TemplateString.Parse(vl.SourceExpression).AllSymbols.ToList();
         }

         // Only template symbols equal to another column's output name count. Other symbols, such
         // as outer variables, add no ordering constraint. Columns of other configuration kinds,
         // or with no configuration, never depend on anything.
         return columns.Where(c => dependencies.Contains(c.OutputName)).Select(c => c.Identity);
      }

      /// <summary>
      /// Produces a variable space with the source table renamed to "dayEntries", together with the variables of
      /// the given space.
      /// </summary>
      public IVariableSpace CreateSelectedDateBlurbSpace(IVariableSpace variableSpace)
      {
         if (SourceOrNull == null || !variableSpace.CanResolve(SourceOrNull))
         {
            // A missing or unresolvable source gives an empty space, not just the outer variables.
            return WorkflowVariableCollection.Empty();
         }

         // Unioned with the outer space; the renamed table is placed first.
         WorkflowVariableCollection main = new WorkflowVariableCollection(variableSpace.Resolve<TableVariable>(SourceOrNull).CloneAndRename("dayEntries"));

         WorkflowVariableCollection locals = new WorkflowVariableCollection(variableSpace);
         return main.Union(locals);
      }

      [NonSerialized]
      private List<string> cachedKeeperVariableNames;

      public IVariableSpace CreateSourceRowSpace(IVariableSpace variableSpace)
      {
         // An unset or unresolvable source gives an empty space, so the checks that follow still
         // run with no source columns instead of throwing.
         if (SourceOrNull == null || !variableSpace.CanResolve(SourceOrNull))
         {
            return WorkflowVariableCollection.Empty();
         }

         // Only the member names of the source table go into the space. Distinct removes repeated
         // keys.
         return new WorkflowVariableCollection(variableSpace.Resolve<TableVariable>(SourceOrNull).Members.Keys.Distinct());
      }
      internal List<string> CachedKeeperVariableNames { get => cachedKeeperVariableNames; private set => cachedKeeperVariableNames = value; }
      internal async IAsyncEnumerable<WorkflowVariable> GetRequiredVariablesAsync(IVariableSpace variableSpace)
      {
         if (SourceOrNull != null && variableSpace.CanResolve(SourceOrNull))
         {
            // Only the root variable of the source usage is reported, even when the usage points
            // inside it.
            yield return variableSpace.GetVariable(SourceOrNull.VariableUsage.RootName);
         }

         // The same variable can be yielded more than once across columns and the source.
         foreach (int i in Enumerable.Range(0, Columns.Count))
         {
            await foreach (WorkflowVariable v in GetRequiredOuterVariables(i, variableSpace))
            {
               yield return v;
            }
         }
      }

      public override bool SearchForText(SearchCondition searchTerm, out SearchMatch matchingText)
      {
         if (DesignerWorkflowSearch.TryMatchString(Prompt, searchTerm, out matchingText))
         {
            return true;
         }

         // The source usage is matched by its text form, and a null source is passed as null.
         if (WorkflowSearch.TryMatchString(SourceOrNull?.VariableUsage?.ToString(), searchTerm, false, true, out matchingText))
         {
            return true;
         }

         foreach (Column c in Columns)
         {
            if (WorkflowSearch.TryMatchString(c.OutputName, searchTerm, out matchingText))
            {
               return true;
            }

            // Columns with no configuration are matched on output name only.
            if (c.ConfigurationOrNull != null && c.ConfigurationOrNull.SearchForText(searchTerm, out matchingText))
            {
               return true;
            }
         }

         // The base search runs only when nothing in this grid matched.
         return base.SearchForText(searchTerm, out matchingText);
      }
   }
}
