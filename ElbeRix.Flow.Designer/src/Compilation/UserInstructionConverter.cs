/*
 * Builds engine interaction item templates from designer-side step instructions.
 * ConvertAndSetTemplateInfo is the entry point: it passes the instruction to Convert, which picks
 * one converter by the instruction's runtime type, and then sets the layout row and hide condition
 * on the result. Each converter copies the instruction's settings into a new template. Display
 * texts become localized template strings, expressions become plain TemplateString values, and
 * designer enums for reload strategy, inline option, row height and upload mode go through small
 * mapping helpers. Grid and calendar share ConvertColumn, which builds one template per configured
 * column, and the class keeps no state between calls.
 */
using System;
using ElbeRix.Flow.Engine.CalendarView;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.StepConfiguration.User.CalendarView;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using System.Linq;
using GridRowHeight = ElbeRix.Flow.Engine.Model.UI.GridRowHeight;
using ReloadMergeStrategy = ElbeRix.Flow.Engine.Model.UI.ReloadMergeStrategy;
using ListSelectionInlineOption = ElbeRix.Flow.Engine.Model.UI.ListSelectionInlineOption;
using DesignerGridRowHeight = ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid.GridRowHeight;
using DesignerReloadMergeStrategy = ElbeRix.Flow.Designer.StepConfiguration.User.ReloadMergeStrategy;
using DesignerListSelectionInlineOption = ElbeRix.Flow.Designer.StepConfiguration.User.ListSelectionInlineOption;

namespace ElbeRix.Flow.Designer.Compilation
{
    /// <summary>
    /// The class is internal by default and has no fields. Its public members are the entry point
    /// and the three enum mappers; everything else is reached through Convert.
    /// </summary>
    static class UserInstructionConverter
    {
        /// <summary>
        /// The layout row is copied unchanged. The hide condition may be null, and the caller gets
        /// back the same template instance Convert built.
        /// </summary>
        public static InteractionItemTemplate ConvertAndSetTemplateInfo(InstructionBase instruction, int layoutRow, TemplateString conditionToHideTemplate)
        {
            // Convert throws for an unmapped instruction type, so in that case no template exists
            // and neither layout row nor hide condition is set.
            var template = Convert(instruction);

            // Set template info
            template.LayoutRow = layoutRow;
            // A null hide condition is replaced by TemplateString.Empty, so the returned template
            // never carries a null condition.
            template.ConditionToHideTemplate = conditionToHideTemplate ?? TemplateString.Empty;
            return template;
        }

        /// <summary>
        /// Dispatches to exactly one converter per instruction kind and returns its result as the
        /// common InteractionItemTemplate base type.
        /// </summary>
        private static InteractionItemTemplate Convert(InstructionBase instruction)
        {
            // Type patterns are tried top to bottom and the first match wins. A new instruction
            // type that derives from one already listed must go above its base case, or it is
            // converted as the base. A null instruction matches no type pattern and reaches
            // default, where GetType() throws NullReferenceException instead of MissingMapping.
            switch (instruction)
            {
                case ButtonInstruction button:
                    return ConvertButton(button);
                case ColumnChartInstruction columnChart:
                    return ConvertColumnChart(columnChart);
                case TextInputInstruction input:
                    return ConvertInputText(input);
                case StaticTextInstruction textMessage:
                    return ConvertTextMessage(textMessage);
                case SmallHeader header:
                    return ConvertSmallHeader(header);
                case CheckboxInstruction input:
                    return ConvertInputBoolean(input);
                case NumericInput numericInput:
                    return ConvertNumericInput(numericInput);
                case DatePickerInstruction input:
                    return ConvertInputDate(input);
                case TimePickerInstruction input:
                    return ConvertInputTime(input);
                case RecordField recordField:
                    return ConvertRecordField(recordField);
                case ListSelection listSelection:
                    return ConvertListSelection(listSelection);
                case ListPresentationInstruction listPresentation:
                    return ConvertListPresentation(listPresentation);
                case MultiListSelection multiSelection:
                    return ConvertMultiListSelection(multiSelection);
                case MenuSelection menuSelection:
                    return ConvertMenuSelection(menuSelection);
                case LocationInput locationInput:
                    return ConvertLocationInput(locationInput);
                case BinaryOptionInstruction instr:
                    return ConvertBinaryOptionInstruction(instr);
                case SignatureInput instr:
                    return ConvertSignatureInput(instr);
                case LinkInstruction instr:
                    return ConvertLink(instr);
                case CameraInputInstruction instr:
                    return ConvertCameraInputInstruction(instr);
                // Both subtask kinds share one case because ConvertSubTaskItem takes the untyped
                // instruction and tells them apart again itself; the discards only test the type.
                case OutputSubTaskItem _ :
                case VerbSubTaskItem _:
                    return ConvertSubTaskItem(instruction);
                case FileGalleryInstruction instr:
                    return ConvertFileBox(instr);
                // The type is written through StepConfiguration.User.CalendarView so it binds to
                // the designer calendar instruction, even though both the engine and designer
                // CalendarView namespaces are imported.
                case StepConfiguration.User.CalendarView.Calendar instr:
                    return ConvertCalendar(instr);
                case GridInstruction instr:
                    return ConvertGrid(instr);
                case ImageSelectionInstruction instr:
                    return ConvertImageSelection(instr);
                case ImageViewerInstruction instr:
                    return ConvertImageViewer(instr);
                case ExternalAppLauncherInstruction instr:
                    return ConvertExternalAppLauncher(instr);
                default:
                    // Any instruction type without a case above ends here, and the exception
                    // message carries the full name of its runtime type.
                    throw ProgrammerSanityException.MissingMapping(instruction.GetType().FullName);
            }
        }

