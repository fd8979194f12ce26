/*
 * Returns the raw bytes of a named resource.
 */
namespace ElbeRix.Flow.Designer.IconPicker
{
    public interface IResourceManager
    {
        byte[] GetData(string name);
    }
}
