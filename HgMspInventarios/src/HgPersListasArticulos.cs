/*
 * Lists articles whose ES_ALMACENABLE is 'S' and whose ESTATUS is not 'B', sorted by name, as one
 * row per article key with the article id, key, name and PRECIO1. An article with several keys
 * appears once per key, and an article with no key does not appear at all. Because of the left
 * join, PRECIO1 is empty when PRECIOS_ART has no row for the article.
 */
using System.Data;
using System.Data.Common;
using HgComun.Pers;

namespace HgMspInventarios
{
    public class HgPersListasArticulos : HgPers
    {
        public const string cSelectArticulosBaseConteo = @" SELECT A.ARTICULO_ID
, CA.CLAVE_ARTICULO
, A.NOMBRE
, PA.PRECIO1
FROM CLAVES_ARTICULOS CA 
JOIN ARTICULOS A ON CA.ARTICULO_ID = A.ARTICULO_ID
LEFT JOIN PRECIOS_ART(A.ARTICULO_ID, 'S', @PRECIO_ID, 0, 0, 0, 0) PA ON A.ARTICULO_ID = PA.ARTICULO_ID
WHERE A.ES_ALMACENABLE = 'S' AND A.ESTATUS <> 'B'
ORDER BY A.NOMBRE  
";

        public HgPersListasArticulos(DbConnection connBd)
            : base(connBd)
        {
        }

        public DataTable GetArticulosBaseConteo(int pId)
        {
            DataSet datos = new DataSet();
            datos.DataSetName = "Articulos";

            try
            {
                _connBd.Open();

                DbCommand cmm = _connBd.CreateCommand();
                cmm.CommandType = CommandType.Text;
                cmm.CommandText = cSelectArticulosBaseConteo;
                SetParametro(cmm, "@PRECIO_ID", pId);

                DbDataAdapter ad = DbProvFact.CreateDataAdapter();
                ad.SelectCommand = cmm;
                ad.Fill(datos);
                datos.Tables[0].TableName = "Articulo";

                return datos.Tables[0];

            }
            finally
            {
                _connBd.Close();
            }
        }

    }
}