        /// <summary>
        /// A null GroupFieldId becomes an empty template string. The upload mode goes through
        /// ConvertUploadMode, which throws for values outside its three cases, and the allowed
        /// suffixes come from IndividualAllowedSuffixes on the instruction.
        /// </summary>
        private static FileGalleryItemTemplate ConvertFileBox(FileGalleryInstruction instruction)
        {
            return new FileGalleryItemTemplate(
                instruction.Target,
                (VariableUsage)instruction.Source,
                instruction.AutoShow,
                groupFieldId: new TemplateString(instruction.GroupFieldId ?? ""),
                prompt: instruction.Prompt.ToLocalizedTemplateString(),
                mode: ConvertUploadMode(instruction.Mode),
                allowedSuffixes: instruction.IndividualAllowedSuffixes(),
                imageSize: instruction.ImageSize,
                reloadStrategy: ToEngineMergeStrategy(instruction.ReloadStrategy)
            );
        }
        /// <summary>
        /// Item text and prompt are localized, while the image source and default selection
        /// expression are cast straight to TemplateString. MultiSelect passes through unchanged,
        /// and it alone decides single or multiple picking.
        /// </summary>
        private static ImageSelectionItemTemplate ConvertImageSelection(ImageSelectionInstruction instruction)
        {
            return new ImageSelectionItemTemplate(
                instruction.Target,
                (VariableUsage)instruction.Source,
                instruction.ItemText.ToLocalizedTemplateString(),
                (TemplateString)instruction.ImageSource,
                instruction.MultiSelect,
                (TemplateString)instruction.DefaultSelectionExpression,
                instruction.Prompt.ToLocalizedTemplateString(),
                reloadStrategy: ToEngineMergeStrategy(instruction.ReloadStrategy)
            );
        }
        /// <summary>
        /// Only the URI is carried over. With no target and no reload strategy, this template shows
        /// content and writes no variable.
        /// </summary>
        private static InteractionItemTemplate ConvertImageViewer(ImageViewerInstruction instruction)
        {
            return new ImageViewerItemTemplate(
                instruction.URI.ToLocalizedTemplateString()
            );
        }
        /// <summary>
        /// The display texts and the three per-platform URIs are localized one by one. Callback
        /// keys, the three flags, the icon and the workflow variable collection pass through as
        /// they are. All arguments are positional, so their order must match the constructor's
        /// parameter order.
        /// </summary>
        private static InteractionItemTemplate ConvertExternalAppLauncher(ExternalAppLauncherInstruction instruction)
        {
            return new ExternalAppLauncherItemTemplate(

                instruction.Target,
                instruction.Title.ToLocalizedTemplateString(),
                instruction.PreLargeText.ToLocalizedTemplateString(),
                instruction.PreSmallText.ToLocalizedTemplateString(),
                instruction.PostLargeText.ToLocalizedTemplateString(),
                instruction.PostSmallText.ToLocalizedTemplateString(),
                instruction.AndroidURI.ToLocalizedTemplateString(),
                instruction.IosURI.ToLocalizedTemplateString(),
                instruction.UwpURI.ToLocalizedTemplateString(),
                instruction.ExternalAppCallbackKeys,
                instruction.AllowMultipleInvokes,
                instruction.AutoRun,
                instruction.AllowEmpty,
                instruction.IconString,
                instruction.ExternalAppInputVariableCollection.WorkflowVariableCollection,
                ToEngineMergeStrategy(instruction.ReloadStrategy)
            );

        }

