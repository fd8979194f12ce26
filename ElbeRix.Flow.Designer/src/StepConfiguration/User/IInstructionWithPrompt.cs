/*
 * An instruction that carries a localized prompt.
 */
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    public interface IInstructionWithPrompt
    {
        DesignerLocalizedString Prompt { get; set; }
    }
}
