/*
 * Produces a link and, optionally, a body input to go with it.
 */
namespace ElbeRix.Flow.Designer.Controls
{
    public interface IGenerateLinkConfiguration
    {
        string GenerateLink();
        bool HasBodyInput { get; }
        string GenerateBodyInput();
        bool SupportEmptyUser { get; }
    }
}