        /// <summary>
        /// The three upload modes map one-to-one by name. Any other value, for example one cast
        /// from an integer, throws MissingMapping instead of falling back to a default.
        /// </summary>
        private static FileGalleryUploadMode ConvertUploadMode(FileGalleryInstruction.FileBoxUploadMode mode) =>
            mode switch
            {
                FileGalleryInstruction.FileBoxUploadMode.None => FileGalleryUploadMode.None,
                FileGalleryInstruction.FileBoxUploadMode.Single => FileGalleryUploadMode.Single,
                FileGalleryInstruction.FileBoxUploadMode.Multiple => FileGalleryUploadMode.Multiple,
                _ => throw ProgrammerSanityException.MissingMapping(mode.GetType().FullName)
            };

        /// <summary>
        /// Takes target, localized prompt and reload strategy; the signature converter below has
        /// the same three-part shape.
        /// </summary>
        private static CameraInputItemTemplate ConvertCameraInputInstruction(CameraInputInstruction instruction)
        {
            return new CameraInputItemTemplate(instruction.Target, instruction.Prompt.ToLocalizedTemplateString(), ToEngineMergeStrategy(instruction.ReloadStrategy));
        }

        private static SignatureItemTemplate ConvertSignatureInput(SignatureInput instruction)
        {
            return new SignatureItemTemplate(instruction.Target, instruction.Prompt.ToLocalizedTemplateString(), ToEngineMergeStrategy(instruction.ReloadStrategy));
        }

        /// <summary>
        /// A link has no target and no reload strategy. The link type reaches the engine as the
        /// string form of Type via ToString, which for an enum is the member name.
        /// </summary>
        private static LinkItemTemplate ConvertLink(LinkInstruction instruction)
        {
            return new LinkItemTemplate(
                instruction.LargeText.ToLocalizedTemplateString(),
                instruction.SmallText.ToLocalizedTemplateString(),
                instruction.URI.ToLocalizedTemplateString(),
                instruction.Type.ToString());
        }

        /// <summary>
        /// The two option values and the default value are wrapped as plain TemplateStrings, while
        /// only the two captions are localized. RefuseNegativeAnswer passes through unchanged.
        /// </summary>
        private static BinaryOptionInputItemTemplate ConvertBinaryOptionInstruction(BinaryOptionInstruction instruction)
        {
            return new BinaryOptionInputItemTemplate(
                instruction.Target,
                new TemplateString(instruction.Option1Value),
                new TemplateString(instruction.Option2Value),
                instruction.RefuseNegativeAnswer,
                new TemplateString(instruction.DefaultValue),
                instruction.Option1Text.ToLocalizedTemplateString(),
                instruction.Option2Text.ToLocalizedTemplateString(),
                ToEngineMergeStrategy(instruction.ReloadMergeStrategy));
        }

        /// <summary>
        /// The three named designer values map to the engine value of the same name. Any other
        /// value, such as (DesignerReloadMergeStrategy)99, silently becomes DiscardChanges instead
        /// of throwing.
        /// </summary>
        public static ReloadMergeStrategy ToEngineMergeStrategy(DesignerReloadMergeStrategy s)
        {
            switch (s)
            {
                case DesignerReloadMergeStrategy.DiscardChanges:
                    return ReloadMergeStrategy.DiscardChanges;
                case DesignerReloadMergeStrategy.KeepMyChanges:
                    return ReloadMergeStrategy.KeepMyChanges;
                case DesignerReloadMergeStrategy.KeepTheirChanges:
                    return ReloadMergeStrategy.KeepTheirChanges;
                default:
                    return ReloadMergeStrategy.DiscardChanges;
            }
        }

        /// <summary>
        /// Overload for the two-valued ReloadStrategy. KeepChanges maps to KeepMyChanges, and
        /// DiscardChanges or any other value maps to DiscardChanges, so this overload never
        /// produces KeepTheirChanges.
        /// </summary>
        public static ReloadMergeStrategy ToEngineMergeStrategy(ReloadStrategy s)
        {
            switch (s)
            {
                case ReloadStrategy.KeepChanges:
                    return ReloadMergeStrategy.KeepMyChanges;
                // The explicit DiscardChanges label shares the default body, so adding a new
                // ReloadStrategy value without a case also yields DiscardChanges.
                case ReloadStrategy.DiscardChanges:
                default:
                    return ReloadMergeStrategy.DiscardChanges;
            }
        }

