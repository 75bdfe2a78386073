// Stand-in for System.Data.SqlServerCe.SqlCeDataReader (called members only), realised with Mono.Data.Sqlite's SqliteDataReader.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader m_rs;

        internal SqlCeDataReader(SqliteDataReader rs)
        {
            m_rs = rs;
        }

        public bool Read()
        {
            return m_rs.Read();
        }

        /// <summary>
        /// Safe to call again on a closed or disposed reader.
        /// </summary>
        public void Close()
        {
            if (!m_rs.IsClosed)
            {
                m_rs.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }

        public string GetString(int i)
        {
            return m_rs.GetString(i);
        }

        public int GetInt32(int i)
        {
            return m_rs.GetInt32(i);
        }

        public int GetOrdinal(string sName)
        {
            return m_rs.GetOrdinal(sName);
        }

        public bool IsDBNull(int i)
        {
            return m_rs.IsDBNull(i);
        }

        /// <summary>
        /// With a null buffer, returns the field's total length.
        /// </summary>
        public long GetBytes(int i, long nFieldOffset, byte[] buffer, int nBufferOffset, int nLength)
        {
            return m_rs.GetBytes(i, nFieldOffset, buffer, nBufferOffset, nLength);
        }
    }
}
