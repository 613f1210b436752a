/*
 * Loads an article into an HgBoArt either by id or by a key resolved through claves_articulos. The
 * key lookup queries for the id, closes the shared connection, then passes that id to Recuperar,
 * which reopens it. A missing row yields an article with Id 0, not null.
 */
using System;
using System.Linq;
using HgComun.Pers;
using System.Data.Common;
using HgComun.Conversiones;
using HgComun.Bo;
using System.Data;

namespace VelvaLin
{
    public class HgPersArt:HgPers
    {
        public const String cSelectArt = "select * from articulos a where a.articulo_id = @articulo_id";
        public const String cBuscarPorClave = "select a.articulo_id from claves_articulos a where a.clave_articulo = @clave_art";
        public HgPersArt(DbConnection connBd) : base(connBd)
        {
        }
        
        public override HgBo Recuperar(int pId)
        {
            HgBoArt boArt = new HgBoArt();
            try{
                _connBd.Open();
                DbCommand cmd = CrearComandoTexto(_connBd, cSelectArt, null);
                SetParametro(cmd, "@articulo_id", pId);
                DbDataReader dr = cmd.ExecuteReader();
                if (dr.Read()){
                    boArt.Id = pId;
                    boArt.Nombre = dr["nombre"].ToString();
                    boArt.EsAlmacenable = HgDataToStr.StrToBool(dr["es_almacenable"].ToString());
                }
                else{
                    // No matching row: the name and flag keep their defaults, and Id 0 tells
                    // callers nothing was found.
                    boArt.Id = 0;
                }
            }
            finally
            {
                // Closing here, even on failure, lets the next call on the shared connection open
                // it again.
                _connBd.Close();
            }
            return boArt;
        }

        public override HgBo RecuperarPorClave(string pClave)
        {
            Int32 id;
            try
            {
                _connBd.Open();
                DbCommand cmd = _connBd.CreateCommand();
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cBuscarPorClave;
                DbParameter dbParam = cmd.CreateParameter();
                dbParam.ParameterName = "@clave_art";
                dbParam.Value = pClave;
                cmd.Parameters.Add(dbParam);
                DbDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    id = int.Parse(dr["articulo_id"].ToString());
                }
                else{
                    // An unknown key becomes id 0, and Recuperar(0) then returns an article with
                    // Id 0 whether or not a row matches.
                    id = 0;
                }
            }
            finally
            {
                // Must close before Recuperar, which calls Open again on the same connection.
                _connBd.Close();
            }
            return Recuperar(id);
        }
    }
}
