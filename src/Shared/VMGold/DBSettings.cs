namespace Bralerio.Shared.VMGold
{
	/// <summary>
	/// Settings of the application database.
	/// </summary>
	public class DBSettings
	{
		/// <summary>Name of the application database's entry in the connectionStrings of the configuration file.</summary>
		public const string DBSourceKey = "ApplicationDB";
	}
}
