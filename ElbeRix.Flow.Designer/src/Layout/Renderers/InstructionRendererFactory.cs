/*
 * Picks a renderer for each designer instruction by testing its runtime type, and resolves
 * displayed text in the factory's language code. Text-only instructions get renderers built from
 * strings already resolved here. Most input instructions instead pass the instruction object and
 * the language code, so the renderer reads the text itself. Each call returns a new renderer, and
 * the factory's only state is the language code, which is set once in the constructor.
 */
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.StepConfiguration.User.CalendarView;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    internal class InstructionRendererFactory
    {
        /// <summary>
        /// Used both for GetDefaultText lookups in this class and as an argument to renderers that
        /// resolve text themselves. It is not checked for null or empty.
        /// </summary>
        private readonly string _languageCode;

        public InstructionRendererFactory(string languageCode)
        {
            _languageCode = languageCode;
        }

        /// <summary>
        /// A null instruction matches no type pattern and falls to default, where GetType throws
        /// NullReferenceException.
        /// </summary>
        public IInstructionRenderer CreateRenderer(InstructionBase instruction)
        {
            // Case order matters because a switch on type takes the first match. A subtype listed
            // after its base type would never be reached.
            switch (instruction)
            {
                case SmallHeader header:
                    // Headers and static text fall back to fixed English words when the localized
                    // text is empty.
                    return new TextItemRenderer(header.Text.GetDefaultText(_languageCode).IfNullOrEmpty("Header"), true);
                case StaticTextInstruction text:
                    return new TextItemRenderer(text.Text.GetDefaultText(_languageCode).IfNullOrEmpty("Static Text"), false);
                case RecordField rf:
                    // Null or empty label and text are replaced inside the renderer.
                    return new LabelledStaticTextRenderer(rf.Label.GetDefaultText(_languageCode), rf.Text.GetDefaultText(_languageCode));
                // Text and numeric inputs share one renderer type, which receives the instruction
                // itself rather than resolved text.
                case TextInputInstruction text:
                    return new TextBoxRenderer(text, _languageCode);
                case NumericInput input:
                    return new TextBoxRenderer(input, _languageCode);
                case DatePickerInstruction date:
                    return new DefaultRenderer(date, _languageCode, LayoutEditorResources.calendar, false);
                case TimePickerInstruction time:
                    return new DefaultRenderer(time, _languageCode, LayoutEditorResources.clock, false);
                case MenuSelection menu:
                    return new DefaultRenderer(menu, _languageCode, LayoutEditorResources.list, false);
                // Only the prompt string is passed, resolved now in the factory's language, so the
                // checkbox renderer receives no reference to the instruction.
                case CheckboxInstruction input:
                    return new CheckBoxRenderer(input.Prompt.GetDefaultText(_languageCode));
                case ButtonInstruction button:
                    return new ButtonRenderer(button, _languageCode);
                case Calendar calendar:
                    // Calendar, location, image viewer and app launcher show only their type name,
                    // so no property change redraws them.
                    return new DefaultRenderer(InstructionBase.GetInstructionTypeName(typeof(Calendar)), LayoutEditorResources.calendar, true);
                case GridInstruction gridInstruction:
                    return new GridRenderer(gridInstruction, _languageCode);
                case BinaryOptionInstruction binary:
                    return new BinaryOptionInputRenderer(binary, _languageCode);
                case ListPresentationInstruction list:
                    return new ListPresentationRenderer(list, _languageCode);
                // Single and multiple list selections reuse the list icon that menu selection also
                // uses.
                case ListSelection input: 
                    return new DefaultRenderer(input, _languageCode, LayoutEditorResources.list, false);
                case MultiListSelection input: 
                    return new DefaultRenderer(input, _languageCode, LayoutEditorResources.list, false);
                case CameraInputInstruction input: 
                    return new DefaultRenderer(input, _languageCode, LayoutEditorResources.photo, true);
                case SignatureInput input: 
                    return new DefaultRenderer(input, _languageCode, LayoutEditorResources.pencil, true);
                case LocationInput location:
                    // As with Calendar, the label comes from the type literal given to
                    // GetInstructionTypeName, not from the matched instance.
                    return new DefaultRenderer(InstructionBase.GetInstructionTypeName(typeof(LocationInput)), LayoutEditorResources.location, false);
                case FileGalleryInstruction input: 
                    return new DefaultRenderer(input, _languageCode, LayoutEditorResources.documents, true);
                case ImageViewerInstruction image: 
                    return new DefaultRenderer(InstructionBase.GetInstructionTypeName(typeof(ImageViewerInstruction)), LayoutEditorResources.photo, true);
                case ExternalAppLauncherInstruction launcher: 
                    return new DefaultRenderer(InstructionBase.GetInstructionTypeName(typeof(ExternalAppLauncherInstruction)), LayoutEditorResources.externalapp, false);
                case ImageSelectionInstruction selectionInstruction: 
                    // These instructions have a prompt but no icon.
                    return new DefaultRenderer(selectionInstruction, _languageCode, null, false);
                case ColumnChartInstruction columnChartInstruction: 
                    return new DefaultRenderer(columnChartInstruction, _languageCode, null, false);
                // Unknown instruction types still get a box showing their type name, so every
                // instruction gets a renderer.
                default:
                    // Here the name comes from the instance's runtime type. A subclass of any
                    // listed type is caught by that earlier case and never gets here, so only
                    // types outside every case show their own name.
                    return new DefaultRenderer(InstructionBase.GetInstructionTypeName(instruction.GetType()), null, false);
            }
        }
    }
}