        /// <summary>
        /// Open and Closed map by name. Every other designer value yields None, so a new designer
        /// option without a case here shows no inline list.
        /// </summary>
        public static ListSelectionInlineOption ToEngineInlineOption(DesignerListSelectionInlineOption l)
        {
            switch (l)
            {
                case DesignerListSelectionInlineOption.Open:
                    return ListSelectionInlineOption.Open;
                case DesignerListSelectionInlineOption.Closed:
                    return ListSelectionInlineOption.Closed;
                default:
                    return ListSelectionInlineOption.None;
            }
        }

        /// <summary>
        /// The third argument is always an empty TemplateString. The reload strategy is fixed to
        /// ReloadStrategy.KeepChanges, which maps to KeepMyChanges, whatever the instruction itself
        /// holds.
        /// </summary>
        private static LocationInputItemTemplate ConvertLocationInput(LocationInput instruction)
        {
            return new LocationInputItemTemplate(instruction.Target, instruction.Text.ToLocalizedTemplateString(), new TemplateString(), instruction.FailureText.ToLocalizedTemplateString(), instruction.AllowFailure, ToEngineMergeStrategy(ReloadStrategy.KeepChanges));
        }

        /// <summary>
        /// Compared with ConvertListSelection, this converter differs in three ways: multiSelect is
        /// true, there is no result transformation (null), and allowEmpty is always true instead of
        /// coming from the instruction.
        /// </summary>
        private static ListSelectionItemTemplate ConvertMultiListSelection(MultiListSelection instruction)
        {
            return new ListSelectionItemTemplate(target: instruction.Target,
                source: instruction.Source,
                autoShow: instruction.AutoShow,
                inlineOption: ToEngineInlineOption(instruction.InlineOption),
                listRow: new ListRowTemplate(
                    largeText: instruction.LargeText.ToLocalizedTemplateString(),
                    smallText: instruction.SmallText.ToLocalizedTemplateString(),
                    itemStyle: instruction.ItemStyle?.ToTemplateString(),
                    groupBy: string.IsNullOrEmpty(instruction.GroupFieldId) ? TemplateString.Empty : new TemplateString($@"{{{instruction.GroupFieldId}}}"),
                    hyperlink: LocalizedTemplateString.Empty),
                multiSelect: true,
                defaultSelectionExpression: new TemplateString(instruction.DefaultSelectionExpression ?? ""),
                resultTransformationExpression: null,
                prompt: instruction.Prompt.ToLocalizedTemplateString(),
                matchFieldsSearch: instruction.MatchStrategy == ListSelectionScanStrategy.SearchSpecificColumns,
                matchFieldNames: instruction.MatchColumns ?? Enumerable.Empty<string>(), allowEmpty: true,
                reloadStrategy: ToEngineMergeStrategy(instruction.ReloadStrategy));
        }
        /// <summary>
        /// Single-selection counterpart of ConvertMultiListSelection; the list row is built the
        /// same way, including the brace-wrapped group field.
        /// </summary>
        private static ListSelectionItemTemplate ConvertListSelection(ListSelection instruction)
        {
            return new ListSelectionItemTemplate(target: instruction.Target,
                source: instruction.Source,
                autoShow: instruction.AutoShow,
                inlineOption: ToEngineInlineOption(instruction.InlineOption),
                listRow: new ListRowTemplate(
                    largeText: instruction.LargeText.ToLocalizedTemplateString(),
                    smallText: instruction.SmallText.ToLocalizedTemplateString(),
                    itemStyle: instruction.ItemStyle?.ToTemplateString(),
                    groupBy: string.IsNullOrEmpty(instruction.GroupFieldId) ? TemplateString.Empty : new TemplateString($@"{{{instruction.GroupFieldId}}}"),
                    hyperlink: LocalizedTemplateString.Empty),
                multiSelect: false,
                defaultSelectionExpression: new TemplateString(instruction.DefaultSelectionExpression ?? ""),
                resultTransformationExpression: instruction.ResultTransformationExpression.Return(TemplateString.Parse),
                prompt: instruction.Prompt.ToLocalizedTemplateString(),
                matchFieldsSearch: instruction.MatchStrategy == ListSelectionScanStrategy.SearchSpecificColumns,
                matchFieldNames: instruction.MatchColumns ?? Enumerable.Empty<string>(),
                allowEmpty: instruction.AllowEmpty,
                reloadStrategy: ToEngineMergeStrategy(instruction.ReloadStrategy));
        }

