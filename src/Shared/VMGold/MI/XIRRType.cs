namespace Bralerio.Shared.VMGold.MI
{
	/// <summary>
	/// Whether an XIRR is calculated for a group or for a member.
	/// </summary>
	public enum XIRRType
	{
		XIRRGroup,
		XIRRMember
	}
}
