// Stand-in for System.Data.OleDb and the Jet engine, which Mono lacks (its OleDb throws
// NotImplementedException): only the members the TableAdapters call, handing on to
// Microsoft.Data.Sqlite. The .mdb files are SQLite files made from the shipped schema scripts.
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    internal enum OleDbType { Integer, VarWChar }

    internal class OleDbConnection
    {
        public string ConnectionString { get; set; }

        /// <summary>
        /// Opens the existing file named by Data Source=; a missing file is an error, as with Jet.
        /// Unpooled, so a relative Data Source is found from the working folder of each Open.
        /// </summary>
        internal SqliteConnection Open()
        {
            string dataSource = null;
            foreach (string deel in ConnectionString.Split(';'))
                if (deel.Trim().StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
                    dataSource = deel.Trim().Substring("Data Source=".Length);
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dataSource, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }
    }

    internal class OleDbParameter
    {
        public OleDbParameter(string name, OleDbType type, string sourceColumn)
        {
            SourceColumn = sourceColumn;
        }

        public object Value { get; set; }
        public string SourceColumn { get; set; }
    }

    internal class OleDbCommand
    {
        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
            Parameters = new List<OleDbParameter>();
        }

        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
        public List<OleDbParameter> Parameters { get; private set; }

        /// <summary>
        /// Binds the ? parameters by position: the n-th ? becomes @pn.
        /// </summary>
        internal SqliteCommand Prepare(SqliteConnection connection)
        {
            SqliteCommand command = connection.CreateCommand();
            StringBuilder sql = new StringBuilder();
            int n = 0;
            foreach (char c in CommandText)
            {
                if (c != '?')
                    sql.Append(c);
                else
                {
                    sql.Append("@p").Append(n);
                    command.Parameters.AddWithValue("@p" + n, Parameters[n].Value ?? DBNull.Value);
                    n++;
                }
            }
            command.CommandText = sql.ToString();
            return command;
        }
    }

    internal class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand { get; set; }
        public OleDbCommand UpdateCommand { get; set; }

        /// <summary>
        /// Adds a row for each record; columns the table does not hold are left out.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            int count = 0;
            using (SqliteConnection connection = SelectCommand.Connection.Open())
            using (SqliteDataReader reader = SelectCommand.Prepare(connection).ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow row = dataTable.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (dataTable.Columns.Contains(reader.GetName(i)))
                            row[reader.GetName(i)] = reader.GetValue(i);
                    dataTable.Rows.Add(row);
                    count++;
                }
            }
            dataTable.AcceptChanges();
            return count;
        }

        /// <summary>
        /// Runs UpdateCommand for each changed row, its parameters taken from their source columns.
        /// </summary>
        public int Update(DataTable dataTable)
        {
            int count = 0;
            using (SqliteConnection connection = UpdateCommand.Connection.Open())
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    if (row.RowState != DataRowState.Modified)
                        continue;
                    foreach (OleDbParameter parameter in UpdateCommand.Parameters)
                        parameter.Value = row[parameter.SourceColumn];
                    count += UpdateCommand.Prepare(connection).ExecuteNonQuery();
                }
            }
            dataTable.AcceptChanges();
            return count;
        }
    }
}
