// Stands in for Mono.Data.Sqlite (the ADO.NET SQLite provider of Mono/Xamarin), with the members the
// app calls, handing on to Microsoft.Data.Sqlite. Pooling is off, because the app deletes and replaces
// its database files. Foreign keys are not enforced, as SQLite leaves them unless asked and Mono's
// provider did not ask (the bundled SQLite turns them on). A command joins the transaction open on its connection, as Mono's provider let it.
using System;
using System.Data;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        internal readonly Ms.SqliteConnection Inner;
        internal SqliteTransaction Current;

        public SqliteConnection(string connectionString)
        {
            Inner = new Ms.SqliteConnection(connectionString + ";Pooling=False;Foreign Keys=False");
        }

        /// <summary>Creates an empty database file, replacing one already there.</summary>
        public static void CreateFile(string databaseFileName)
        {
            System.IO.File.WriteAllBytes(databaseFileName, new byte[0]);
        }

        public ConnectionState State => Inner.State;
        public void Open() => Inner.Open();
        public void Close() => Inner.Close();
        public SqliteCommand CreateCommand() => new SqliteCommand(this);

        public SqliteTransaction BeginTransaction()
        {
            Current = new SqliteTransaction(this, Inner.BeginTransaction());
            return Current;
        }

        public void Dispose() => Inner.Dispose();
    }

    public class SqliteTransaction : IDisposable
    {
        readonly SqliteConnection _connection;
        internal readonly Ms.SqliteTransaction Inner;

        internal SqliteTransaction(SqliteConnection connection, Ms.SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        public void Commit() { Inner.Commit(); End(); }
        public void Rollback() { Inner.Rollback(); End(); }
        public void Dispose() { Inner.Dispose(); End(); }

        void End()
        {
            if (_connection.Current == this) _connection.Current = null;
        }
    }

    public class SqliteParameter : Ms.SqliteParameter
    {
        public SqliteParameter(string parameterName, object value) : base(parameterName, value) { }
    }

    public class SqliteCommand : IDisposable
    {
        readonly SqliteConnection _connection;
        readonly Ms.SqliteCommand _inner;

        public SqliteCommand(SqliteConnection connection)
        {
            _connection = connection;
            _inner = connection.Inner.CreateCommand();
        }

        public string CommandText { get => _inner.CommandText; set => _inner.CommandText = value; }
        public Ms.SqliteParameterCollection Parameters => _inner.Parameters;

        public int ExecuteNonQuery()
        {
            _inner.Transaction = _connection.Current?.Inner;
            return _inner.ExecuteNonQuery();
        }

        public SqliteDataReader ExecuteReader()
        {
            _inner.Transaction = _connection.Current?.Inner;
            return new SqliteDataReader(_inner.ExecuteReader());
        }

        public void Dispose() => _inner.Dispose();
    }

    public class SqliteDataReader : IDisposable
    {
        readonly Ms.SqliteDataReader _inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner) { _inner = inner; }

        public bool Read() => _inner.Read();
        public string GetString(int i) => _inner.GetString(i);
        public int GetInt32(int i) => _inner.GetInt32(i);
        public long GetInt64(int i) => _inner.GetInt64(i);
        public void Close() => _inner.Close();
        public void Dispose() => _inner.Dispose();
    }
}
