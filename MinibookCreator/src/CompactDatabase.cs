/*
 * Wraps one SQL Server Compact connection, which the constructor either creates as a new database
 * file or opens on an existing one, depending on the mode, and then runs text SQL through it.
 * ExecuteNonQuery, ExecuteScalar and ExecuteReader throw unless the connection is open.
 * ExecuteReader keeps at most one tracked reader and closes the previous one before running the
 * next query. Close, which the finalizer also calls, closes that reader and then the connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;

namespace MinibookCreator
{
	public class CompactDatabase
	{
		public CompactDatabase(string sFilename, CompactDatabaseOpenMode mode)
		{
			m_cn = new SqlCeConnection();
			m_CurrentDataReader = null;

			switch(mode)
			{
				case CompactDatabaseOpenMode.CreateNew:
					Create(sFilename, false);
					break;
				case CompactDatabaseOpenMode.CreateNewOverwrite:
					Create(sFilename, true);
					break;
				case CompactDatabaseOpenMode.OpenExisting:
					Open(sFilename);
					break;
				default:
					// Any mode other than the three handled ones throws here, so no database is
					// created or opened.
					throw new Exception(string.Format("CompactDatabase() - unknown mode {0}", mode));
			}
		}

		~CompactDatabase( )
		{
			Close();
		}

		public string ConnectionString
		{
			get
			{
				return m_cn.ConnectionString;
			}
		}

		public string Filename
		{
			get
			{
				return m_sFilename;
			}
	
		}

	
		public void ExecuteNonQuery(string sSQL)
		{
			if (this.m_cn.State != ConnectionState.Open)
			{
				throw new Exception("CompactDatabase.ExecuteNonQuery() - connection not open");
			}

			using (SqlCeCommand SqlCommand = new SqlCeCommand(sSQL, this.m_cn))
			{
				SqlCommand.CommandType = CommandType.Text;
				SqlCommand.ExecuteNonQuery();
			}
		}

		public object ExecuteScalar(string sSQL)
		{
			if (this.m_cn.State != ConnectionState.Open)
			{
				throw new Exception("CompactDatabase.ExecuteNonQuery() - connection not open");
			}

			SqlCeCommand SqlCommand = new SqlCeCommand(sSQL, this.m_cn);
			SqlCommand.CommandType = CommandType.Text;
			return(SqlCommand.ExecuteScalar());
		}

		public SqlCeDataReader ExecuteReader(string sSQL)
		{
			if (this.m_cn.State != ConnectionState.Open)
			{
				throw new Exception("CompactDatabase.ExecuteNonQuery() - connection not open");
			}
			// Only the latest reader is remembered, so any reader returned by an earlier call is
			// closed at this point.
			if (m_CurrentDataReader != null)
			{
				m_CurrentDataReader.Close();
			}
			SqlCeCommand SqlCommand = new SqlCeCommand(sSQL, this.m_cn);
			SqlCommand.CommandType = CommandType.Text;
			m_CurrentDataReader = SqlCommand.ExecuteReader();
			return(m_CurrentDataReader);
		}


		/// <summary>
		/// The command builder derives the update, insert and delete commands from the select text
		/// in sSQL. This method does not check whether the connection is open.
		/// </summary>
		public SqlCeDataAdapter NewDataAdapter(string sSQL)
		{
			SqlCeCommand SqlCommand = m_cn.CreateCommand();
			SqlCommand.CommandText = sSQL;
		
		
			SqlCeDataAdapter SqlAdapter = new SqlCeDataAdapter(SqlCommand);		
			SqlCeCommandBuilder SqlCommandBuilder = new SqlCeCommandBuilder();

			SqlCommandBuilder.DataAdapter = SqlAdapter;
			SqlAdapter.UpdateCommand = SqlCommandBuilder.GetUpdateCommand();
			SqlAdapter.InsertCommand = SqlCommandBuilder.GetInsertCommand();
			SqlAdapter.DeleteCommand = SqlCommandBuilder.GetDeleteCommand();

			return(SqlAdapter);
		}

		public SqlCeCommand NewTextCommand(string sSQL)
		{
			SqlCeCommand SqlCommand = new SqlCeCommand(sSQL, this.m_cn);
			SqlCommand.CommandType = CommandType.Text;

			return SqlCommand;
		}

		private void Create(string sFilename, bool bOverwrite)
		{
			// With bOverwrite false, an existing file throws. With true, the file is deleted so
			// that CreateDatabase can write a new one at the same path.
			if (File.Exists(sFilename))
			{
				if (bOverwrite == false)
				{
					throw new Exception("CompactDatabase.Create() - file exists");
				}
				else
				{
					File.Delete(sFilename);
				}
			}
			string connstr = string.Format("DataSource='{0}';", sFilename);
			SqlCeEngine engine = new SqlCeEngine(connstr);
			engine.CreateDatabase();

			// The connection string that created the file also opens it, so after construction the
			// connection is open.
			this.m_cn.ConnectionString = connstr;
			this.m_cn.Open();
			this.m_sFilename = sFilename;
		}

		private void Open(string sFilename)
		{
			// A missing file throws before the connection string is set or opened.
			if (File.Exists(sFilename) == false)
			{
				throw new Exception("CompactDatabase.Open() - file not found");
			}
		
			string tempdir = Path.GetTempPath();
			this.m_cn.ConnectionString = string.Format("Data Source={0};", sFilename,tempdir);
			this.m_cn.Open();
			this.m_sFilename = sFilename;
		}

		public void Close()
		{
			if (m_CurrentDataReader != null)
			{
				m_CurrentDataReader.Close();
			}
			
			this.m_cn.Close();
		}

		/// <summary>
		/// Set only after the connection opens successfully, by Create or Open.
		/// </summary>
		string m_sFilename;
		readonly SqlCeConnection m_cn;
		SqlCeDataReader m_CurrentDataReader;
	}
}
