/*
 * Declares one operation that runs a text command against a given data source.
 */
namespace ElbeRix.Flow.Server.IISService.Interfaces
{
  public interface ISQLiteCommand
  {
    void ExecuteTextCommand( string dataSource, string commandText );
  }
}