        /// <summary>
        /// A read-only list, so there is no target, selection or reload strategy. Unlike the
        /// selection lists, which pass LocalizedTemplateString.Empty, the row hyperlink comes from
        /// the instruction's HyperlinkTemplate.
        /// </summary>
        private static ListPresentationItemTemplate ConvertListPresentation(ListPresentationInstruction instruction)
        {
            return new ListPresentationItemTemplate(
                prompt: instruction.Prompt.ToLocalizedTemplateString(),
                listRow: new ListRowTemplate(
                largeText: instruction.LargeText.ToLocalizedTemplateString(),
                smallText: instruction.SmallText.ToLocalizedTemplateString(),
                hyperlink: instruction.HyperlinkTemplate.ToLocalizedTemplateString(),
                groupBy: string.IsNullOrEmpty(instruction.GroupFieldId) ? TemplateString.Empty : new TemplateString($@"{{{instruction.GroupFieldId}}}"),
                itemStyle: instruction.ItemStyle?.ToTemplateString()
                ),
                source: instruction.Source

            );
        }

        /// <summary>
        /// The default value is a plain template. The empty-option flags and localized text control
        /// an extra blank entry, and KeyFieldId and Source pass through as they are.
        /// </summary>
        private static InteractionItemTemplate ConvertMenuSelection(MenuSelection instruction)
        {
            return new MenuSelectionItemTemplate(
                instruction.Target,
                instruction.Prompt.ToLocalizedTemplateString(),
                new TemplateString(instruction.DefaultValue),
                instruction.RowText.ToLocalizedTemplateString(),
                instruction.HasEmptyOption,
                instruction.AllowEmptyOption,
                instruction.EmptyOptionText.ToLocalizedTemplateString(),
                instruction.KeyFieldId, instruction.Source,
                ToEngineMergeStrategy(instruction.ReloadMergeStrategy)
                );
        }

        /// <summary>
        /// Same argument shape as the date picker below: target, prompt, plain default template,
        /// AllowEmpty and the mapped reload strategy.
        /// </summary>
        private static InteractionItemTemplate ConvertInputTime(TimePickerInstruction instruction)
        {
            return new TimePickerItemTemplate(
                instruction.Target,
                instruction.Prompt.ToLocalizedTemplateString(),
                new TemplateString(instruction.DefaultValue),
                instruction.AllowEmpty,
                ToEngineMergeStrategy(instruction.ReloadMergeStrategy));
        }

        private static DatePickerItemTemplate ConvertInputDate(DatePickerInstruction instruction)
        {
            return new DatePickerItemTemplate(
                instruction.Target,
                instruction.Prompt.ToLocalizedTemplateString(),
                new TemplateString(instruction.DefaultValue),
                instruction.AllowEmpty,
                ToEngineMergeStrategy(instruction.ReloadMergeStrategy));
        }

        /// <summary>
        /// A button has no target. Its enabling condition becomes a plain template, and a missing
        /// Arrow gives an empty arrow id instead of null.
        /// </summary>
        private static InteractionItemTemplate ConvertButton(ButtonInstruction button)
        {
            return new ButtonItemTemplate(button.Text.ToLocalizedTemplateString(), button.IsDefault, button.IsAlwaysEnabled, new TemplateString(button.Condition), button.Arrow?.ArrowId ?? string.Empty);
        }

        /// <summary>
        /// A null Series list becomes an empty one. ToList builds the series templates right away,
        /// so later changes to the instruction's series do not reach the template.
        /// </summary>
        private static ColumnChartItemTemplate ConvertColumnChart(ColumnChartInstruction columnChart)
        {
            return new ColumnChartItemTemplate(
                columnChart.Prompt.ToLocalizedTemplateString(),
                columnChart.ShowLabels,
                columnChart.ShowTooltips,
                columnChart.ChartSize,
                columnChart.Source,
                columnChart.CategoryColumn,
                columnChart.ShowLegends,
                columnChart.XAxisLabel.ToLocalizedTemplateString(),
                columnChart.YAxisLabel.ToLocalizedTemplateString(),
                columnChart.Title.ToLocalizedTemplateString(),
                serieTemplates: (columnChart.Series ?? Enumerable.Empty<ChartDataSerieModel>()).Select(ConvertChartDataSerie).ToList());
        }

        /// <summary>
        /// A series without a source column gets a null path; Include is copied unchanged.
        /// </summary>
        private static ChartDataSerieTemplate ConvertChartDataSerie(ChartDataSerieModel serieModel)
        {

            return new ChartDataSerieTemplate(serieModel.SourceColumn?.Path, serieModel.Include);
        }


