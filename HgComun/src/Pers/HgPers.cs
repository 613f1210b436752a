using System;
using System.Data;
using System.Data.Common;
using HgComun.Bo;
using HgComun.Conversiones;

namespace HgComun.Pers
{
    /// <summary>
    /// Clase base para los objetos que obtienen datos de la base de datos.
    /// </summary>
    public class HgPers
    {
        /// <summary>
        /// Shared by every method of the instance; each query method opens it and closes it again
        /// in a finally block, so it must be closed between calls.
        /// </summary>
        protected DbConnection _connBd;
        /// <summary>
        /// Static and shared by all instances; nothing in this class reads it.
        /// </summary>
        public static DbProviderFactory DbProvFact { get; set; }

        /// <summary>
        /// Private so that no subclass can be built without a connection; every derived class must
        /// chain to the constructor that takes one.
        /// </summary>
        private HgPers() 
        {
            // Para evitar su inicialización
        }

        /// <summary>
        /// Este método se debe de ejecutar siempre dentro de otra transacción.
        /// </summary>
        /// <param name="pConnBd">Conexión a la base de datos</param>
        /// <returns>Retorna el siguiente valor del generador de Id's</returns>
        protected int GetDoctoId(DbConnection pConnBd, DbTransaction pTrans)
        {
            DbCommand comando = CrearComandoSP(pConnBd, "GEN_DOCTO_ID", pTrans);
            SetParametroRetorno(comando, "DOCTO_ID");
            comando.ExecuteNonQuery();
            return (int)comando.Parameters["DOCTO_ID"].Value;
        }

        /// <summary>
        /// Para usarse con comando de texto
        /// </summary>
        /// <param name="pComando"></param>
        /// <param name="pNombre"></param>
        /// <param name="pValor"></param>
        protected void SetParametro(DbCommand pComando, string pNombre, object pValor)
        {
            DbParameter lParam = pComando.CreateParameter();
            lParam.ParameterName = pNombre;
            lParam.Value = pValor;
            pComando.Parameters.Add(lParam);
        }

        /// <summary>
        /// A parameter with ReturnValue direction is filled only after the command runs, so it is
        /// read after ExecuteNonQuery.
        /// </summary>
        protected void SetParametroRetorno(DbCommand pComando, string pNombre)
        {
            DbParameter lParam = pComando.CreateParameter();
            lParam.ParameterName = pNombre; 
            lParam.Direction = ParameterDirection.ReturnValue;
            pComando.Parameters.Add(lParam);
        }

        protected DbTransaction StartTransactionReadCommited(DbConnection connBd)
        {
            return connBd.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public HgPers(DbConnection connBd)
        {
            _connBd = connBd;
        }

        /// <summary>
        /// When no transaction is given, the command runs outside any transaction.
        /// </summary>
        protected DbCommand CrearComandoTexto(DbConnection pConn, string pQuery, DbTransaction pTrans)
        {
            DbCommand comando = pConn.CreateCommand();
            comando.CommandType = CommandType.Text;
            comando.CommandText = pQuery;

            if (pTrans != null)
                comando.Transaction = pTrans;

            return comando;
        }

        protected DbCommand CrearComandoSP(DbConnection pConn, string pSP, DbTransaction pTrans)
        {
            DbCommand comando = pConn.CreateCommand();
            comando.CommandType = CommandType.StoredProcedure;
            comando.CommandText = pSP;

            if (pTrans != null)
                comando.Transaction = pTrans;

            return comando;
        }

        /// <summary>
        /// The base versions throw; only the subclasses that override them support the operation.
        /// </summary>
        public virtual void Eliminar(int pId)
        {
            throw new Exception("No está implementada la eliminación por Id.");
        }

        public virtual HgBo Recuperar(int pId)
        {
            throw new Exception("No está implementada la recuperación por Id.");
        }

        public virtual HgBo RecuperarPorClave(string pClave)
        {
            throw new Exception("No está implementada la recuperación por Clave.");
        }

        public virtual HgBo RecuperarPorFolio(string pFolio)
        {
            throw new Exception("No está implementada la recuperación por Folio.");
        }

        public virtual void Guardar(HgBo pBo)
        {
            throw new Exception("No está implementado el guardado.");
        }

        /// <summary>
        /// Recupera los datos de creación y modificación la base de datos a un objeto de negocio.
        /// </summary>
        /// <param name="pReader">Objeto de lectura de datos de un queru a la base de datos.</param>
        /// <param name="pBo">Objeto de negocio en el que se guardarán los datos de creación 
        /// y modificación.</param>
        protected void LlenarCreacionModificacion(DbDataReader pReader, HgBo pBo)
        {
            pBo.UsuarioCreador = pReader["USUARIO_CREADOR"].ToString();
            pBo.FechaHoraCreacion = HgDataToStr.StrToDateTime(pReader["FECHA_HORA_CREACION"].ToString());
            pBo.UsuarioAutCreacion = pReader["USUARIO_AUT_CREACION"].ToString();

            pBo.UsuarioUltModif = pReader["USUARIO_ULT_MODIF"].ToString();
            pBo.FechaHoraUltModif = HgDataToStr.StrToDateTime(pReader["FECHA_HORA_ULT_MODIF"].ToString());
            pBo.UsuarioAutModif = pReader["USUARIO_AUT_MODIF"].ToString();
        }

        /// <summary>
        /// Same rule as LlenarCreacionModificacion for the three cancellation columns.
        /// </summary>
        protected void LlenarCancelacion(DbDataReader pReader, HgBoDocto pBoDocto)
        {
            pBoDocto.UsuarioCancelacion = pReader["USUARIO_CANCELACION"].ToString();
            pBoDocto.FechaHoraCancelacion = HgDataToStr.StrToDateTime(pReader["FECHA_HORA_CANCELACION"].ToString());
            pBoDocto.UsuarioAutCancelacion = pReader["USUARIO_AUT_CANCELACION"].ToString();
        }
    }
}
