/*
 * Supplies property-grid items for a list of input parameter descriptions, building them lazily on
 * first access to AllItems. Record and table parameters become RuntimeValueItems that require
 * matching column names. Each carries a nested adapter for its child descriptions, and that mapper
 * becomes the parent of those child items. Signal parameters become plain items, Unknown ones are
 * skipped, and any other type throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Controls.PropertyGrid;

namespace ElbeRix.Flow.ApiConnector.UI {
  internal class RuntimeValueGridAdapter : PropertyGridAdapter {
    private readonly IVariableSpace variableSpace;
    private readonly VariableUsage scope;
    private readonly List<InputParameterDescription> inputParameterDescriptions;
    private List<IPropertyGridItem> items;
    private RuntimeValueItem parentMappingItem;
    /// <summary>
    /// Copied onto signal descriptions when the items load, so it only takes effect if set before
    /// the first AllItems access. Nested adapters never receive it.
    /// </summary>
    public bool allowLeadingZero;

    public RuntimeValueGridAdapter(List<InputParameterDescription> inputParameterDescriptions, IVariableSpace variableSpace, VariableUsage scope) {
      this.inputParameterDescriptions = inputParameterDescriptions;
      this.variableSpace = variableSpace;
      this.scope = scope;
    }

    /// <summary>
    /// Built once and cached. Changes made to the description list afterwards are not reflected.
    /// </summary>
    public override IEnumerable<IPropertyGridItem> AllItems {
      get {
        if(items == null) {
          LoadItems();
        }
        return items;
      }
    }

    private void LoadItems() {
      items = new List<IPropertyGridItem>();
      foreach (var inputParameterDescription in inputParameterDescriptions) {
        switch (inputParameterDescription.Type) {
          case WorkflowVariable.VariableType.Record:
          case WorkflowVariable.VariableType.Table:
            var mapper = new RuntimeValueItem(inputParameterDescription, variableSpace, parentMappingItem, scope) {
                                                                                                                                     ColumnNamesMustMatch = true
                                                                                                                                   };
            // The child adapter shares this adapter's variable space and scope. Setting
            // parentMappingItem makes the items it creates point to this mapper as their parent.
            var mapperAdapter = new RuntimeValueGridAdapter(inputParameterDescription.InputParameterDescriptions.ToList(), variableSpace, scope) {
                                                                                                                                                 parentMappingItem = mapper,
            };
            // Starts expanded only when the parameter is in CustomRecord mode and is the only
            // description at this level.
            mapperAdapter.IsExpanded = inputParameterDescription.RuntimeValue.Mode == RuntimeMode.CustomRecord && inputParameterDescriptions.Count == 1;
            mapper.SubAdapter = mapperAdapter;
            items.Add(mapper);
            break;
          case WorkflowVariable.VariableType.Signal:
            if (allowLeadingZero)
            {
              inputParameterDescription.AllowLeadingZero = allowLeadingZero;
            }
            items.Add(new RuntimeValueItem(inputParameterDescription, variableSpace, parentMappingItem, scope));
            break;
          case WorkflowVariable.VariableType.Unknown:
            break;
          default:
            // Any type other than Record, Table, Signal or Unknown ends loading with an exception.
            throw new ArgumentOutOfRangeException();
        }
      }
    }
  }
}
