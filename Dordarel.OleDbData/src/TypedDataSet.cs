using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;

namespace Dordarel.OleDbData
{
    #region -- Tables --

    /// <summary>
    /// Common part of the typed DataTables: the columns and the row type.
    /// </summary>
    public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected TypedTable(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>
        /// Adds the columns named in kolommen, separated by spaces, all of the given type.
        /// </summary>
        protected void AddColumns(Type type, string kolommen)
        {
            foreach (string kolom in kolommen.Split(' '))
                Columns.Add(kolom, type);
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        /// <summary>
        /// Calls the row type's constructor that takes the DataRowBuilder.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }
    }

    /// <summary>
    /// The filer table, the same in both databases.
    /// </summary>
    public abstract class AangeverTable<TRow> : TypedTable<TRow> where TRow : DataRow
    {
        protected AangeverTable() : base("Aangever")
        {
            AddColumns(typeof(int), "AangeverID");
            AddColumns(typeof(string), "BTWnr_aangever Naam Adres Postnr Gemeente eMail Telefoonnr LaatsteAangifteBestand");
        }
    }

    /// <summary>
    /// The columns that a VAT return and an intralisting share; the id column is the table name
    /// followed by ID.
    /// </summary>
    public abstract class PeriodeTable<TRow> : TypedTable<TRow> where TRow : DataRow
    {
        protected PeriodeTable(string tableName) : base(tableName)
        {
            AddColumns(typeof(int), tableName + "ID Kwartaal Maand Jaar");
            AddColumns(typeof(string), "BTWnr Naam Adres Postnr Gemeente eMail Telefoonnr ReferentieOntvangstbewijs Comment");
            AddColumns(typeof(bool), "Verwerkt");
        }
    }

    #endregion

    #region -- Rows --

    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// As the designer does it: a DBNull value throws StrongTypingException.
        /// </summary>
        protected T Get<T>(string kolom)
        {
            try
            {
                return (T)this[kolom];
            }
            catch (InvalidCastException e)
            {
                throw new StrongTypingException("The value for column '" + kolom + "' in table '" + Table.TableName + "' is DBNull.", e);
            }
        }

        /// <summary>
        /// Reads DBNull as null.
        /// </summary>
        protected string GetOrNull(string kolom)
        {
            return IsNull(kolom) ? null : (string)this[kolom];
        }
    }

    /// <summary>
    /// The name and address columns that a filer, a VAT return and an intralisting share.
    /// </summary>
    public abstract class AdresRow : TypedRow
    {
        protected AdresRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string Naam { get { return Get<string>("Naam"); } }
        public string Adres { get { return Get<string>("Adres"); } }
        public string Postnr { get { return Get<string>("Postnr"); } }
        public string Gemeente { get { return Get<string>("Gemeente"); } }
        public string eMail { get { return Get<string>("eMail"); } }
        public string Telefoonnr { get { return Get<string>("Telefoonnr"); } }
    }

    public abstract class AangeverRowBase : AdresRow
    {
        protected AangeverRowBase(DataRowBuilder builder) : base(builder)
        {
        }

        public int AangeverID { get { return Get<int>("AangeverID"); } }
        public string BTWnr_aangever { get { return GetOrNull("BTWnr_aangever"); } }
        public string LaatsteAangifteBestand
        {
            get { return GetOrNull("LaatsteAangifteBestand"); }
            set { this["LaatsteAangifteBestand"] = value; }
        }
    }

    public abstract class PeriodeRow : AdresRow
    {
        protected PeriodeRow(DataRowBuilder builder) : base(builder)
        {
        }

        public string BTWnr { get { return Get<string>("BTWnr"); } }
        public string ReferentieOntvangstbewijs { get { return Get<string>("ReferentieOntvangstbewijs"); } }
        public int Kwartaal { get { return Get<int>("Kwartaal"); } }
        public int Maand { get { return Get<int>("Maand"); } }
        public int Jaar { get { return Get<int>("Jaar"); } }
        public string Comment { get { return GetOrNull("Comment"); } }
        public bool Verwerkt
        {
            get { return Get<bool>("Verwerkt"); }
            set { this["Verwerkt"] = value; }
        }

