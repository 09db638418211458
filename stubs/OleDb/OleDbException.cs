// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: every engine error is raised as this.
using System.Data.Common;

namespace System.Data.OleDb
{
	public sealed class OleDbException : DbException
	{
		internal OleDbException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
