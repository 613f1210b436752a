/*
 * Looks up a registry value by name on the connection given to the constructor. It opens the
 * connection for the query and closes it in finally, even when the query fails.
 */
using System.Data.Common;

namespace HgComun.Pers
{
    public class HgPersRegistryEmpresa : HgPers
    {
        const string cSelectPorNombre = "select elemento_id, nombre, valor from registry where nombre like @nombre";

        public HgPersRegistryEmpresa(DbConnection connBd) : base(connBd) { }

        public string GetValorRegistry(string nombre)
        {
            string valor = null;

            try
            {
                _connBd.Open();                

                DbCommand comando = this.CrearComandoTexto(_connBd, cSelectPorNombre, null);
                // The name is matched with LIKE, so any wildcards in it apply; only the first row
                // read is used, and null is returned when no row matches.
                this.SetParametro(comando, "@nombre", nombre);

                DbDataReader reader = comando.ExecuteReader();

                if (reader.Read())
                    valor = reader["valor"].ToString(); 

                return valor;
            }
            finally
            {
                _connBd.Close();
            }
        }
    }
}
