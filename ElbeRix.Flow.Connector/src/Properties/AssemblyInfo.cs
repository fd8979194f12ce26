using System.Runtime.CompilerServices;

// The database executor (ElbeRix.Flow.Connector.Database.Executor) runs ad-hoc queries through internal members (DatabaseSettings, ExecuteAdHoc*Internal).
[assembly: InternalsVisibleTo("ElbeRix.Flow.Connector.Database.Executor")]
