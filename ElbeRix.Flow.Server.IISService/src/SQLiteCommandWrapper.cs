/*
 * Executes one SQL text command against the SQLite file at the given path, opening and disposing a
 * new connection for each call. QuartzBootstrapper uses it through ISQLiteCommand for its table
 * script.
 */
using ElbeRix.Flow.Server.IISService.Interfaces;
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace ElbeRix.Flow.Server.IISService
{
    public class SQLiteCommandWrapper : ISQLiteCommand
    {
        public void ExecuteTextCommand(string dataSource, string commandText)
        {
            // Foreign Keys=ON turns on foreign key enforcement for this connection.
            string consString = "Data Source=" + dataSource + ";Version=3;Foreign Keys=ON;";
            using (SqliteConnection conn = new SqliteConnection(consString))
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = commandText;
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }
        }
    }
}
