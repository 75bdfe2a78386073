// Stand-in for System.Data.SqlServerCe.SqlCeCommand (called members only), realised with Mono.Data.Sqlite's SqliteCommand.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : IDisposable
    {
        /// <summary>
        /// The one piece of SQL Server Compact DDL that SQLite reads differently: there the column
        /// would never fill, so NOT NULL inserts fail. Everything else is sent as written.
        /// </summary>
        private static readonly Regex s_rxIdentityKey = new Regex(@"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s+PRIMARY\s+KEY\b", RegexOptions.IgnoreCase);
        private const string c_sAutoNumberedKey = "INTEGER PRIMARY KEY AUTOINCREMENT";

        private readonly SqliteCommand m_com;
        private readonly SqlCeParameterCollection m_parameters;

        public SqlCeCommand(string sCommandText, SqlCeConnection connection)
            : this(new SqliteCommand(sCommandText, connection.Connection))
        {
        }

        internal SqlCeCommand(SqliteCommand com)
        {
            m_com = com;
            m_parameters = new SqlCeParameterCollection(com.Parameters);
        }

        internal SqliteCommand Command
        {
            get { return m_com; }
        }

        public CommandType CommandType
        {
            get { return m_com.CommandType; }
            set { m_com.CommandType = value; }
        }

        public string CommandText
        {
            get { return m_com.CommandText; }
            set { m_com.CommandText = value; }
        }

        public SqlCeParameterCollection Parameters
        {
            get { return m_parameters; }
        }

        public int ExecuteNonQuery()
        {
            TranslateCommandText();
            return m_com.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            TranslateCommandText();
            return m_com.ExecuteScalar();
        }

        public SqlCeDataReader ExecuteReader()
        {
            TranslateCommandText();
            return new SqlCeDataReader(m_com.ExecuteReader());
        }

        public void Dispose()
        {
            m_com.Dispose();
        }

        private void TranslateCommandText()
        {
            // Running the command rewrites CommandText in place, so reading CommandText afterwards
            // gives the translated SQL, unlike SqlCeCommand, which gives back the text as it was
            // set.
            m_com.CommandText = s_rxIdentityKey.Replace(m_com.CommandText, c_sAutoNumberedKey);
        }
    }
}
