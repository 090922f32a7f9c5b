/*
 * Loads and saves the intra listing database for one run. The constructor creates the three
 * adapters on the configured connection string. The Get methods fill fresh tables, and Update
 * writes back the filer and listing tables that the latest GetAangever and GetBtwIntralisting
 * calls kept in fields. The detail table is not kept, so changes to it are never saved. Update
 * needs both of those Get calls to have run first.
 */
namespace Dordarel.OleDbData {
    public class BtwIntralistingDataController
    {
        #region -- Variables and Constructor --

        Dordarel.OleDbData.BTWintralistingDataSetTableAdapters.AangeverTableAdapter aangeverTableAdapter;
        Dordarel.OleDbData.BTWintralistingDataSetTableAdapters.BTWintralistingTableAdapter bTWintralistingTableAdapter;
        Dordarel.OleDbData.BTWintralistingDataSetTableAdapters.BTWintralistingDetailTableAdapter bTWintralistingDetailTableAdapter;

        BTWintralistingDataSet.AangeverDataTable aangeverDataTable;
        BTWintralistingDataSet.BTWintralistingDataTable bTWintralistingDataTable;

        public BtwIntralistingDataController()
        {
            // Each adapter's Connection is the single connection its select and update commands
            // share, so setting its string covers both commands.
            string connectionString = Dordarel.Configuration.Config.Instance.BTWintralistingConnectionString;

            aangeverTableAdapter = new BTWintralistingDataSetTableAdapters.AangeverTableAdapter();
            bTWintralistingTableAdapter = new BTWintralistingDataSetTableAdapters.BTWintralistingTableAdapter();
            bTWintralistingDetailTableAdapter = new BTWintralistingDataSetTableAdapters.BTWintralistingDetailTableAdapter();

            aangeverTableAdapter.Connection.ConnectionString = connectionString;
            bTWintralistingTableAdapter.Connection.ConnectionString = connectionString;
            bTWintralistingDetailTableAdapter.Connection.ConnectionString = connectionString;

            // With this set, Fill clears the table before loading; that only matters when the same
            // table is filled again.
            aangeverTableAdapter.ClearBeforeFill = true;
            bTWintralistingTableAdapter.ClearBeforeFill = true;
            bTWintralistingDetailTableAdapter.ClearBeforeFill = true;
        }
	#endregion
        public BTWintralistingDataSet.AangeverDataTable GetAangever()
        {
            // Each call replaces the stored table, so Update saves only the table from the latest
            // call.
            aangeverDataTable = new BTWintralistingDataSet.AangeverDataTable();
            aangeverTableAdapter.Fill(aangeverDataTable);
            return aangeverDataTable;
        }

        /// <summary>
        /// BETWEEN includes both ends, for example beginID 10 and endID 12 load listings 10, 11 and
        /// 12 of that filer.
        /// </summary>
        public BTWintralistingDataSet.BTWintralistingDataTable GetBtwIntralisting(int aangeverID, int beginBtwIntralistingID, int endBtwIntralistingID, int gebruikersID)
        {
            bTWintralistingDataTable = new BTWintralistingDataSet.BTWintralistingDataTable();

            // A gebruikersID of 0 means no user filter.
            if (gebruikersID == 0)
            {
                bTWintralistingTableAdapter.FillBy(bTWintralistingDataTable, aangeverID, beginBtwIntralistingID, endBtwIntralistingID);
            }
            else
            {
                // FillBy2 adds "AND GebruikersID = ?", bound as the fourth parameter.
                bTWintralistingTableAdapter.FillBy2(bTWintralistingDataTable, aangeverID, beginBtwIntralistingID, endBtwIntralistingID, gebruikersID);
            }

            return bTWintralistingDataTable;
        }

        public BTWintralistingDataSet.BTWintralistingDetailDataTable GetBtwIntralistingDetail(int btwIntralistingID)
        {
            // The detail table stays local, so no Update here ever sees it.
            BTWintralistingDataSet.BTWintralistingDetailDataTable detailDataTable = new BTWintralistingDataSet.BTWintralistingDetailDataTable();
            bTWintralistingDetailTableAdapter.FillBy(detailDataTable, btwIntralistingID);
            return detailDataTable;
        }

        public void Update()
        {
            try
              {
                  // Saves only the tables from the latest GetAangever and GetBtwIntralisting calls,
                  // filers before listings.
                  aangeverTableAdapter.Update(aangeverDataTable);
                  // Only modified rows can be saved: the adapters set no insert or delete command,
                  // so an added or deleted row makes Update throw InvalidOperationException.
                  bTWintralistingTableAdapter.Update(bTWintralistingDataTable);
              }
              catch (System.Exception)
              {
                  // The rethrow keeps the original stack trace; if the filer update throws, the
                  // listings are not saved.
                  throw;
              }
        }

    }
}
