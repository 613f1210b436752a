using System.Data;
using System.Data.Common;
using HgComun.Pers;
using HgComun.Bo;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    /// <summary>
    /// Objeto de persistencia de inventarios físicos.
    /// </summary>
    public class HgPersInvsFisicos : HgPers
    {
        /// <summary>
        /// Query para devolver el listado de inventarios físicos sin cancelar.
        /// </summary>
        public const string cSelectInventariosFisicosSinCancelar =
            "select A.DOCTO_INVFIS_ID, A.FECHA, A.FOLIO, " +
            "A.ALMACEN_ID, B.NOMBRE AS ALMACEN_NOMBRE, " +
            "A.DESCRIPCION, A.APLICADO " +
            "from DOCTOS_INVFIS A " +
            "left join ALMACENES B on A.ALMACEN_ID = B.ALMACEN_ID " +
            "where A.CANCELADO = 'N' " +
            "order by A.FECHA DESC, A.FOLIO DESC";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connBd"></param>
        public HgPersInvsFisicos(DbConnection connBd) : base(connBd) { }

        #region METODOS PUBLICOS
        /// <summary>
        /// Devuelve la tabla con los datos de los inventarios físicos que no han sido cancelados.
        /// </summary>
        /// <returns></returns>
        public DataTable GetInventarioFisicosSinAplicar()
        {
            // Despite its name this returns every count not cancelled, applied ones included;
            // APLICADO is returned so the caller can tell them apart.
            try
            {
                _connBd.Open();
                DbTransaction vTransRc = StartTransactionReadCommited(_connBd);

                try
                {                    
                    DbCommand vCmd = CrearComandoTexto(_connBd, cSelectInventariosFisicosSinCancelar, vTransRc);

                    // Ejecuta el comando
                    DbDataReader dr = vCmd.ExecuteReader();

                    // Llenado de tabla a través del query.
                    DataTable vTablaInvFisico = new DataTable();
                    // DataTable.Load reads the reader to the end, so the later Close only releases
                    // it. The left join keeps counts whose warehouse is missing, with a null
                    // ALMACEN_NOMBRE. Rows are newest first, with folio breaking ties on the same
                    // date.
                    vTablaInvFisico.Load(dr);

                    dr.Close();
                    vTransRc.Commit();

                    return vTablaInvFisico;
                }
                catch
                {
                    vTransRc.Rollback();
                    throw;
                }
            }
            finally
            {
                _connBd.Close();
            }
        }
        #endregion
    }
}
