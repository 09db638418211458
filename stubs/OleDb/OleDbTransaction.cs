// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: a transaction on an SQLite connection.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbTransaction : DbTransaction
	{
		private readonly OleDbConnection connection;
		internal readonly SqliteTransaction Inner;

		internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
		{
			this.connection = connection;
			Inner = inner;
		}

		protected override DbConnection DbConnection => connection;
		public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

		public override void Commit()
		{
			Inner.Commit();
			connection.Transaction = null;
		}

		public override void Rollback()
		{
			Inner.Rollback();
			connection.Transaction = null;
		}
	}
}