        public bool IsNaamNull() { return IsNull("Naam"); }
        public bool IsAdresNull() { return IsNull("Adres"); }
        public bool IsPostnrNull() { return IsNull("Postnr"); }
        public bool IsGemeenteNull() { return IsNull("Gemeente"); }
        public bool IseMailNull() { return IsNull("eMail"); }
        public bool IsTelefoonnrNull() { return IsNull("Telefoonnr"); }
        public bool IsReferentieOntvangstbewijsNull() { return IsNull("ReferentieOntvangstbewijs"); }
        public bool IsKwartaalNull() { return IsNull("Kwartaal"); }
        public bool IsMaandNull() { return IsNull("Maand"); }
        public bool IsJaarNull() { return IsNull("Jaar"); }
    }

    #endregion

    #region -- TableAdapters --

    /// <summary>
    /// Common part of the TableAdapters: an OleDbDataAdapter whose commands bind their ?
    /// parameters in order.
    /// </summary>
    public abstract class TableAdapterBase : System.ComponentModel.Component
    {
        private OleDbDataAdapter adapter = new OleDbDataAdapter();
        private string selectCommandText;

        /// <param name="selectCommandText">SELECT … FROM …, to which each Fill adds the rest of its query.</param>
        /// <param name="updateCommandText">UPDATE … SET … WHERE, with one ? for each of updateColumns.</param>
        internal TableAdapterBase(string selectCommandText, string updateCommandText, params string[] updateColumns)
        {
            OleDbConnection connection = new OleDbConnection();
            this.selectCommandText = selectCommandText;
            adapter.SelectCommand = new OleDbCommand(selectCommandText, connection);
            adapter.UpdateCommand = new OleDbCommand(updateCommandText, connection);
            foreach (string kolom in updateColumns)
                adapter.UpdateCommand.Parameters.Add(new OleDbParameter(kolom, OleDbType.VarWChar, kolom));
        }

        internal OleDbConnection Connection
        {
            get { return adapter.SelectCommand.Connection; }
        }

        public bool ClearBeforeFill { get; set; }

        internal int Fill(DataTable dataTable, string where, params object[] values)
        {
            adapter.SelectCommand.CommandText = selectCommandText + where;
            adapter.SelectCommand.Parameters.Clear();
            foreach (object value in values)
                adapter.SelectCommand.Parameters.Add(new OleDbParameter(null, OleDbType.Integer, null) { Value = value });
            if (ClearBeforeFill)
                dataTable.Clear();
            return adapter.Fill(dataTable);
        }

        public int Update(DataTable dataTable)
        {
            return adapter.Update(dataTable);
        }
    }

    /// <summary>
    /// Fill = all filers; Update stores LaatsteAangifteBestand.
    /// </summary>
    public abstract class AangeverTableAdapterBase<TTable> : TableAdapterBase where TTable : DataTable
    {
        internal AangeverTableAdapterBase() : base("SELECT * FROM Aangever", "UPDATE Aangever SET LaatsteAangifteBestand = ? WHERE AangeverID = ?", "LaatsteAangifteBestand", "AangeverID")
        {
        }

        public int Fill(TTable dataTable)
        {
            return Fill(dataTable, " ORDER BY AangeverID");
        }
    }

    /// <summary>
    /// FillBy = the rows of one filer whose id lies between begin and end, FillBy2 the same for one
    /// user; Update stores Verwerkt. The id column is the table name followed by ID.
    /// </summary>
    public abstract class PeriodeTableAdapterBase<TTable> : TableAdapterBase where TTable : DataTable
    {
        private string idKolom;

        internal PeriodeTableAdapterBase(string tabel) : base("SELECT * FROM " + tabel + " WHERE AangeverID = ? AND " + tabel + "ID BETWEEN ? AND ?", "UPDATE " + tabel + " SET Verwerkt = ? WHERE " + tabel + "ID = ?", "Verwerkt", tabel + "ID")
        {
            idKolom = tabel + "ID";
        }

        public int FillBy(TTable dataTable, int aangeverID, int beginID, int endID)
        {
            return Fill(dataTable, " ORDER BY " + idKolom, aangeverID, beginID, endID);
        }

        public int FillBy2(TTable dataTable, int aangeverID, int beginID, int endID, int gebruikersID)
        {
            return Fill(dataTable, " AND GebruikersID = ? ORDER BY " + idKolom, aangeverID, beginID, endID, gebruikersID);
        }
    }

    #endregion
}