        /// <summary>
        /// Six boolean flags are passed by position. Swapping two of them still compiles and
        /// changes behaviour silently, so their order must follow the constructor's parameters.
        /// </summary>
        private static TextInputItemTemplate ConvertInputText(TextInputInstruction input)
        {
            return new TextInputItemTemplate(input.Target,
                input.AllowEmpty,
                input.Multiline,
                input.ForceUppercase,
                input.EnableSuggestions,
                input.AutoTrim,
                input.PasswordMask,
                input.Prompt.ToLocalizedTemplateString(),
                input.DefaultText.ToLocalizedTemplateString(),
                input.KeyboardType,
                ToEngineMergeStrategy(input.ReloadMergeStrategy));
        }

        /// <summary>
        /// A static text carries only its localized text, with no target or reload strategy; the
        /// header converter below is built the same way.
        /// </summary>
        private static StaticTextItemTemplate ConvertTextMessage(StaticTextInstruction textMessage)
        {
            return new StaticTextItemTemplate(
                textMessage.Text.ToLocalizedTemplateString());
        }

        private static HeaderItemTemplate ConvertSmallHeader(SmallHeader header)
        {
            return new HeaderItemTemplate(header.Text.ToLocalizedTemplateString());
        }

        /// <summary>
        /// MustBeChecked is passed separately from the default value, which is wrapped as a plain
        /// template.
        /// </summary>
        private static CheckBoxItemTemplate ConvertInputBoolean(CheckboxInstruction input)
        {
            return new CheckBoxItemTemplate(input.Target, input.Prompt.ToLocalizedTemplateString(), new TemplateString(input.DefaultValue), input.MustBeChecked, ToEngineMergeStrategy(input.ReloadMergeStrategy));
        }

        /// <summary>
        /// Same shape as the date and time pickers, but the default value stays a plain template
        /// that the engine evaluates.
        /// </summary>
        private static NumericInputItemTemplate ConvertNumericInput(NumericInput numericInput)
        {
            return new NumericInputItemTemplate(numericInput.Target, numericInput.Prompt.ToLocalizedTemplateString(), new TemplateString(numericInput.DefaultValue), numericInput.AllowEmpty, ToEngineMergeStrategy(numericInput.ReloadMergeStrategy));
        }

        /// <summary>
        /// A read-only label and value pair with no target. UseLargeFont only changes how it is
        /// displayed.
        /// </summary>
        private static RecordFieldItemTemplate ConvertRecordField(RecordField recordField)
        {
            return new RecordFieldItemTemplate(recordField.Label.ToLocalizedTemplateString(), recordField.Text.ToLocalizedTemplateString(), recordField.UseLargeFont);
        }

        /// <summary>
        /// Columns without a configuration produce no column template. They can still take part in
        /// read-back, and their entries stay in grid.Columns, which ConvertColumn uses for
        /// dependency lookups.
        /// </summary>
        private static GridItemTemplate ConvertGrid(GridInstruction grid)
        {
            // ToArray runs the filter and conversion once, so the write-order and read-back
            // queries below compare against a fixed set of converted identities.
            var columns = grid.Columns.Where(c => c.ConfigurationOrNull is not null).Select(c => ConvertColumn(grid, c)).ToArray();

            return new GridItemTemplate(
                target: grid.Target,
                prompt: grid.Prompt.ToLocalizedTemplateString(),
                source: grid.SourceOrNull,
                columns: columns,
                writeOrder: GridInstruction.GetWriteOrderOrThrow(grid.Columns.Where(c => columns.Any(c2 => c2.Identity == c.Identity)).ToList()),
                keeperVariablesForCalculation: grid.CachedKeeperVariableNames,
                keeperVariablesForReadBack: grid.Columns.Where(c => c.ConfigurationOrNull is null && c.SourceColumn is not null && c.IncludeInOutput).Select(c => c.OutputName),
                allowAdd: grid.AllowAdd,
                allowDelete: grid.AllowDelete,
                useChangeTracking: grid.UseChangeTracking,
                rowSelection: (grid.SelectionMode != RowSelectionMode.NoSelection),
                multipleRowSelection: (grid.SelectionMode == RowSelectionMode.MultiSelection),
                singleRowCompleteStepOnSelection: (grid.SelectionMode == RowSelectionMode.SingleSelectionComplete),
                itemStyle: grid.ItemStyle?.ToTemplateString(),
                rowHeight: grid.RowHeight switch
                {
                    DesignerGridRowHeight.Small => GridRowHeight.Small,
                    DesignerGridRowHeight.Medium => GridRowHeight.Medium,
                    DesignerGridRowHeight.Large => GridRowHeight.Large,
                    _ => GridRowHeight.Medium
                },
                reloadStrategy: ToEngineMergeStrategy(grid.ReloadStrategy),
                mergeIdentifierColumn: grid.MergeIdentifierColumn);
        }

