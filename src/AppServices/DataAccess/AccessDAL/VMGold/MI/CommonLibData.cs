/*
 * Returns the UXFlashFileMast rows (FileID, MIApplType, FileName) for one application type,
 * leaving out rows whose FileName is null or empty and sorting by FileName ascending; every
 * exception is rethrown unchanged.
 */
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using System.Data;

namespace Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI
{
    internal class CommonLibData
    {
        DataLib dataLibrary = null;
        internal CommonLibData(DataLib dataLib)
        {
            dataLibrary = dataLib;
        }

        internal DataTable GetFlashFilesTable(int miApplTypeID)
        {
            try
            {
                // miApplTypeID is an int, so it goes into the SQL text as a bare number with no
                // quoting.
                return dataLibrary.GetDataTable(@" SELECT FileID, MIApplType, FileName 
                                                    FROM UXFlashFileMast 
                                                    WHERE MIApplType = " + miApplTypeID + @" AND FileName IS NOT NULL AND FileName <> ''
                                                    ORDER BY FileName ASC");
            }
            catch (System.Data.OleDb.OleDbException)
            {
                throw;
            }
            catch
            {
                throw;
            }
        }
    }
}
