/*
 * Reads branches from the sucursales table in the company database. GetSucursales returns id, name
 * and short name of every branch ordered by name, for lists. Recuperar loads one branch by id into
 * an HgBoAlmacen carrying only Id and Nombre, and gives Id 0 when the id is missing. Each method
 * opens the shared connection and closes it in finally.
 */
using System.Linq;
using HgComun.Pers;
using System.Data;
using System.Data.Common;
using HgComun.Bo;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    public class HgPersSucursal : HgPers
    {
        public const string cSelectList = "select a.sucursal_id, a.nombre, a.nombre_abrev from sucursales a order by a.nombre";
        public const string cSelect = "select * from sucursales a where a.sucursal_id = @sucursal_id";

        public HgPersSucursal(DbConnection connBd)
            : base(connBd)
        {
        }

        public DataTable GetSucursales()
        {
            DataTable tblResultados = new DataTable();

            try
            {
                _connBd.Open();
                DbCommand objDbCommand = _connBd.CreateCommand();
                objDbCommand.CommandType = CommandType.Text;
                objDbCommand.CommandText = cSelectList;
                // Fill reads all rows before the connection is closed in finally, so the returned
                // table is detached from the database.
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
            // Callers must cast the HgBo result to HgBoAlmacen to reach Nombre.
            HgBoAlmacen bo = new HgBoAlmacen();
            try
            {
                _connBd.Open();
                DbCommand objCmd = CrearComandoTexto(_connBd, cSelect, null);
                SetParametro(objCmd, "@sucursal_id", pId);

                DbDataReader rs = objCmd.ExecuteReader();
                if (rs.Read())
                {
                    // Id is taken from pId, so a found row always reports the id that was
                    // requested.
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

    }
}
