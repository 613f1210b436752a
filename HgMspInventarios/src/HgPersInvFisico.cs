/*
 * Stores and reads physical inventory documents, which are a DOCTOS_INVFIS header plus
 * DOCTOS_INVFIS_DET lines, using SQL text commands built with the base class helpers. Guardar
 * replaces a document in one transaction: it deletes the old lines and header, reserves a folio
 * from the branch counter and a new id when needed, then inserts the header and the lines again.
 * Recuperar loads the header and lines from one joined query, and RecuperarPorFolio first finds
 * the id by folio and then delegates to Recuperar. UpatePartidaUnidades changes one line's units,
 * and AplicaInvFisico marks the document applied and links its lines to entry and exit inventory
 * lines. Each public method opens and closes the shared _connBd itself.
 */
using System;
using System.Data.Common;
using HgComun.Pers;
using HgComun.Bo;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    /// <summary>
    /// Inherits _connBd and the helpers CrearComandoTexto, SetParametro,
    /// StartTransactionReadCommited and GetDoctoId from HgPers.
    /// </summary>
    public class HgPersInvFisico: HgPers
    {
        #region METODOS CONSTANTE
        #region SELECT
        /// <summary>
        /// Reads the series and current counter for physical inventory documents of one branch.
        /// GetFolioInvFis uses only the first row returned.
        /// </summary>
        public const string cSelectFolioInvFis = "select serie, consecutivo from FOLIOS_VENTAS where sistema = 'IN' and tipo_docto = 'I' and sucursal_id = @SUCURSAL_ID";
        
        /// <summary>
        /// Writes back the incremented counter. It runs right after the select, inside the same
        /// transaction, so the read and the increment commit or roll back together.
        /// </summary>
        public const string cUpdateFolioInvFis = "update FOLIOS_VENTAS set consecutivo = @CONSECUTIVO where sistema = 'IN' and tipo_docto = 'I' and sucursal_id = @SUCURSAL_ID";

        public const string cInsertInvFis = "insert into DOCTOS_INVFIS (DOCTO_INVFIS_ID, ALMACEN_ID, SUCURSAL_ID, FOLIO, FECHA, CANCELADO, APLICADO, DESCRIPCION,USUARIO_CREADOR, FECHA_HORA_CREACION, USUARIO_ULT_MODIF, FECHA_HORA_ULT_MODIF) " +
                                        "VALUES (@DOCTO_INVFIS_ID, @ALMACEN_ID, @SUCURSAL_ID, @FOLIO, @FECHA, @CANCELADO, @APLICADO, @DESCRIPCION,@USUARIO_CREADOR, @FECHA_HORA_CREACION, @USUARIO_ULT_MODIF, @FECHA_HORA_ULT_MODIF) ";
        
        public const string cInsertInvFisDet = "insert into DOCTOS_INVFIS_DET (DOCTO_INVFIS_DET_ID, DOCTO_INVFIS_ID, CLAVE_ARTICULO, ARTICULO_ID, UNIDADES) " +
                                            "VALUES (@DOCTO_INVFIS_DET_ID, @DOCTO_INVFIS_ID, @CLAVE_ARTICULO, @ARTICULO_ID, @UNIDADES)";

        /// <summary>
        /// These are inner joins, so a document with no lines, or with lines whose article is
        /// missing from ARTICULOS, returns no rows.
        /// </summary>
        public const string cSelectInvFisico = "SELECT A.*, B.*, C.NOMBRE AS ART_NOMBRE " +
                                       "FROM DOCTOS_INVFIS A " +
                                       "JOIN DOCTOS_INVFIS_DET B ON A.DOCTO_INVFIS_ID = B.DOCTO_INVFIS_ID " +
                                       "JOIN ARTICULOS C ON B.ARTICULO_ID = C.ARTICULO_ID " +
                                       "WHERE A.DOCTO_INVFIS_ID = @DOCTO_INVFIS_ID";

        /// <summary>
        /// Filters only on folio, not on branch; RecuperarPorFolio keeps just the first row.
        /// </summary>
        public const string cBuscarPorFolio = "SELECT A.DOCTO_INVFIS_ID " +
                                              "FROM DOCTOS_INVFIS A " +
                                              "WHERE FOLIO = @FOLIO";

        public const string cUpdatePartidaUnidades = "UPDATE DOCTOS_INVFIS_DET SET UNIDADES = @UNIDADES WHERE DOCTO_INVFIS_DET_ID = @DOCTO_INVFIS_DET_ID";
        #endregion

        #region DELETE
        /// <summary>
        /// Detail lines are deleted before the header they reference.
        /// </summary>
        private const string cDeleteInvFisicoDet = "DELETE FROM DOCTOS_INVFIS_DET WHERE DOCTO_INVFIS_ID = @DOCTO_INVFIS_ID";

        private const string cDeleteInvFisico = "DELETE FROM DOCTOS_INVFIS WHERE DOCTO_INVFIS_ID = @DOCTO_INVFIS_ID";
        #endregion
        
        #region INVENTARIO FISICO
        /// <summary>
        /// Matches lines by article and document, so every line of that article in the document
        /// gets both columns overwritten.
        /// </summary>
        private const string cUpdateInvFisicoPartidaAplicada = "UPDATE DOCTOS_INVFIS_DET SET DOCTO_IN_DET_ID_ENT = @IdEntrada, DOCTO_IN_DET_ID_SAL = @IdSalida WHERE ARTICULO_ID = @IdArt AND DOCTO_INVFIS_ID = @IdDoc";

        #endregion

        #region INVENTARIO FISICO CC
        /// <summary>
        /// Sets APLICADO to 'S' directly and stores the entry and exit document ids, which may be
        /// null.
        /// </summary>
        private const string cUpdateInvFisicoAplicado = "UPDATE DOCTOS_INVFIS SET APLICADO = 'S', DOCTO_IN_ID_ENT = @IdEntrada, DOCTO_IN_ID_SAL = @IdSalida WHERE DOCTO_INVFIS_ID = @IdDocto";
        #endregion

        /// <summary>
        /// Reserves the next folio. The returned folio uses the counter value read before the
        /// increment. For example, serie "A" and consecutivo "41" give StrToFolio("A41"), and 42 is
        /// stored for the next document.
        /// </summary>
        private string GetFolioInvFis(DbConnection pConnBd, DbTransaction pTrans, HgDocInvFisico pDocInvFisico)
        {
            string serie;
            string consecutivo;

            DbCommand vCmd = CrearComandoTexto(pConnBd, cSelectFolioInvFis, pTrans);
            SetParametro(vCmd, "@SUCURSAL_ID", pDocInvFisico.SucursalId);
            
            DbDataReader dr = vCmd.ExecuteReader();

            try
            {
                // A missing counter row throws, and Guardar's catch then rolls back the deletions
                // already made.
                if (dr.Read())
                {
                    serie = dr["serie"].ToString();
                    consecutivo = dr["consecutivo"].ToString();
                }
                else
                {
                    throw new ApplicationException("No se encontró el siguiente folio automático para el Inventario físico en la sucursal seleccionada.");
                }
            }
            finally
            {
                // The reader must be closed before the update command can run on the same
                // connection.
                dr.Close();
            }

            // int.Parse throws if the stored counter is not an integer or is outside the int
            // range.
            int vSigConse = int.Parse(consecutivo) + 1;
            vCmd = CrearComandoTexto(pConnBd, cUpdateFolioInvFis, pTrans);
            SetParametro(vCmd, "@CONSECUTIVO", vSigConse);
            SetParametro(vCmd, "@SUCURSAL_ID", pDocInvFisico.SucursalId);

            vCmd.ExecuteNonQuery();

            // Formar y regresar el folio.
            return HgDataToStr.StrToFolio(serie + consecutivo);
        }
        #endregion

        #region CONSTRUCTORES
        /// <summary>
        /// The connection is kept by the base class and reused by every call on this instance.
        /// </summary>
        public HgPersInvFisico(DbConnection connBd) : base(connBd) { }
        #endregion

        #region METODOS

        #region Guardar
        /// <summary>
        /// Guarda un objeto en la persistencia.
        /// </summary>
        /// <param name="pBo"></param>
        public override void Guardar(HgBo pBo)
        {
            // For any HgBo that is not an HgDocInvFisico this is null, and the first use of
            // vInvFisico.Id throws inside the inner try, which rolls back.
            HgDocInvFisico vInvFisico = pBo as HgDocInvFisico;

            try
            {
                _connBd.Open();
                // One transaction wraps deletes, folio reservation, id assignment and inserts, so
                // a failure at any step undoes all of them.
                DbTransaction vTransRc = StartTransactionReadCommited(_connBd);

                // Saving always replaces the stored document wholesale. For a new document the
                // deletes simply find no rows.
                try
                {
                    // Eliminar las partidas
                    DbCommand vCmd = CrearComandoTexto(_connBd, cDeleteInvFisicoDet, vTransRc);
                    SetParametro(vCmd, "@DOCTO_INVFIS_ID", vInvFisico.Id);
                    vCmd.ExecuteNonQuery();

                    // Elimina el encabezado del documento
                    vCmd = CrearComandoTexto(_connBd, cDeleteInvFisico, vTransRc);
                    SetParametro(vCmd, "@DOCTO_INVFIS_ID", vInvFisico.Id);
                    vCmd.ExecuteNonQuery();

                    //Actualiza la cadena del folio
                    if (vInvFisico.Folio == string.Empty)
                    {
                        // A folio is generated only when Folio equals string.Empty; a null Folio
                        // is not equal to it and is inserted as is.
                        vInvFisico.Folio = this.GetFolioInvFis(_connBd, vTransRc, vInvFisico);
                    }

                    // Obtiene el id del nuevo InvFisico
                    if (vInvFisico.Id == -1)
                    {
                        // An Id of -1 marks a new document. An existing Id is reused, so a
                        // replaced document keeps its id.
                        vInvFisico.Id = GetDoctoId(_connBd, vTransRc);
                    }

                    // Obtiene el comando y agrega los parámetros de la instrucción que inserta el nuevo invFisico
                    DbCommand vCmdInv = CrearComandoTexto(_connBd, cInsertInvFis, vTransRc);
                    SetParametro(vCmdInv, "@DOCTO_INVFIS_ID", vInvFisico.Id);
                    SetParametro(vCmdInv, "@ALMACEN_ID", vInvFisico.AlmacenId);
                    SetParametro(vCmdInv, "@SUCURSAL_ID", vInvFisico.SucursalId);
                    SetParametro(vCmdInv, "@FOLIO", vInvFisico.Folio);
                    SetParametro(vCmdInv, "@FECHA", vInvFisico.Fecha);
                    SetParametro(vCmdInv, "@CANCELADO", HgDataToStr.BoolToStr(vInvFisico.Cancelado));
                    SetParametro(vCmdInv, "@APLICADO", HgDataToStr.BoolToStr(vInvFisico.Aplicado));
                    SetParametro(vCmdInv, "@DESCRIPCION", vInvFisico.Descripcion);
                    SetParametro(vCmdInv, "@USUARIO_CREADOR", vInvFisico.UsuarioCreador);
                    SetParametro(vCmdInv, "@FECHA_HORA_CREACION", vInvFisico.FechaHoraCreacion);
                    SetParametro(vCmdInv, "@USUARIO_ULT_MODIF", vInvFisico.UsuarioUltModif);
                    SetParametro(vCmdInv, "@FECHA_HORA_ULT_MODIF", vInvFisico.FechaHoraUltModif);
                    vCmdInv.ExecuteNonQuery();

                    // Guarda las partidas del docto.
                    this.GuardarPartidas(_connBd, vTransRc, vInvFisico.Id, vInvFisico.Partidas);

                    // The commit is reached only after the header and all lines are inserted. Any
                    // exception rolls back and is rethrown, and the finally closes the connection.
                    vTransRc.Commit();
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

        /// <summary>
        /// Guarda las partidas del inventario físico.
        /// </summary>
        /// <param name="pConnBd"></param>
        /// <param name="pTrans"></param>
        /// <param name="pInvFisId"></param>
        /// <param name="pPartidas"></param>
        private void GuardarPartidas(DbConnection pConnBd, DbTransaction pTrans, int pInvFisId, System.Collections.Generic.List<HgDocInvFisicoPartida> pPartidas)
        {
            // Builds one insert command with placeholder values, then overwrites the parameter
            // values for each line.
            DbCommand vCmd = CrearComandoTexto(pConnBd, cInsertInvFisDet, pTrans);
            SetParametro(vCmd, "@DOCTO_INVFIS_DET_ID", 0);
            SetParametro(vCmd, "@DOCTO_INVFIS_ID", 0);
            SetParametro(vCmd, "@CLAVE_ARTICULO", string.Empty);
            SetParametro(vCmd, "@ARTICULO_ID", 0);            
            SetParametro(vCmd, "@UNIDADES", 0);

            foreach (HgDocInvFisicoPartida vPartida in pPartidas)
            {
                // Lines with ArtId 0 are skipped and never stored.
                if (vPartida.ArtId != 0)
                {
                    // Each stored line gets a fresh id from GetDoctoId, so line ids change on
                    // every save. _connBd is the same connection Guardar passes as pConnBd.
                    vCmd.Parameters["@DOCTO_INVFIS_DET_ID"].Value = this.GetDoctoId(_connBd, pTrans);
                    vCmd.Parameters["@DOCTO_INVFIS_ID"].Value =pInvFisId;
                    vCmd.Parameters["@CLAVE_ARTICULO"].Value = vPartida.ClaveArt;
                    vCmd.Parameters["@ARTICULO_ID"].Value = vPartida.ArtId;           
                    vCmd.Parameters["@UNIDADES"].Value = vPartida.Unidades;
                    vCmd.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region Recuperar
        /// <summary>
        /// Recupera el inventario físico.
        /// </summary>
        /// <param name="pId"></param>
        public override HgBo Recuperar(int pId)
        {
            // Returned unchanged when the query yields no rows.
            HgDocInvFisico vRecuperado = new HgDocInvFisico();

            try
            {
                _connBd.Open();
                DbTransaction vTransRc = StartTransactionReadCommited(_connBd);

                try
                {
                    DbCommand vCmd = CrearComandoTexto(_connBd, cSelectInvFisico, vTransRc);
                    SetParametro(vCmd, "@DOCTO_INVFIS_ID", pId);

                    DbDataReader dr = vCmd.ExecuteReader();

                    if (dr.HasRows)
                    {
                        // Every joined row repeats the header columns, so the header fields are
                        // filled from the first row only.
                        bool primero = true;
                        while (dr.Read())
                        {
                            if (primero)
                            {
                                vRecuperado.Id = pId;
                                vRecuperado.AlmacenId = HgDataToStr.StrToInt(dr["ALMACEN_ID"].ToString());
                                vRecuperado.SucursalId = HgDataToStr.StrToInt(dr["SUCURSAL_ID"].ToString());
                                vRecuperado.Folio = dr["FOLIO"].ToString();
                                vRecuperado.Fecha = HgDataToStr.StrToDateTime(dr["FECHA"].ToString());
                                vRecuperado.Cancelado = HgDataToStr.StrToBool(dr["CANCELADO"].ToString());
                                vRecuperado.Aplicado = HgDataToStr.StrToBool(dr["APLICADO"].ToString());
                                vRecuperado.Descripcion = dr["DESCRIPCION"].ToString();

                                // Base helpers fill the audit and cancellation fields from that
                                // same row.
                                LlenarCreacionModificacion(dr, vRecuperado);
                                LlenarCancelacion(dr, vRecuperado);

                                primero = false;
                            }
                            // Llenar las partidas del inventario físico.
                            HgDocInvFisicoPartida vPartida = new HgDocInvFisicoPartida
                            {
                                Id = HgDataToStr.StrToInt(dr["DOCTO_INVFIS_DET_ID"].ToString()),
                                ArtId = HgDataToStr.StrToInt(dr["ARTICULO_ID"].ToString()),
                                ClaveArt = dr["CLAVE_ARTICULO"].ToString(),
                                ArtNombre = dr["ART_NOMBRE"].ToString(),                                
                                Unidades = HgDataToStr.StrToFloat(dr["UNIDADES"].ToString())
                            };
                            // Each row adds one line, with ART_NOMBRE taken from the ARTICULOS
                            // join.
                            vRecuperado.Partidas.Add(vPartida);
                        }
                    }
                    // The reader is closed before the commit.
                    dr.Close();

                    vTransRc.Commit();
                    return vRecuperado;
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

        /// <summary>
        /// Recupera una inventica físico a través de su folio.
        /// </summary>
        /// <param name="pFolio"></param>
        /// <returns></returns>
        public override HgBo RecuperarPorFolio(string pFolio)
        {
            // Returned with Id 0 when no document has the folio.
            HgDocInvFisico vRecuperado = new HgDocInvFisico();
            int vDoctoInvFisId;

            try
            {
                _connBd.Open();

                // Usa una transacción distinta para permitir "Lecturas no repetibles" ya que está dentro de busqueda avanzada
                DbTransaction vTransLr = _connBd.BeginTransaction();

                DbCommand vCmd = CrearComandoTexto(_connBd, cBuscarPorFolio, vTransLr);
                SetParametro(vCmd, "@FOLIO", pFolio);

                DbDataReader dr = vCmd.ExecuteReader();

                if (dr.Read())
                {
                    // int.Parse throws if DOCTO_INVFIS_ID cannot be read as an integer.
                    vDoctoInvFisId = int.Parse(dr["DOCTO_INVFIS_ID"].ToString());
                }
                else
                {
                    vDoctoInvFisId = 0;
                }
                dr.Close();
            }
            finally
            {
                // The connection must be closed before Recuperar is called, because Recuperar
                // opens _connBd itself.
                _connBd.Close();
            }

            // 0 is the not-found signal, so a document stored with id 0 can't be reached by folio.
            if(vDoctoInvFisId != 0)
            {
                // If the document has no lines, the inner joins return nothing and Recuperar gives
                // back an empty object.
                vRecuperado = Recuperar(vDoctoInvFisId) as HgDocInvFisico;
            }
            else
            {
                vRecuperado.Id = 0;
            }
            return vRecuperado;
        }
        #endregion

        #endregion

        #region METODOS PUBLICOS
        /// <summary>
        /// Actualiza la cantidad de la partida del inventario físico.
        /// </summary>
        /// <param name="pPartida"></param>
        public void UpatePartidaUnidades(HgDocInvFisicoPartida pPartida)
        {
            // Updates by the line id only. An id with no matching row changes nothing and raises
            // no error.
            try
            {
                _connBd.Open();

                // Realiza la transacción.
                DbTransaction vTransLr = _connBd.BeginTransaction();

                // Actualiza las unidades de la partida.
                DbCommand vCmd = CrearComandoTexto(_connBd, cUpdatePartidaUnidades, vTransLr);
                SetParametro(vCmd, "@UNIDADES", pPartida.Unidades);
                SetParametro(vCmd, "@DOCTO_INVFIS_DET_ID", pPartida.Id);
                vCmd.ExecuteNonQuery();

                // Commits the single update on the transaction opened above.
                vTransLr.Commit();
            }
            finally
            {
                _connBd.Close();
            }
        }

        /// <summary>
        /// Records that a physical inventory was applied through an entry document and an exit
        /// document. The header gets each document's id only if that document has lines, and each
        /// line is then linked, by article, to its entry or exit line.
        /// </summary>
        public void AplicaInvFisico(int idInvFisico, HgDocInv docEntrada, HgDocInv docSalida)
        {
            try
            {
                _connBd.Open();

                // Realiza la transacción.
                DbTransaction vTransLr = _connBd.BeginTransaction();

                DbCommand vCmd = CrearComandoTexto(_connBd, cUpdateInvFisicoAplicado, vTransLr);
                SetParametro(vCmd, "@IdDocto", idInvFisico);

                // For example, when counts only fall short, the entry document has 0 lines,
                // DOCTO_IN_ID_ENT becomes null and only the exit id is stored.
                if (docEntrada.Partidas.Count == 0)
                {
                    SetParametro(vCmd, "@IdEntrada", null);
                }
                else
                {
                    SetParametro(vCmd, "@IdEntrada", docEntrada.Id);
                }

                if (docSalida.Partidas.Count == 0)
                {
                    SetParametro(vCmd, "@IdSalida", null);
                }
                else
                {
                    SetParametro(vCmd, "@IdSalida", docSalida.Id);
                }

                vCmd.ExecuteNonQuery();

                // Each entry line sets DOCTO_IN_DET_ID_ENT on the lines of its article and clears
                // the exit link.
                foreach (HgDocInvPartida vPartida in docEntrada.Partidas)
                {
                    vCmd = CrearComandoTexto(_connBd, cUpdateInvFisicoPartidaAplicada, vTransLr);
                    SetParametro(vCmd, "@IdEntrada", vPartida.Id);
                    SetParametro(vCmd, "@IdSalida", null);
                    SetParametro(vCmd, "@IdArt", vPartida.ArtId);
                    SetParametro(vCmd, "@IdDoc", idInvFisico);

                    vCmd.ExecuteNonQuery();
                }

                // Exit lines run after the entry lines and clear the entry column. An article
                // present in both lists therefore ends with only its exit link.
                foreach (HgDocInvPartida vPartida in docSalida.Partidas)
                {
                    vCmd = CrearComandoTexto(_connBd, cUpdateInvFisicoPartidaAplicada, vTransLr);
                    SetParametro(vCmd, "@IdSalida", vPartida.Id);
                    SetParametro(vCmd, "@IdEntrada", null);
                    SetParametro(vCmd, "@IdArt", vPartida.ArtId);
                    SetParametro(vCmd, "@IdDoc", idInvFisico);
                    vCmd.ExecuteNonQuery();
                }

                // A single commit covers the header update and every line update.
                vTransLr.Commit();
            }
            finally
            {
                _connBd.Close();
            }
        }
        #endregion
    }
}
