using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Server.Services
{
  /// <summary>
  /// Builds the server-wide trinket space. Each call hits the database, so callers should avoid
  /// calling it repeatedly.
  /// </summary>
  public interface ITrinketsStorageFactory
  {
    /// <summary>
    /// Gets shared trinkets dictionary using server sitting. Every time this method is called, results in a call to the database.
    /// </summary>
    IMutableTrinketSpace GetServerTrinketDictionary();
  }
}
