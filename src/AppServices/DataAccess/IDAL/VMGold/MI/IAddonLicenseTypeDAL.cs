/*
 * Declares a read of one row by addonKey and a save of scheType, scheDeta and nAVUpto that returns
 * a bool.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MI
{
	/// <summary>
	/// Data access of AddonLicenseTypeDAL.
	/// </summary>
	public interface IAddonLicenseTypeDAL
	{
		DataRow GetAddonLicenseInfo(string addonKey);
		bool SaveAddonLicenseInfo(string scheType, string scheDeta, string nAVUpto);
	}
}
