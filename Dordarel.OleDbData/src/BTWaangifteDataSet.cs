/*
 * Typed DataSet classes for the VAT return database. They hold a filer table and a BTWaangifte
 * table built on the shared bases AangeverTable and PeriodeTable, plus table adapters that point
 * the shared query bases at those tables. The BTWaangifte table adds one double column per return
 * grid and three bool flags to the shared period columns. Each property reads its cell through
 * Get, which throws StrongTypingException on DBNull, so callers check the matching IsXNull method
 * first. The period adapter fills by filer and id range and, on Update, writes back only Verwerkt.
 */
using System.Data;

namespace Dordarel.OleDbData
{
    /// <summary>
    /// Typed DataSet over BTWaangifte.mdb: the filers and their VAT returns.
    /// </summary>
    public partial class BTWaangifteDataSet : DataSet
    {
        /// <summary>
        /// All columns come from AangeverTable, so the body stays empty.
        /// </summary>
        public class AangeverDataTable : AangeverTable<AangeverRow>
        {
        }

        public class AangeverRow : AangeverRowBase
        {
            /// <summary>
            /// TypedTable.NewRowFromBuilder creates rows by reflection, looking only for non-public
            /// instance constructors, so this constructor must stay non-public and take a single
            /// DataRowBuilder.
            /// </summary>
            internal AangeverRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class BTWaangifteDataTable : PeriodeTable<BTWaangifteRow>
        {
            /// <summary>
            /// The base sets the table name and adds the shared period columns, with the id column
            /// named BTWaangifteID.
            /// </summary>
            public BTWaangifteDataTable() : base("BTWaangifte")
            {
                // The names are split on single spaces into 30 double columns; they carry the same
                // 30 codes as GridNumberCode, each with a D prefix.
                AddColumns(typeof(double), "D0 D1 D2 D3 D44 D45 D46 D47 D48 D49 D54 D55 D56 D57 D59 D61 D62 D63 D64 D71 D72 D81 D82 D83 D84 D85 D86 D87 D88 D91");
                AddColumns(typeof(bool), "ClientListingNihil Terugbetaling Betaalformulieren");
            }
        }

        public class BTWaangifteRow : PeriodeRow
        {
            /// <summary>
            /// This constructor must keep its non-public signature for the same reflective row
            /// creation as AangeverRow.
            /// </summary>
            internal BTWaangifteRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// When the cell holds DBNull, the cast to double fails and Get rethrows it as
            /// StrongTypingException, so check IsD0Null before reading.
            /// </summary>
            public double D0 { get { return Get<double>("D0"); } }
            public double D1 { get { return Get<double>("D1"); } }
            public double D2 { get { return Get<double>("D2"); } }
            public double D3 { get { return Get<double>("D3"); } }
            public double D44 { get { return Get<double>("D44"); } }
            public double D45 { get { return Get<double>("D45"); } }
            public double D46 { get { return Get<double>("D46"); } }
            public double D47 { get { return Get<double>("D47"); } }
            public double D48 { get { return Get<double>("D48"); } }
            public double D49 { get { return Get<double>("D49"); } }
            public double D54 { get { return Get<double>("D54"); } }
            public double D55 { get { return Get<double>("D55"); } }
            public double D56 { get { return Get<double>("D56"); } }
            public double D57 { get { return Get<double>("D57"); } }
            public double D59 { get { return Get<double>("D59"); } }
            public double D61 { get { return Get<double>("D61"); } }
            public double D62 { get { return Get<double>("D62"); } }
            public double D63 { get { return Get<double>("D63"); } }
            public double D64 { get { return Get<double>("D64"); } }
            public double D71 { get { return Get<double>("D71"); } }
            public double D72 { get { return Get<double>("D72"); } }
            public double D81 { get { return Get<double>("D81"); } }
            public double D82 { get { return Get<double>("D82"); } }
            public double D83 { get { return Get<double>("D83"); } }
            public double D84 { get { return Get<double>("D84"); } }
            public double D85 { get { return Get<double>("D85"); } }
            public double D86 { get { return Get<double>("D86"); } }
            public double D87 { get { return Get<double>("D87"); } }
            public double D88 { get { return Get<double>("D88"); } }
            public double D91 { get { return Get<double>("D91"); } }
            /// <summary>
            /// The three flags are read the same way, so a DBNull flag throws instead of reading
            /// false.
            /// </summary>
            public bool ClientListingNihil { get { return Get<bool>("ClientListingNihil"); } }
            public bool Terugbetaling { get { return Get<bool>("Terugbetaling"); } }
            public bool Betaalformulieren { get { return Get<bool>("Betaalformulieren"); } }

