/*
 * Turns the interaction items of a running flow into WinForms tester controls for the debug
 * client. The public Map goes through the visible items in order and gets one control per item
 * from the private Map, which chooses by the item's runtime type. A control that implements
 * IWantASeparatePrompt and has a non-empty prompt is preceded by a PromptControl. Most input
 * controls receive the caller's updateInputAcceptable callback, and the sub-task list also
 * receives the execution handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.DebugClient.Exceptions;
using ElbeRix.Flow.Designer.DebugClient.UI.Controls;
using ElbeRix.Flow.Engine.Runtime.UI;
using GridItem = ElbeRix.Flow.Engine.Runtime.UI.GridItem;

namespace ElbeRix.Flow.Designer.DebugClient.UI
{
    internal static class ItemToTesterControlMapper
    {
        /// <summary>
        /// Lazy: controls are created only while the result is enumerated, and enumerating it again
        /// creates new controls. Hidden items produce nothing.
        /// </summary>
        public static IEnumerable<Control> Map(IEnumerable<InteractionItem> items,
            DebugExecutionHandlers executionHandlers, Action updateInputAcceptable)
        {
            foreach (var item in items.Where(i => !i.Hidden))
            {
                var showControl = Map(item, executionHandlers, updateInputAcceptable);

                // Each visible item yields one control, or two when its prompt is non-empty, with
                // the prompt placed first.
                if (showControl is IWantASeparatePrompt val)
                {
                    var prompt = val.Prompt;

                    if (!string.IsNullOrEmpty(prompt))
                    {
                        yield return new PromptControl().Bind(prompt);
                    }
                }

                yield return showControl;
            }
        }

        /// <summary>
        /// The first seven item types map to controls that take only the item; the remaining types
        /// also get updateInputAcceptable.
        /// </summary>
        private static Control Map(
            InteractionItem item,
            DebugExecutionHandlers executionHandlers,
            Action updateInputAcceptable)
        {
            switch (item)
            {
                case StaticTextItem staticTextItem:
                    return new StaticTextTesterControl(staticTextItem);
                case HeaderItem headerItem:
                    return new HeaderTesterControl(headerItem);
                case RecordFieldItem recordFieldItem:
                    return new LabeledStaticTextTesterControl(recordFieldItem);
                case SignatureItem signatureItem:
                    return new SignatureInputTesterControl(signatureItem);
                case LinkItem linkItem:
                    return new LinkTesterControl(linkItem);
                case ImageViewerItem imageViewerItem:
                    return new ImageViewerTesterControl(imageViewerItem);
                case ListPresentationItem listPresentationItem:
                    return new ListPresentationItemTesterControl(listPresentationItem);
                case TextInputItem textInputItem:
                    return new TextInputTesterControl(textInputItem, updateInputAcceptable);
                case MenuSelectionItem menuSelectionItem:
                    return new MenuSelectionTesterControl(menuSelectionItem, updateInputAcceptable);
                case ListSelectionItem listSelectionItem:
                    return new ListSelectionTesterControl(listSelectionItem, updateInputAcceptable);
                case CheckBoxItem checkBoxItem:
                    return new CheckBoxTesterControl(checkBoxItem, updateInputAcceptable);
                case FileGalleryItem fileGalleryItem:
                    return new FileGalleryTesterControl(fileGalleryItem, updateInputAcceptable);
                case BinaryOptionInputItem binaryOptionInputItem:
                    return new BinaryOptionTesterControl(binaryOptionInputItem, updateInputAcceptable);
                case NumericInputItem numericInputItem:
                    return new NumericInputTesterControl(numericInputItem, updateInputAcceptable);
                case DatePickerItem datePickerItem:
                    return new DatePickerTesterControl(datePickerItem, updateInputAcceptable);
                case TimePickerItem timePickerItem:
                    return new TimePickerTesterControl(timePickerItem, updateInputAcceptable);
                case CameraInputItem cameraInputItem:
                    return new CameraInputTesterControl(cameraInputItem, updateInputAcceptable);
                case LocationInputItem locationInputItem:
                    return new LocationInputTesterControl(locationInputItem, updateInputAcceptable);
                case CalendarItem calendarItem:
                    return new Controls.CalendarView.CalendarItemTesterControl(calendarItem, updateInputAcceptable);
                // GridItem here is the runtime UI type named by the alias at the top, not the
                // WinForms type of the same name.
                case GridItem gridItem:
                    return new Controls.DataGrid.GridTesterControl(gridItem, updateInputAcceptable);
                // This is the only mapping that also receives executionHandlers.
                case SubTaskListItem subTaskListItem:
                    return new SubTaskListTesterControl(subTaskListItem, executionHandlers, updateInputAcceptable);
                case ImageSelectionItem imageSelectionItem:
                    return new Controls.ImageSelectionList.ImageSelectionItemTesterControl(imageSelectionItem, updateInputAcceptable);
                // Any unmatched type throws BinderNotFoundException. Because the public Map is
                // lazy, the exception is raised during enumeration, not when Map is called.
                default:
                    throw new BinderNotFoundException(item);
            }
        }
    }
}
