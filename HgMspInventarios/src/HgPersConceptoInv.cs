/*
 * Reads inventory concepts from conceptos_in in the company database. GetConceptosInv returns
 * every row ordered by name as a DataTable, and Recuperar maps one row by id into an
 * HgBoConceptoInv. RecuperarPorIdInterno finds the id for an internal code and delegates to
 * Recuperar. AplicarInvFisico relies on the Id 0 result to detect a missing concept, and each
 * method closes the shared connection in finally.
 */
using System.Linq;
using HgComun.Pers;
using System.Data.Common;
using HgComun.Bo;
using System.Data;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    public class HgPersConceptoInv:HgPers
    {
        public const string cSelectList = "select * from conceptos_in a order by a.nombre";
        public const string cSelect = "select * from conceptos_in a where a.concepto_in_id = @id";
        public const string cSelectConceptoInterno = "select * from conceptos_in where id_interno = @IdInterno";

        public HgPersConceptoInv(DbConnection connBd)
            : base(connBd)
        {
        }

        public DataTable GetConceptosInv()
        {
            DataTable tblResultados = new DataTable();

            try
            {
                _connBd.Open();
                DbCommand objDbCommand = _connBd.CreateCommand();
                objDbCommand.CommandType = CommandType.Text;
                objDbCommand.CommandText = cSelectList;
                // DbProvFact supplies an adapter for the current provider; Fill loads all rows
                // while the connection is open, so the table remains valid after Close.
                DbDataAdapter objDbDataAdapter = DbProvFact.CreateDataAdapter();
                objDbDataAdapter.SelectCommand = objDbCommand;
                objDbDataAdapter.Fill(tblResultados);
                return tblResultados;

            }
            finally
            {
                _connBd.Close();
            }
        }

        public override HgBo Recuperar(int pId)
        {
            HgBoConceptoInv bo = new HgBoConceptoInv();
            try
            {
                _connBd.Open();
                DbCommand objCmd = CrearComandoTexto(_connBd, cSelect, null);
                SetParametro(objCmd, "@id", pId);

                DbDataReader rs = objCmd.ExecuteReader();
                if (rs.Read())
                {
                    // Id comes from pId, and every column is read through ToString before
                    // conversion.
                    bo.Id = pId;
                    bo.Nombre = rs["nombre"].ToString();
                    // folio_autom and es_predef are converted from their text with
                    // HgDataToStr.StrToBool; tipo_calculo is kept as raw text, which
                    // AplicarInvFisico compares with "C".
                    bo.FolioAutom = HgDataToStr.StrToBool(rs["folio_autom"].ToString());
                    bo.SigFolio = rs["sig_folio"].ToString();
                    bo.Naturaleza = rs["naturaleza"].ToString();
                    bo.EsPredef = HgDataToStr.StrToBool(rs["es_predef"].ToString());
                    bo.IdInterno = rs["id_interno"].ToString();
                    bo.TipoCalculoCosto = rs["tipo_calculo"].ToString();
                    bo.CuentaContable = rs["cuenta_contable"].ToString();
                }
                else
                {
                    //No se localizó. Devolvemos objeto vacío.
                    bo.Id = 0;

                }
            }
            finally
            {
                _connBd.Close();
            }
            return bo;
        }

        public HgBo RecuperarPorIdInterno(string idInterno)
        {
            int conceptoId = 0;
            try
            {
                _connBd.Open();
                DbCommand objCmd = CrearComandoTexto(_connBd, cSelectConceptoInterno, null);
                SetParametro(objCmd, "@IdInterno", idInterno);

                DbDataReader rs = objCmd.ExecuteReader();
                if (rs.Read())
                {
                    // If id_interno repeats, only the first row read is used.
                    conceptoId = int.Parse(rs["concepto_in_id"].ToString());
                }
                else
                {
                    //No se localizó. Devolvemos objeto vacío.
                    conceptoId = 0;
                }
            }
            finally
            {
                _connBd.Close();
            }
            // This is a second round trip, because Recuperar reopens the connection; with no match
            // it queries id 0 and the result has Id 0.
            return Recuperar(conceptoId);

        }

    }
}
