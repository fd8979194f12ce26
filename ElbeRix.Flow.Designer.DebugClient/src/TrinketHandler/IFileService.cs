/*
 * Contract for writing a whole byte array to a file at a path.
 */
namespace ElbeRix.Flow.Designer.DebugClient.TrinketHandler
{
    public interface IFileService
    {
        void WriteAllBytes(string path, byte[] bytes);
    }
}
