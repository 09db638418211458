// Stand-in for the Jet/ACE OLE DB provider, which cannot be had on Linux: the OleDbType names that the project uses.
namespace System.Data.OleDb
{
	public enum OleDbType
	{
		SmallInt = 2,
		Integer = 3,
		Double = 5,
		Date = 7,
		TinyInt = 16,
		VarChar = 200
	}
}
