namespace Bralerio.Shared
{
	/// <summary>
	/// Protection data of the add-on: decrypted with the DES decryption of Security.
	/// </summary>
	internal class VMProProtect : Security
	{
	}
}