            /// <summary>
            /// Each check tests one column for DBNull, the only safe way to tell an empty grid from
            /// a value.
            /// </summary>
            public bool IsD0Null() { return IsNull("D0"); }
            public bool IsD1Null() { return IsNull("D1"); }
            public bool IsD2Null() { return IsNull("D2"); }
            public bool IsD3Null() { return IsNull("D3"); }
            public bool IsD44Null() { return IsNull("D44"); }
            public bool IsD45Null() { return IsNull("D45"); }
            public bool IsD46Null() { return IsNull("D46"); }
            public bool IsD47Null() { return IsNull("D47"); }
            public bool IsD48Null() { return IsNull("D48"); }
            public bool IsD49Null() { return IsNull("D49"); }
            public bool IsD54Null() { return IsNull("D54"); }
            public bool IsD55Null() { return IsNull("D55"); }
            public bool IsD56Null() { return IsNull("D56"); }
            public bool IsD57Null() { return IsNull("D57"); }
            public bool IsD59Null() { return IsNull("D59"); }
            public bool IsD61Null() { return IsNull("D61"); }
            public bool IsD62Null() { return IsNull("D62"); }
            public bool IsD63Null() { return IsNull("D63"); }
            public bool IsD64Null() { return IsNull("D64"); }
            public bool IsD71Null() { return IsNull("D71"); }
            public bool IsD72Null() { return IsNull("D72"); }
            public bool IsD81Null() { return IsNull("D81"); }
            public bool IsD82Null() { return IsNull("D82"); }
            public bool IsD83Null() { return IsNull("D83"); }
            public bool IsD84Null() { return IsNull("D84"); }
            public bool IsD85Null() { return IsNull("D85"); }
            public bool IsD86Null() { return IsNull("D86"); }
            public bool IsD87Null() { return IsNull("D87"); }
            public bool IsD88Null() { return IsNull("D88"); }
            public bool IsD91Null() { return IsNull("D91"); }
            public bool IsClientListingNihilNull() { return IsNull("ClientListingNihil"); }
            public bool IsTerugbetalingNull() { return IsNull("Terugbetaling"); }
            public bool IsBetaalformulierenNull() { return IsNull("Betaalformulieren"); }
        }
    }
}

namespace Dordarel.OleDbData.BTWaangifteDataSetTableAdapters
{
    /// <summary>
    /// Everything comes from the base: Fill reads all filers ordered by AangeverID, and Update
    /// writes LaatsteAangifteBestand keyed by AangeverID.
    /// </summary>
    public class AangeverTableAdapter : AangeverTableAdapterBase<BTWaangifteDataSet.AangeverDataTable>
    {
    }

    public class BTWaangifteTableAdapter : PeriodeTableAdapterBase<BTWaangifteDataSet.BTWaangifteDataTable>
    {
        /// <summary>
        /// The table name builds both queries: the select uses "WHERE AangeverID = ? AND
        /// BTWaangifteID BETWEEN ? AND ?", and the update uses "SET Verwerkt = ? WHERE
        /// BTWaangifteID = ?", with the ? placeholders bound by position.
        /// </summary>
        public BTWaangifteTableAdapter() : base("BTWaangifte")
        {
        }
    }
}
