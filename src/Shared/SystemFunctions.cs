using Microsoft.Win32;

namespace Bralerio.Shared
{
	/// <summary>
	/// Functions of the operating system.
	/// </summary>
	public class SystemFunctions
	{
		/// <summary>
		/// The value valueName of the key subKey under baseKey; null where the key, the value or the registry is absent.
		/// </summary>
		public static object ReadRegistry(RegistryKey baseKey, string subKey, string valueName)
		{
			if (baseKey == null)
				return null;
			using (RegistryKey key = baseKey.OpenSubKey(subKey))
			{
				return key == null ? null : key.GetValue(valueName);
			}
		}
	}
}
