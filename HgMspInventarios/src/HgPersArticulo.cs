/*
 * Reads articles from the company database through the HgPers helpers. Recuperar maps one
 * articulos row, looked up by id, into an HgBoArticulo. RecuperarPorClave first resolves a key in
 * claves_articulos to an articulo_id and then calls Recuperar, so the shared connection is opened
 * and closed twice. Each query opens the connection and closes it in finally.
 */
using System.Linq;
using HgComun.Pers;
using HgComun.Bo;
using System.Data.Common;

namespace HgMspInventarios
{
    public class HgPersArticulo:HgPers
    {
        public const string cSelect = "select * from articulos a where a.articulo_id = @id";
        public const string cSelectClave = "select * from claves_articulos a where a.clave_articulo = @clave";

        public HgPersArticulo(DbConnection connBd)
            : base(connBd)
        {
        }

        public override HgBo Recuperar(int pId)
        {
            HgBoArticulo bo = new HgBoArticulo();
            try
            {
                _connBd.Open();
                DbCommand objCmd = CrearComandoTexto(_connBd, cSelect, null);
                SetParametro(objCmd, "@id", pId);

                DbDataReader rs = objCmd.ExecuteReader();
                if (rs.Read())
                {
                    // Id is copied from pId, not read from the row.
                    bo.Id = pId;
                    bo.Nombre = rs["nombre"].ToString();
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

        public override HgBo RecuperarPorClave(string pClave)
        {
            int id = 0;
            try
            {
                _connBd.Open();
                DbCommand objCmd = CrearComandoTexto(_connBd, cSelectClave, null);
                SetParametro(objCmd, "@clave", pClave);

                DbDataReader rs = objCmd.ExecuteReader();
                if (rs.Read())
                {
                    // The column text is parsed with int.Parse. When the key has no row, id stays
                    // 0 and is still passed to Recuperar, so the result has Id 0 either way.
                    id = int.Parse(rs["articulo_id"].ToString());
                }
            }
            finally
            {
                _connBd.Close();
            }
            return Recuperar(id);
        }
    }
}
