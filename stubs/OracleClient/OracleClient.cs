// Stand-in for System.Data.OracleClient: no Oracle server or client library can be had here.
// Only the members the pages call. The work is handed on to MySqlConnector against MariaDB in
// sql_mode=ORACLE (strict, so that a value too long for its column fails as in Oracle), which runs
// the pages' Oracle SQL as written; ":name" placeholders become "@name",
// the User Id of the connection string is the database (the user's schema), and database errors
// surface as OracleException.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public sealed class OracleConnection
    {
        internal readonly MySqlConnection Inner;

        public OracleConnection(string connectionString)
        {
            DbConnectionStringBuilder oracle = new DbConnectionStringBuilder { ConnectionString = connectionString };
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder
            {
                Server = (string)oracle["Data Source"],
                UserID = (string)oracle["User Id"],
                Password = (string)oracle["Password"],
                Database = (string)oracle["User Id"],
            };
            Inner = new MySqlConnection(builder.ConnectionString);
        }

        public void Open()
        {
            try
            {
                Inner.Open();
                new MySqlCommand("SET sql_mode='ORACLE,STRICT_ALL_TABLES'", Inner).ExecuteNonQuery();
            }
            catch (MySqlException ex)
            {
                throw new OracleException(ex);
            }
        }

        public OracleTransaction BeginTransaction()
        {
            try { return new OracleTransaction(Inner.BeginTransaction()); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }

        public void Close()
        {
            Inner.Close();
        }
    }

    public sealed class OracleCommand : IDisposable
    {
        internal readonly MySqlCommand Inner;

        public OracleCommand() : this(null, null)
        {
        }

        public OracleCommand(string cmdText, OracleConnection connection)
        {
            Inner = new MySqlCommand(cmdText == null ? null : Regex.Replace(cmdText, @":(\w+)", "@$1"),
                connection == null ? null : connection.Inner);
            Parameters = new OracleParameterCollection(Inner.Parameters);
        }

        public OracleParameterCollection Parameters { get; private set; }

        public OracleTransaction Transaction
        {
            set { Inner.Transaction = value.Inner; }
        }

        public int ExecuteNonQuery()
        {
            try { return Inner.ExecuteNonQuery(); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }

        public object ExecuteScalar()
        {
            try { return Inner.ExecuteScalar(); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public sealed class OracleParameterCollection
    {
        private readonly MySqlParameterCollection inner;

        internal OracleParameterCollection(MySqlParameterCollection inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The real OracleParameterCollection.AddWithValue returns the OracleParameter it adds;
        /// this stub returns nothing.
        /// </summary>
        public void AddWithValue(string parameterName, object value)
        {
            inner.AddWithValue("@" + parameterName, value);
        }
    }

    public sealed class OracleDataAdapter
    {
        private readonly OracleCommand selectCommand;

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataTable dataTable)
        {
            try { return new MySqlDataAdapter(selectCommand.Inner).Fill(dataTable); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }
    }

    public sealed class OracleTransaction
    {
        internal readonly MySqlTransaction Inner;

        internal OracleTransaction(MySqlTransaction inner)
        {
            Inner = inner;
        }

        public void Commit()
        {
            try { Inner.Commit(); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }

        public void Rollback()
        {
            try { Inner.Rollback(); }
            catch (MySqlException ex) { throw new OracleException(ex); }
        }
    }

    public sealed class OracleException : DbException
    {
        internal OracleException(MySqlException inner) : base(inner.Message, inner)
        {
        }
    }
}
