/*
 * Reads declarant rows and VAT-return rows through two typed table adapters that share one
 * configured connection string, and writes edits back to the database. Each Get call fills a new
 * table and keeps it in a field. Update saves the tables returned by the most recent Get calls.
 */
namespace Dordarel.OleDbData {
    public class BtwAangifteDataController
    {
        #region -- Variables and Constructor --

        Dordarel.OleDbData.BTWaangifteDataSetTableAdapters.AangeverTableAdapter aangeverTableAdapter;
        Dordarel.OleDbData.BTWaangifteDataSetTableAdapters.BTWaangifteTableAdapter bTWaangifteTableAdapter;

        BTWaangifteDataSet.AangeverDataTable aangeverDataTable;
        BTWaangifteDataSet.BTWaangifteDataTable bTWaangifteDataTable;

        public BtwAangifteDataController()
        {
            // The same connection string is given to both adapters, so both read and write one
            // database.
            string connectionString = Dordarel.Configuration.Config.Instance.BtwAangifteConnectionString;

            aangeverTableAdapter = new BTWaangifteDataSetTableAdapters.AangeverTableAdapter();
            bTWaangifteTableAdapter = new BTWaangifteDataSetTableAdapters.BTWaangifteTableAdapter();

            aangeverTableAdapter.Connection.ConnectionString = connectionString;
            bTWaangifteTableAdapter.Connection.ConnectionString = connectionString;

            aangeverTableAdapter.ClearBeforeFill = true;
            bTWaangifteTableAdapter.ClearBeforeFill = true;
        }
	#endregion
        public BTWaangifteDataSet.AangeverDataTable GetAangever()
        {
            // Each call replaces the kept table, so edits made to a table returned earlier are no
            // longer saved by Update.
            aangeverDataTable = new BTWaangifteDataSet.AangeverDataTable();
            aangeverTableAdapter.Fill(aangeverDataTable);
            return aangeverDataTable;
        }

        public BTWaangifteDataSet.BTWaangifteDataTable GetBTWaangifte(int aangeverID, int beginBtwAangifteID, int endBtwAangifteID, int gebruikersID)
        {
            bTWaangifteDataTable = new BTWaangifteDataSet.BTWaangifteDataTable();

            // A gebruikersID of 0 calls FillBy, which is not given the user ID; any other value,
            // such as 5, calls FillBy2 with it.
            if (gebruikersID == 0)
            {
                bTWaangifteTableAdapter.FillBy(bTWaangifteDataTable, aangeverID, beginBtwAangifteID, endBtwAangifteID);
            }
            else
            {
                bTWaangifteTableAdapter.FillBy2(bTWaangifteDataTable, aangeverID, beginBtwAangifteID, endBtwAangifteID, gebruikersID);
            }

            return bTWaangifteDataTable;
        }

        public void Update()
        {
            try
              {
                  // Declarants are saved first; if that save throws, the VAT returns are not saved
                  // and the exception is rethrown unchanged.
                  aangeverTableAdapter.Update(aangeverDataTable);
                  bTWaangifteTableAdapter.Update(bTWaangifteDataTable);
              }
              catch (System.Exception)
              {
                  throw;
              }
        }

    }
}
