namespace Bralerio.Shared.VMGold
{
	/// <summary>
	/// Type of the licence a scheme is registered with.
	/// </summary>
	public enum LicenseType
	{
		SimpleDE = 1
	}
}
