// Stand-in for System.Data.SqlServerCe.SqlCeConnection (called members only), realised with Mono.Data.Sqlite's SqliteConnection.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        private readonly SqliteConnection m_cn = new SqliteConnection();
        private string m_sConnectionString;

        /// <summary>
        /// Keeps the text as given; the SQLite connection gets only "Data Source=path".
        /// </summary>
        public string ConnectionString
        {
            get { return m_sConnectionString; }
            set
            {
                m_sConnectionString = value;
                m_cn.ConnectionString = "Data Source=" + GetDataSource(value);
            }
        }

        public ConnectionState State
        {
            get { return m_cn.State; }
        }

        internal SqliteConnection Connection
        {
            get { return m_cn; }
        }

        public void Open()
        {
            m_cn.Open();
        }

        /// <summary>
        /// Does nothing on a closed connection, so it may be called twice, also from a finalizer
        /// after the wrapped connection was disposed.
        /// </summary>
        public void Close()
        {
            if (m_cn.State != ConnectionState.Closed)
            {
                m_cn.Close();
            }
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The path of "Data Source=…" or "DataSource='…'", unquoted.
        /// </summary>
        internal static string GetDataSource(string sConnectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = sConnectionString;
            object oPath;
            if (!builder.TryGetValue("Data Source", out oPath))
            {
                builder.TryGetValue("DataSource", out oPath);
            }
            return (string)oPath;
        }
    }
}
