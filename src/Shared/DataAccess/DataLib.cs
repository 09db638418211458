using System.Data;
using System.Data.OleDb;
using Bralerio.Shared.CommonLibrary;

namespace Bralerio.Shared.DataAccess
{
	/// <summary>
	/// Runs SQL on the OLE DB data source whose connection string the configuration file holds under DataSourceKey.
	/// </summary>
	public class DataLib
	{
		private string dataSourceKey = null;

		public DataLib(string dataSourceKey)
		{
			this.dataSourceKey = dataSourceKey;
		}

		/// <summary>Name of the connectionStrings entry to connect to.</summary>
		public string DataSourceKey
		{
			get { return dataSourceKey; }
			set { dataSourceKey = value; }
		}

		/// <summary>An open connection; the caller closes it.</summary>
		public IDbConnection GetConnection()
		{
			OleDbConnection conn = new OleDbConnection(ConfigReader.GetConnectionString(dataSourceKey));
			conn.Open();
			return conn;
		}

		public DataTable GetDataTable(string sql)
		{
			return GetDataTable(sql, CommandType.Text);
		}

		public DataTable GetDataTable(string sql, CommandType commandType)
		{
			using (IDbConnection conn = GetConnection())
			{
				return Fill(CreateCommand(conn, null, commandType, sql), "Table");
			}
		}

		public DataTable GetDataTable(string sql, string tableName)
		{
			using (IDbConnection conn = GetConnection())
			{
				return Fill(CreateCommand(conn, null, CommandType.Text, sql), tableName);
			}
		}

		public DataTable GetDataTable(IDbTransaction transaction, string sql)
		{
			return Fill(CreateCommand(transaction.Connection, transaction, CommandType.Text, sql), "Table");
		}

		/// <summary>The first column of the first row: null when there is no row, DBNull for a NULL value.</summary>
		public object ExecuteScalar(CommandType commandType, string sql)
		{
			using (IDbConnection conn = GetConnection())
			{
				return CreateCommand(conn, null, commandType, sql).ExecuteScalar();
			}
		}

		public object ExecuteScalar(IDbTransaction transaction, CommandType commandType, string sql)
		{
			return CreateCommand(transaction.Connection, transaction, commandType, sql).ExecuteScalar();
		}

		public int ExecuteNonQuery(CommandType commandType, string sql)
		{
			return ExecuteNonQuery(commandType, sql, null);
		}

		/// <summary>Runs sql with the parameters, which the caller may fill and pass again.</summary>
		public int ExecuteNonQuery(CommandType commandType, string sql, IDbDataParameter[] parameters)
		{
			using (IDbConnection conn = GetConnection())
			{
				OleDbCommand command = CreateCommand(conn, null, commandType, sql);
				if (parameters != null)
					command.Parameters.AddRange(parameters);
				int rows = command.ExecuteNonQuery();
				command.Parameters.Clear();
				return rows;
			}
		}

		public int ExecuteNonQuery(IDbConnection conn, CommandType commandType, string sql)
		{
			return CreateCommand(conn, null, commandType, sql).ExecuteNonQuery();
		}

		private static OleDbCommand CreateCommand(IDbConnection conn, IDbTransaction transaction, CommandType commandType, string sql)
		{
			OleDbCommand command = new OleDbCommand(sql, (OleDbConnection)conn, (OleDbTransaction)transaction);
			command.CommandType = commandType;
			return command;
		}

		private static DataTable Fill(OleDbCommand command, string tableName)
		{
			DataTable table = new DataTable(tableName);
			new OleDbDataAdapter(command).Fill(table);
			return table;
		}
	}
}