        /// <summary>
        /// The column must have a non-null configuration, which both callers ensure by filtering on
        /// ConfigurationOrNull first.
        /// </summary>
        private static GridColumnTemplate ConvertColumn(GridInstruction grid, Column column)
        {
            ColumnConfiguration config = column.ConfigurationOrNull;

            // Size and SizeMode are read once before the switch because every column kind uses
            // them. A null configuration would throw NullReferenceException here.
            var size = config.Size;
            var sizeMode = config.SizeMode;

            switch (config)
            {
                // A computed column has no source and no editable flag. Its value comes from
                // ValueExpression, and its dependencies are resolved against the whole column list
                // of the grid, configured or not.
                case ComputedColumnConfiguration computedConfig:
                    return new ComputedColumnTemplate(
                        identity: column.Identity,
                        name: column.OutputName,
                        title: computedConfig.Title.ToLocalizedTemplateString(),
                        valueExpression: computedConfig.ValueExpression,
                        dependencies: GridInstruction.GetDependencies(grid.Columns, column.Identity),
                        size: size,
                        visible: !computedConfig.Hidden,
                        sizeMode: sizeMode,
                        cellColor: computedConfig.CellColor,
                        matchWhenScanningBarcode: computedConfig.MatchWhenScanningBarcode);
                // Text columns add an editable flag, editable-for-new, a source column, a default
                // value and their own reload strategy; Hidden is inverted into visible.
                case TextColumnConfiguration textConfig:
                    return new TextColumnTemplate(
                        identity: column.Identity,
                        name: column.OutputName,
                        title: textConfig.Title.ToLocalizedTemplateString(),
                        isEditable: textConfig.IsEditable,
                        source: column.SourceColumn,
                        defaultValue: textConfig.DefaultValue,
                        size: size,
                        visible: !textConfig.Hidden,
                        editableForNew: textConfig.EditableForNew,
                        sizeMode: sizeMode,
                        cellColor: textConfig.CellColor,
                        matchWhenScanningBarcode: textConfig.MatchWhenScanningBarcode,
                        reloadStrategy: ToEngineMergeStrategy(textConfig.ReloadStrategy));
                // Same as the text column, plus a FormatString for how the number is shown.
                case NumericColumnConfiguration numericConfig:
                    return new NumericColumnTemplate(
                        identity: column.Identity,
                        name: column.OutputName,
                        title: numericConfig.Title.ToLocalizedTemplateString(),
                        isEditable: numericConfig.IsEditable,
                        source: column.SourceColumn,
                        defaultValue: numericConfig.DefaultValue,
                        size: size,
                        formatString: numericConfig.FormatString,
                        visible: !numericConfig.Hidden,
                        editableForNew: numericConfig.EditableForNew,
                        sizeMode: sizeMode,
                        cellColor: numericConfig.CellColor,
                        matchWhenScanningBarcode: numericConfig.MatchWhenScanningBarcode,
                        reloadStrategy: ToEngineMergeStrategy(numericConfig.ReloadStrategy));
                // Checkbox columns pass no visible flag and no barcode matching, so Hidden and
                // MatchWhenScanningBarcode on this configuration have no effect here.
                case CheckboxColumnConfiguration checkboxConfig:
                    return new CheckboxColumnTemplate(
                        identity: column.Identity,
                        name: column.OutputName,
                        title: checkboxConfig.Title.ToLocalizedTemplateString(),
                        isEditable: checkboxConfig.IsEditable,
                        source: column.SourceColumn,
                        defaultValue: checkboxConfig.DefaultValue,
                        size: size,
                        editableForNew: checkboxConfig.EditableForNew,
                        sizeMode: sizeMode,
                        cellColor: checkboxConfig.CellColor,
                        reloadStrategy: ToEngineMergeStrategy(checkboxConfig.ReloadStrategy));
                // An empty or null KeyExpression gives a null value template, and otherwise it is
                // parsed. SelectKeyOnly becomes valueReference, and like computed columns the
                // dependencies span the whole grid.
                case ValueListColumnConfiguration valueListConfig:
                    return new ValueListColumnTemplate(
                        identity: column.Identity,
                        name: column.OutputName,
                        title: valueListConfig.Title.ToLocalizedTemplateString(),
                        valueListTemplateString: valueListConfig.SourceExpression,
                        labelTemplateString: valueListConfig.RowTextExpression,
                        valueTemplateString: string.IsNullOrEmpty(valueListConfig.KeyExpression) ? null : TemplateString.Parse(valueListConfig.KeyExpression),
                        valueReference: valueListConfig.SelectKeyOnly,
                        source: column.SourceColumn,
                        dependencies: GridInstruction.GetDependencies(grid.Columns, column.Identity),
                        size: size,
                        editableForNew: valueListConfig.EditableForNew,
                        sizeMode: sizeMode,
                        cellColor: valueListConfig.CellColor,
                        matchWhenScanningBarcode: valueListConfig.MatchWhenScanningBarcode,
                        reloadStrategy: ToEngineMergeStrategy(valueListConfig.ReloadStrategy));
            }

            // Reached only when the configuration matches none of the five cases. A subclass of
            // one of those types is caught by that case and converted as its base.
            throw ProgrammerSanityException.MissingMapping(config.GetType().FullName);
        }

