/*
 * A typed DataSet holding one table, Conteo, with six columns: article id, key, name, counted
 * quantity, timestamp and user. The table overrides NewRowFromBuilder, so every row it creates is
 * a ConteoRow, which exposes each column as a typed property. Because the schema is fixed in the
 * constructors, ReadXml and WriteXml map XML elements to these columns by name.
 */
using System;
using System.Data;

namespace HgMspInventarios.InvFisico
{
    /// <summary>
    /// Data set tipado de los conteos capturados: la tabla Conteo, que se guarda y se lee de los
    /// archivos XML de cada usuario.
    /// </summary>
    public class DataSetConteo : DataSet
    {
        /// <summary>
        /// Set once in the constructor. It is the same instance that is added to Tables, so ReadXml
        /// fills it directly.
        /// </summary>
        public ConteoDataTable Conteo { get; private set; }

        public DataSetConteo()
        {
            // DataSetName becomes the root element name when the set is written with WriteXml.
            DataSetName = "DataSetConteo";
            Conteo = new ConteoDataTable();
            Tables.Add(Conteo);
        }

        public class ConteoDataTable : TypedTableBase<ConteoRow>
        {
            public ConteoDataTable()
            {
                // Each row is written as a "Conteo" element, and ReadXml matches elements to this
                // table by that name.
                TableName = "Conteo";
                Columns.Add("ArtId", typeof(int));
                Columns.Add("ArtClave", typeof(string));
                Columns.Add("ArtNombre", typeof(string));
                Columns.Add("Conteo", typeof(double));
                Columns.Add("FechaHora", typeof(DateTime));
                Columns.Add("Usuario", typeof(string));
            }

            public ConteoRow NewConteoRow()
            {
                // The cast holds because NewRowFromBuilder below always builds a ConteoRow. The
                // new row is detached until AddConteoRow adds it.
                return (ConteoRow)NewRow();
            }

            public void AddConteoRow(ConteoRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(ConteoRow);
            }

            /// <summary>
            /// Without this override, NewRow would return a plain DataRow, and the casts in
            /// NewConteoRow and in enumeration would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ConteoRow(builder);
            }
        }

        public class ConteoRow : DataRow
        {
            internal ConteoRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Each getter casts the stored value directly, so reading a column that holds DBNull
            /// throws InvalidCastException.
            /// </summary>
            public int ArtId { get { return (int)this["ArtId"]; } set { this["ArtId"] = value; } }
            public string ArtClave { get { return (string)this["ArtClave"]; } set { this["ArtClave"] = value; } }
            public string ArtNombre { get { return (string)this["ArtNombre"]; } set { this["ArtNombre"] = value; } }
            public double Conteo { get { return (double)this["Conteo"]; } set { this["Conteo"] = value; } }
            public DateTime FechaHora { get { return (DateTime)this["FechaHora"]; } set { this["FechaHora"] = value; } }
            public string Usuario { get { return (string)this["Usuario"]; } set { this["Usuario"] = value; } }
        }
    }
}
