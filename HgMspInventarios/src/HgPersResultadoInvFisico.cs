/*
 * Builds physical-count reports as DataTables from the inherited connection.
 * GetResultadosInvFisico runs one fixed query for a warehouse and date.
 * GetResultadoPreliminarInvFisico picks one of four query texts by costing method and by whether
 * zero-difference rows are kept, then binds the folio. Both methods open the connection and fill a
 * new DataSet named "Inventarios" through a data adapter from DbProvFact. They rename its first
 * table "Resultados", return it, and close the connection in finally, so the caller never handles
 * the connection.
 */
using System;
using HgComun.Bo;
using HgComun.Pers;
using System.Data.Common;
using System.Linq.Expressions;
using System.Data;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    /// <summary>
    /// Physical count reports returned as DataTables for printing or display.
    /// </summary>
    public class HgPersResultadoInvFisico : HgPers
    {
        /// <summary>
        /// The WHERE tests columns of D, so the LEFT JOIN acts as an inner join. An article with no
        /// row from the function has NULL totals, NULL &lt;&gt; 0 is not true, and the article is
        /// dropped, as is one with zero entries and zero exits. Rows sort by exit cost descending,
        /// then entry cost, then name.
        /// </summary>
        public const string cSelectResultados = @" SELECT A.NOMBRE
												, A.UNIDAD_VENTA
												, D.ARTICULO_ID
												, D.TOT_SAL_UNID
												, D.TOT_SAL_COSTO
												, D.TOT_ENT_UNID
												, D.TOT_ENT_COSTO
												, D.EXIS_UNID
									            , D.EXIS_COSTO
                                                FROM ARTICULOS A
                                                 LEFT JOIN RESULT_INVFIS_ARTALM(ARTICULO_ID, @IdAlmacen, @Fecha) D ON(A.ARTICULO_ID = D.ARTICULO_ID)
												 WHERE (D.TOT_ENT_UNID <> 0 OR D.TOT_SAL_UNID <> 0)
                                            ORDER BY D.TOT_SAL_COSTO DESC, D.TOT_ENT_COSTO DESC, A.NOMBRE     
";
        

        /// <summary>
        /// Difference between stock today and the counted units, valued at precio1. Example: stock
        /// 10, counted 7 gives faltante 3, and at price 5 the total is 15; a negative value means
        /// surplus. Rows with no difference are excluded.
        /// </summary>
        public const string cSelectResultadosPreliminaresPrecioLista = @"
SELECT b.clave_articulo
	, d.nombre
	, b.unidades
	, e.existencia
	, e.existencia - b.unidades AS faltante
	, precio1 AS P_imp
	, (e.existencia - b.unidades) * precio1 AS total
FROM doctos_invfis a
JOIN doctos_invfis_det b ON (a.docto_invfis_id = b.docto_invfis_id)
JOIN almacenes c ON (a.almacen_id = c.almacen_id)
JOIN articulos d ON (b.articulo_id = d.articulo_id)
LEFT JOIN exival_art(b.articulo_id, a.almacen_id, current_date, 'N') e ON (b.articulo_id = e.articulo_id)
LEFT JOIN precios_art(b.articulo_id, 'S', 42, 0, 0, 0, 0) f ON f.articulo_id = b.articulo_id
WHERE a.folio = @Folio
	AND (e.existencia - b.unidades) <> 0       
";

        /// <summary>
        /// Same as the filtered list-price query, but with no difference filter. Counted articles
        /// with zero difference are returned too. An article with no stock row from exival_art
        /// comes back with NULL existencia, faltante and total instead of being dropped.
        /// </summary>
        public const string cSelectResultadosPreliminaresPrecioListaIncluirArtsSinDiferencias = @"
SELECT b.clave_articulo
	, d.nombre
	, b.unidades
	, e.existencia
	, e.existencia - b.unidades AS faltante
	, precio1 AS P_imp
	, (e.existencia - b.unidades) * precio1 AS total
FROM doctos_invfis a
JOIN doctos_invfis_det b ON (a.docto_invfis_id = b.docto_invfis_id)
JOIN almacenes c ON (a.almacen_id = c.almacen_id)
JOIN articulos d ON (b.articulo_id = d.articulo_id)
LEFT JOIN exival_art(b.articulo_id, a.almacen_id, current_date, 'N') e ON (b.articulo_id = e.articulo_id)
LEFT JOIN precios_art(b.articulo_id, 'S', 42, 0, 0, 0, 0) f ON f.articulo_id = b.articulo_id
WHERE a.folio = @Folio";

        /// <summary>
        /// Like the list-price version, but valued at the last purchase cost; an article with no
        /// purchases gets cost 0 and total 0 instead of NULL.
        /// </summary>
        public const string cSelectResultadosPreliminaresUltimoCosto = @"
SELECT b.clave_articulo
	, d.nombre
	, b.unidades
	, e.existencia
	, e.existencia - b.unidades AS faltante
	, coalesce(f.costo_ultima_compra, 0) AS P_imp
	, coalesce((e.existencia - b.unidades) * f.costo_ultima_compra, 0) AS total
FROM doctos_invfis a
JOIN doctos_invfis_det b ON (a.docto_invfis_id = b.docto_invfis_id)
JOIN almacenes c ON (a.almacen_id = c.almacen_id)
JOIN articulos d ON (b.articulo_id = d.articulo_id)
LEFT JOIN exival_art(b.articulo_id, a.almacen_id, current_date, 'N') e ON (b.articulo_id = e.articulo_id)
LEFT JOIN get_ultcom_art(b.ARTICULO_ID) f ON b.ARTICULO_ID = f.ARTICULO_ID
WHERE a.folio = @Folio
	AND (e.existencia - b.unidades) <> 0
";
        /// <summary>
        /// Same as the filtered last-cost query, but with no difference filter. An article with no
        /// stock row keeps NULL existencia and faltante, while coalesce turns its total into 0.
        /// </summary>
        public const string cSelectResultadosPreliminaresUltimoCostoIncluirArtsSinDiferencias = @"
SELECT b.clave_articulo
	, d.nombre
	, b.unidades
	, e.existencia
	, e.existencia - b.unidades AS faltante
	, coalesce(f.costo_ultima_compra, 0) AS P_imp
	, coalesce((e.existencia - b.unidades) * f.costo_ultima_compra, 0) AS total
FROM doctos_invfis a
JOIN doctos_invfis_det b ON (a.docto_invfis_id = b.docto_invfis_id)
JOIN almacenes c ON (a.almacen_id = c.almacen_id)
JOIN articulos d ON (b.articulo_id = d.articulo_id)
LEFT JOIN exival_art(b.articulo_id, a.almacen_id, current_date, 'N') e ON (b.articulo_id = e.articulo_id)
LEFT JOIN get_ultcom_art(b.ARTICULO_ID) f ON b.ARTICULO_ID = f.ARTICULO_ID
WHERE a.folio = @Folio
";


        public HgPersResultadoInvFisico(DbConnection connBd)
            : base(connBd)
        {
        }

        public DataTable GetResultadosInvFisico(int idAlmacen, DateTime fecha)
        {
            DataSet datos = new DataSet();
            datos.DataSetName = "Inventarios";

            try
            {
                _connBd.Open();

                // The command is built directly on the connection instead of through
                // CrearComandoTexto, so it runs without any transaction.
                DbCommand cmm = _connBd.CreateCommand();
                cmm.CommandType = CommandType.Text;
                cmm.CommandText = cSelectResultados;
                SetParametro(cmm, "@IdAlmacen", idAlmacen);
                SetParametro(cmm, "@Fecha", fecha);

                DbDataAdapter ad = DbProvFact.CreateDataAdapter();
                ad.SelectCommand = cmm;
                ad.Fill(datos);
                // The single SELECT produces one result set, so Tables[0] is the report table. The
                // fixed name "Resultados" is what consumers of the DataSet see.
                datos.Tables[0].TableName = "Resultados";

                return datos.Tables[0];

            }
            finally
            {
                // Runs after the return value is taken and also when Fill throws, so the
                // connection is closed on every path.
                _connBd.Close();
            }
        }

        /// <summary>
        /// costeo must be "P" for list price or "U" for last cost, and any other value throws. The
        /// flag decides whether rows with zero difference are kept.
        /// </summary>
        public DataTable GetResultadoPreliminarInvFisico(string folio, string costeo, bool incluirArtsSinDiferencias )
        {
            DataSet datos = new DataSet();
            datos.DataSetName = "Inventarios";

            try
            {
                _connBd.Open();

                DbCommand cmm = _connBd.CreateCommand();
                cmm.CommandType = CommandType.Text;

                // The == comparison is ordinal and case-sensitive, so "p" or "u" falls through to
                // the exception.
                if (costeo == "P")
                {
                    // With the flag set, the query without the "<> 0" filter is used. Rows with
                    // zero or NULL difference then also appear.
                    if (incluirArtsSinDiferencias)
                    {
                        cmm.CommandText = cSelectResultadosPreliminaresPrecioListaIncluirArtsSinDiferencias;
                    }
                    else
                    {
                        cmm.CommandText = cSelectResultadosPreliminaresPrecioLista;
                    }
                }
                else if (costeo == "U")
                {
                    if (incluirArtsSinDiferencias)
                    {
                        cmm.CommandText = cSelectResultadosPreliminaresUltimoCostoIncluirArtsSinDiferencias;
                    }
                    else
                    {
                        cmm.CommandText = cSelectResultadosPreliminaresUltimoCosto;
                    }
                }
                else
                {
                    // The connection is already open at this point, and the finally block still
                    // closes it before the exception propagates.
                    throw new ApplicationException("El método de costeo indicado es invalido.");
                }

                // The folio is converted with StrToFolio before the query, because it must match
                // the stored folio format exactly.
                SetParametro(cmm, "@Folio", HgDataToStr.StrToFolio(folio));

                DbDataAdapter ad = DbProvFact.CreateDataAdapter();
                ad.SelectCommand = cmm;
                ad.Fill(datos);
                datos.Tables[0].TableName = "Resultados";

                return datos.Tables[0];

            }
            finally
            {
                _connBd.Close();
            }
        }
    }
}