        /// <summary>
        /// Uses the same column pipeline as ConvertGrid, passing the calendar where ConvertColumn
        /// expects its grid, so the calendar's own column list drives dependency lookups. On top of
        /// that it wraps the date and marker expressions as plain templates and adds blurbs, but it
        /// has no row height and no complete-on-selection flag.
        /// </summary>
        private static CalendarItemTemplate ConvertCalendar(StepConfiguration.User.CalendarView.Calendar calendar)
        {
            var columns = calendar.Columns.Where(c => c.ConfigurationOrNull is not null).Select(c => ConvertColumn(calendar, c)).ToArray();
            return new CalendarItemTemplate(
                underliningExpression: new TemplateString(calendar.UnderliningExpression),
                starringExpression: new TemplateString(calendar.StarringExpression),
                startDate: new TemplateString(calendar.StartDate),
                endDate: new TemplateString(calendar.EndDate),
                blockedDaysExpression: new TemplateString(calendar.BlockedDaysExpression),
                selectedDate: new TemplateString(calendar.SelectedDate),
                readOnlyDate: new TemplateString(calendar.ReadOnlyDate),
                largeText: calendar.LargeText.ToLocalizedTemplateString(),
                smallText: calendar.SmallText.ToLocalizedTemplateString(),
                cachedSpecialVariableNames: calendar.CachedSpecialVariableNames,
                target: calendar.Target,
                prompt: calendar.Prompt.ToLocalizedTemplateString(),
                source: calendar.SourceOrNull,
                columns: columns,
                writeOrder: GridInstruction.GetWriteOrderOrThrow(calendar.Columns.Where(c => columns.Any(c2 => c2.Identity == c.Identity)).ToList()),
                keeperVariablesForCalculation: calendar.CachedKeeperVariableNames,
                keeperVariablesForReadBack: calendar.Columns.Where(c => c.ConfigurationOrNull is null && c.SourceColumn is not null && c.IncludeInOutput).Select(c => c.OutputName),
                blurbs: calendar.Blurbs.ToBlurbTemplateList(),
                allowAdd: calendar.AllowAdd,
                allowDelete: calendar.AllowDelete,
                useChangeTracking: calendar.UseChangeTracking,
                rowSelection: calendar.SelectionMode != RowSelectionMode.NoSelection,
                multipleRowSelection: calendar.SelectionMode == RowSelectionMode.MultiSelection,
                itemStyle: calendar.ItemStyle?.ToTemplateString(),
                reloadStrategy: ToEngineMergeStrategy(calendar.ReloadStrategy),
                mergeIdentifierColumn: calendar.MergeIdentifierColumn);
        }

        /// <summary>
        /// Convert routes only OutputSubTaskItem and VerbSubTaskItem here. Anything else that
        /// reached this method would throw InvalidCastException at the cast in the default branch,
        /// and both kinds yield the same template type built from their Template.
        /// </summary>
        private static SubTaskListItemTemplate ConvertSubTaskItem(InstructionBase instruction)
        {
            switch (instruction)
            {
                case OutputSubTaskItem item:
                    return new SubTaskListItemTemplate(item.Template);
                default:
                    var verbInstruction = (VerbSubTaskItem)instruction;
                    return new SubTaskListItemTemplate(verbInstruction.Template);
            }
        }
    }
}
