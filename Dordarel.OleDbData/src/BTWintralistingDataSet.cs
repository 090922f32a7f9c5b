/*
 * Typed DataSet classes for the intra listing database: a filer table, a listing header table on
 * the shared period base, and a detail table with one row per client of a listing. The detail
 * adapter loads the clients of one listing by its id, in detail-id order.
 */
using System.Data;

namespace Dordarel.OleDbData
{
    /// <summary>
    /// Typed DataSet over BTWintralisting.mdb: the filers, their intralistings and the clients of
    /// each listing.
    /// </summary>
    public partial class BTWintralistingDataSet : DataSet
    {
        public class AangeverDataTable : AangeverTable<AangeverRow>
        {
        }

        public class AangeverRow : AangeverRowBase
        {
            internal AangeverRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class BTWintralistingDataTable : PeriodeTable<BTWintralistingRow>
        {
            public BTWintralistingDataTable() : base("BTWintralisting")
            {
            }
        }

        public class BTWintralistingRow : PeriodeRow
        {
            internal BTWintralistingRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// The id column is added by PeriodeTable as the table name plus "ID", and its value is
            /// the key GetBtwIntralistingDetail uses to load the clients.
            /// </summary>
            public int BTWintralistingID { get { return Get<int>("BTWintralistingID"); } }
        }

        public class BTWintralistingDetailDataTable : TypedTable<BTWintralistingDetailRow>
        {
            public BTWintralistingDetailDataTable() : base("BTWintralistingDetail")
            {
                // The detail table declares only these three columns; any other column the SELECT
                // * returns is added by the adapter's fill.
                AddColumns(typeof(string), "BTWnr Code");
                AddColumns(typeof(double), "Omzet");
            }
        }

        public class BTWintralistingDetailRow : TypedRow
        {
            internal BTWintralistingDetailRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// BTWnr has no null check, so reading a DBNull here throws StrongTypingException.
            /// </summary>
            public string BTWnr { get { return Get<string>("BTWnr"); } }
            public double Omzet { get { return Get<double>("Omzet"); } }
            public string Code { get { return Get<string>("Code"); } }

            public bool IsOmzetNull() { return IsNull("Omzet"); }
            public bool IsCodeNull() { return IsNull("Code"); }
        }
    }
}

namespace Dordarel.OleDbData.BTWintralistingDataSetTableAdapters
{
    public class AangeverTableAdapter : AangeverTableAdapterBase<BTWintralistingDataSet.AangeverDataTable>
    {
    }

    public class BTWintralistingTableAdapter : PeriodeTableAdapterBase<BTWintralistingDataSet.BTWintralistingDataTable>
    {
        public BTWintralistingTableAdapter() : base("BTWintralisting")
        {
        }
    }

    public class BTWintralistingDetailTableAdapter : TableAdapterBase
    {
        /// <summary>
        /// The null update text leaves this adapter with no usable update command; it only reads.
        /// </summary>
        public BTWintralistingDetailTableAdapter() : base("SELECT * FROM BTWintralistingDetail WHERE BTWintralistingID = ?", null)
        {
        }

        public int FillBy(BTWintralistingDataSet.BTWintralistingDetailDataTable dataTable, int btwIntralistingID)
        {
            // The ORDER BY is appended to the base query, and the id is bound as the single
            // integer ? parameter.
            return Fill(dataTable, " ORDER BY BTWintralistingDetailID", btwIntralistingID);
        }
    }
}
