using System.Configuration;

namespace Bralerio.Shared.CommonLibrary
{
	/// <summary>
	/// Reads the application's configuration file.
	/// </summary>
	public class ConfigReader
	{
		/// <summary>The connection string of the connectionStrings entry named key.</summary>
		public static string GetConnectionString(string key)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[key];
			if (settings == null)
				throw new ConfigurationErrorsException("No connection string named '" + key + "' in the configuration file.");
			return settings.ConnectionString;
		}
	}
}
