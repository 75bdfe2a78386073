// Stand-in for System.Data.SqlServerCe.SqlCeDataAdapter and SqlCeCommandBuilder (called members only), realised with Mono.Data.Sqlite's SqliteDataAdapter and SqliteCommandBuilder.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter m_da;
        private SqlCeCommand m_comUpdate;
        private SqlCeCommand m_comInsert;
        private SqlCeCommand m_comDelete;

        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            m_da = new SqliteDataAdapter(selectCommand.Command);
        }

        internal SqliteDataAdapter Adapter
        {
            get { return m_da; }
        }

        public SqlCeCommand UpdateCommand
        {
            get { return m_comUpdate; }
            // A null value throws here, because its Command is read, whereas SqlCeDataAdapter
            // accepts null; the insert and delete setters below do the same.
            set { m_comUpdate = value; m_da.UpdateCommand = value.Command; }
        }

        public SqlCeCommand InsertCommand
        {
            get { return m_comInsert; }
            set { m_comInsert = value; m_da.InsertCommand = value.Command; }
        }

        public SqlCeCommand DeleteCommand
        {
            get { return m_comDelete; }
            set { m_comDelete = value; m_da.DeleteCommand = value.Command; }
        }

        public void Dispose()
        {
            m_da.Dispose();
        }
    }

    public sealed class SqlCeCommandBuilder
    {
        private readonly SqliteCommandBuilder m_cb = new SqliteCommandBuilder();
        private SqlCeDataAdapter m_da;

        public SqlCeDataAdapter DataAdapter
        {
            get { return m_da; }
            set { m_da = value; m_cb.DataAdapter = value.Adapter; }
        }

        public SqlCeCommand GetUpdateCommand()
        {
            return new SqlCeCommand(m_cb.GetUpdateCommand());
        }

        public SqlCeCommand GetInsertCommand()
        {
            return new SqlCeCommand(m_cb.GetInsertCommand());
        }

        public SqlCeCommand GetDeleteCommand()
        {
            return new SqlCeCommand(m_cb.GetDeleteCommand());
        }
    }
}
