/*
 * Reads warehouse data over the connection given to the constructor: a list of all warehouses, one
 * warehouse by id, and the stock of an article in a warehouse at a date. Each method opens the
 * shared connection itself, runs one command and closes the connection in a finally block, so the
 * connection must be closed when any of them is called.
 */
using System;
using System.Linq;
using HgComun.Pers;
using HgComun.Bo;
using System.Data.Common;
using HgComun.Conversiones;
using System.Data;
using System.Linq.Expressions;

namespace HgMspInventarios
{
    public class HgPersAlmacen : HgPers
    {
        // funcion existencias y mostrar nombre de el almacen
        public const string cSelectListAlm = @"select a.almacen_id, a.nombre, a.nombre_abrev from almacenes a order by a.nombre";

        public const string cSelect = "select * from almacenes a where a.almacen_id = @almacen_id";

        /// <summary>
        /// The fourth argument to exival_art is fixed; only the article, warehouse and date change
        /// per call.
        /// </summary>
        public const string cSelectExistencia =
@"select * from exival_art(@IdArt, @IdAlm, @Fecha, 'S')";

        public HgPersAlmacen(DbConnection connBd)
            : base(connBd)
        {
        }

        /// <summary>
        /// Returns one row per warehouse with its id, name and short name, sorted by name; an empty
        /// table means there are no warehouses.
        /// </summary>
        public DataTable GetAlmacenes()
        {
            DataTable lDt = new DataTable();

            try
            {
                _connBd.Open();

                DbCommand lCmm = _connBd.CreateCommand();
                lCmm.CommandType = CommandType.Text;
                lCmm.CommandText = cSelectListAlm;

                DbDataAdapter lAd = DbProvFact.CreateDataAdapter();
                lAd.SelectCommand = lCmm;
                lAd.Fill(lDt);

                return lDt;
            }
            finally
            {
                _connBd.Close();
            }

        }

        /// <summary>
        /// Fills only Id and Nombre of a new HgBoAlmacen; when no row matches, the object comes
        /// back with Id 0.
        /// </summary>
        public override HgBo Recuperar(int pId)
        {
            HgBoAlmacen bo = new HgBoAlmacen();

            try
            {

                _connBd.Open();

                DbCommand cmm = CrearComandoTexto(_connBd, cSelect, null);
                SetParametro(cmm, "@almacen_id", pId);

                DbDataReader rdr = cmm.ExecuteReader();

                if (rdr.Read())
                {

                    bo.Id = pId;
                    bo.Nombre = rdr["nombre"].ToString();

                }
                else
                {
                    bo.Id = 0;
                }
            }
            finally
            {
                _connBd.Close();
            }

            return bo;
        }

        /// <summary>
        /// Reads the existencia column of the first row returned for the article, warehouse and
        /// date; when no row comes back the stock is 0.
        /// </summary>
        public double GetExistenciaArtAlmacen(int idAlmacen, int idArticulo, DateTime fecha)
        {
            try
            {
                _connBd.Open();

                double existencia;
                DbCommand cmm = CrearComandoSP(_connBd, cSelectExistencia, null);
                SetParametro(cmm, "@IdArt", idArticulo);
                SetParametro(cmm, "@IdAlm", idAlmacen);
                SetParametro(cmm, "@Fecha", fecha);

                DbDataReader rdr = cmm.ExecuteReader();
                if (rdr.Read())
                {
                    // The value is turned into its string form before parsing, so that text must
                    // be a number in the current culture's format.
                    existencia = double.Parse(rdr["existencia"].ToString());
                }
                else
                {
                    existencia = 0;
                }
                return existencia;
            }
            finally
            {
                _connBd.Close();
            }
        }
    }
}
