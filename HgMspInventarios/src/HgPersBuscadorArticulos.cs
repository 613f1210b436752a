/*
 * Free-text article search that joins claves_articulos with articulos. It matches texto
 * case-insensitively against either the key or the name and returns articulo_id, clave_articulo
 * and nombre ordered by key. An article with several keys appears once per key.
 */
using System.Linq;
using HgComun.Pers;
using System.Data;
using System.Data.Common;

namespace HgMspInventarios
{
    public class HgPersBuscadorArticulos:HgPers
    {
        public const string cSelect = "select a.articulo_id, a.clave_articulo, b.nombre " +
                                       "from claves_articulos a join articulos b on a.articulo_id = b.articulo_id " +
                                       "where upper(a.clave_articulo) like upper(@texto) or upper(b.nombre) like upper(@texto) " +
                                       "order by a.clave_articulo";

        public HgPersBuscadorArticulos(DbConnection connBd)
            : base(connBd)
        {
        }

        public DataTable Buscar(string texto)
        {
            try
            {
                _connBd.Open();

                try
                {
                    DbCommand objCmd = CrearComandoTexto(_connBd, cSelect, null);
                    // Example: "tor" becomes "%tor%" and matches "TORNILLO" after upper(). An
                    // empty texto becomes "%%" and matches any non-null key or name, and % or _
                    // typed by the user act as wildcards too.
                    SetParametro(objCmd, "@texto", "%" + texto + "%");

                    DbDataReader rs = objCmd.ExecuteReader();
                    DataTable tbl = new DataTable();
                    // Load reads every row into memory before the connection is closed in finally,
                    // so the returned table stays usable afterward.
                    tbl.Load(rs);
                    rs.Close();
                    return tbl;

                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                _connBd.Close();
            }
        }
    }
}
