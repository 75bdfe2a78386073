// Stand-in for System.Data.SqlServerCe.SqlCeEngine (called members only), realised with Mono.Data.Sqlite's SqliteConnection.CreateFile.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine
    {
        private readonly string m_sFilename;

        public SqlCeEngine(string sConnectionString)
        {
            m_sFilename = SqlCeConnection.GetDataSource(sConnectionString);
        }

        /// <summary>
        /// Creates an empty database file.
        /// </summary>
        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(m_sFilename);
        }
    }
}
