/*
 * Reads every price list, ordered by id, into a DataTable through a provider-made data adapter.
 */
using System;
using System.Linq;
using HgComun.Pers;
using HgComun.Conversiones;
using System.Data.Common;
using System.Data;

namespace VelvaLin
{
    public class HgPersListaPrecios:HgPers
    {
        public const String cSelectListas = "select * from precios_empresa a order by a.precio_empresa_id";
        public HgPersListaPrecios(DbConnection connBd):base(connBd)
        {
        }
        public DataTable GetListasPrecios()
        {
            DataTable dt = new DataTable();
            try
            {
                _connBd.Open();
                DbCommand cmd = _connBd.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cSelectListas;
                // The adapter reuses the connection opened above, so Fill leaves it open for the
                // finally block to close.
                DbDataAdapter adap = DbProvFact.CreateDataAdapter();
                adap.SelectCommand = cmd;
                adap.Fill(dt);
                return dt;
            }
            finally
            {
                // Runs after the table is returned, closing the connection even when the query
                // fails.
                _connBd.Close();
            }
        }
    }
}
