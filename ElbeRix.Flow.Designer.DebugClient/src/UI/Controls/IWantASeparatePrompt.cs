/*
 * Internal contract for types that expose their own read-only Prompt text.
 */
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls
{
    internal interface IWantASeparatePrompt
    {
        string Prompt { get; }
    }
}
