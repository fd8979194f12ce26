/*
 * View that shows either a help address or an error message.
 */
namespace ElbeRix.Flow.Designer.Help
{
    public interface IHelpProviderView
    {
        void ShowHelpUrl(string url);
        void ShowHelpErrorMessage(string message); 
    }
}
