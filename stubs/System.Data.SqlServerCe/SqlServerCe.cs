// Stand-in for SQL Server Compact (System.Data.SqlServerCe), whose engine is Windows-only and
// which no registry serves: only the members that PrepTracer's MainForm calls. The database is a
// SQLite file, reached through Mono.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : Exception
    {
        public SqlCeException(string message, Exception inner) : base(message, inner) { }

        public SqlCeException(SqliteException inner) : this(inner.Message, inner)
        {
            NativeError = (int)inner.ErrorCode;
        }

        public int NativeError { get; private set; }
    }

    public class SqlCeConnection : IDisposable
    {
        internal SqliteConnection Connection;

        public string ConnectionString { get; set; }

        public ConnectionState State
        {
            get { return Connection == null ? ConnectionState.Closed : Connection.State; }
        }

        /// <summary>
        /// The file that the DataSource of a connection string names, with the path separators of
        /// this system, as File.Exists sees it.
        /// </summary>
        internal static string DataSource(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return ((string)builder["DataSource"]).Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Opens the database file; a file that does not exist is not created, and one that is not a
        /// database fails as the engine's own error.
        /// </summary>
        public void Open()
        {
            string path = DataSource(ConnectionString);
            if (!File.Exists(path))
                throw new SqlCeException("The database file cannot be found. [ Data Source = " + path + " ]", null);
            Close();
            Connection = new SqliteConnection("Data Source=" + path);
            try
            {
                Connection.Open();
            }
            catch (SqliteException e)
            {
                Close();
                throw new SqlCeException(e);
            }
        }

        public void Close()
        {
            if (Connection != null)
            {
                Connection.Dispose();
                Connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SqlCeCommand
    {
        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }
        public SqlCeConnection Connection { get; set; }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Create())
            {
                try { return command.ExecuteNonQuery(); }
                catch (SqliteException e) { throw new SqlCeException(e); }
            }
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand command = Create())
            {
                try { return command.ExecuteScalar(); }
                catch (SqliteException e) { throw new SqlCeException(e); }
            }
        }

        private SqliteCommand Create()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is not open.");
            return new SqliteCommand(CommandText, Connection.Connection);
        }
    }

    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;
        private bool disposed;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates an empty database file; an existing file is not overwritten, and a disposed engine
        /// creates nothing.
        /// </summary>
        public void CreateDatabase()
        {
            if (disposed)
                throw new ObjectDisposedException("SqlCeEngine");
            string path = SqlCeConnection.DataSource(connectionString);
            if (File.Exists(path))
                throw new SqlCeException("The database file already exists. [ Data Source = " + path + " ]", null);
            SqliteConnection.CreateFile(path);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
