using System.Runtime.CompilerServices;

// 020, the database executor, runs ad-hoc queries through internal members (DatabaseSettings, ExecuteAdHoc*Internal).
[assembly: InternalsVisibleTo("ElbeRix.Flow.Connector.Database.Executor")]
