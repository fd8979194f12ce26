/*
 * Owns a connection and an optional transaction for one unit of work and ends it by commit or
 * rollback. Commit commits, runs the cleanup command once if one was given, then closes and
 * disposes the connection. Rollback rolls back and closes without running the cleanup. Dispose
 * releases whatever is still held.
 */
using System;
using System.Data;

namespace ElbeRix.Flow.Connector.Database
{
    internal class Session : IDisposable
    {
        private readonly string cleanupCommand;
        private bool isFinished;
        private readonly int? commandTimeout;

        public Session(
            IDbConnection connection, 
            IDbTransaction transaction, 
            string cleanupCommand,
            int? commandTimeout)
        {
            Transaction = transaction;
            Connection = connection;
            this.cleanupCommand = cleanupCommand;
            this.commandTimeout = commandTimeout;
        }

        public void Commit()
        {
            // The cleanup command runs after the commit, so it is not part of the committed work.
            Transaction?.Commit();

            if (!isFinished)
            {
                Finish();
            }

            Connection.Close();
            Connection.Dispose();
            
            Transaction = null;
            Connection = null;
        }

        public void Rollback()
        {
            // Rollback skips the cleanup command.
            Transaction?.Rollback();
            
            Connection.Close();
            Connection.Dispose();

            Transaction = null;
        }

        public void Finish()
        {
            // The guards below return without setting isFinished, so with no cleanup command or no
            // connection, a later call checks again.
            if (isFinished)
            {
                return;
            }

            if (string.IsNullOrEmpty(cleanupCommand))
            {
                return;
            }

            if (Connection == null)
            {
                return;
            }

            using (var command = Connection.CreateCommand())
            {
                // Without a timeout, the provider's default command timeout applies.
                if (commandTimeout.HasValue)
                {
                    command.CommandTimeout = commandTimeout.Value;
                }

                command.CommandText = cleanupCommand;
                command.ExecuteNonQuery();
            }

            // Set only after the cleanup succeeded, so if it throws, a later Finish tries again.
            isFinished = true;
        }

        public IDbTransaction Transaction { get; private set; }
        public IDbConnection Connection { get; private set; }

        public void Dispose()
        {
            if (Transaction != null)
            {
                Transaction?.Dispose();
                Transaction = null;
            }

            if (Connection == null) { return; }

            // Only an open connection is closed, but it is disposed in every state.
            if (Connection.State == ConnectionState.Open)
            {
                Connection.Close();
            }

            Connection.Dispose();
            Connection = null;
        }
    }
}
