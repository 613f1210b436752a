/*
 * Saves, loads, deletes and marks as applied inventory documents stored as one DOCTOS_IN header
 * row plus DOCTOS_IN_DET line rows. Guardar replaces a document by deleting its header and lines
 * and inserting them again, taking a folio from the concept's counter and new ids from GetDoctoId
 * when the document is new. Recuperar rebuilds the header from the first joined row and one line
 * from every row. Each public method opens the shared connection, works inside a transaction from
 * StartTransactionReadCommited that is rolled back and rethrown on any error, and closes the
 * connection in finally.
 */
using System;
using System.Collections.Generic;
using HgComun.Pers;
using HgComun.Bo;
using System.Data.Common;
using HgComun.Conversiones;
using System.Linq.Expressions;



namespace HgMspInventarios
{
    public class HgPersDocInv : HgPers
    {
        /// <summary>
        /// Parameter names match column names one to one; Guardar sets all 25, passing NULL for a
        /// zero destination warehouse, a zero cost centre and an unset cancellation time.
        /// </summary>
        public const string cInsertDocInv = @"insert into DOCTOS_IN 
        (DOCTO_IN_ID
        ,ALMACEN_ID
        ,SUCURSAL_ID
        ,CONCEPTO_IN_ID
        ,FOLIO
        ,NATURALEZA_CONCEPTO
        ,FECHA
        ,ALMACEN_DESTINO_ID
        ,CENTRO_COSTO_ID
        ,CANCELADO
        ,APLICADO
        ,DESCRIPCION
        ,CUENTA_CONCEPTO
        ,FORMA_EMITIDA
        ,CONTABILIZADO
        ,SISTEMA_ORIGEN
        ,USUARIO_CREADOR
        ,FECHA_HORA_CREACION
        ,USUARIO_AUT_CREACION
        ,USUARIO_ULT_MODIF
        ,FECHA_HORA_ULT_MODIF
        ,USUARIO_AUT_MODIF
        ,USUARIO_CANCELACION
        ,FECHA_HORA_CANCELACION
        ,USUARIO_AUT_CANCELACION)
        VALUES
        (@DOCTO_IN_ID
        ,@ALMACEN_ID
        ,@SUCURSAL_ID
        ,@CONCEPTO_IN_ID
        ,@FOLIO
        ,@NATURALEZA_CONCEPTO
        ,@FECHA
        ,@ALMACEN_DESTINO_ID
        ,@CENTRO_COSTO_ID
        ,@CANCELADO
        ,@APLICADO
        ,@DESCRIPCION
        ,@CUENTA_CONCEPTO
        ,@FORMA_EMITIDA
        ,@CONTABILIZADO
        ,@SISTEMA_ORIGEN
        ,@USUARIO_CREADOR
        ,@FECHA_HORA_CREACION
        ,@USUARIO_AUT_CREACION
        ,@USUARIO_ULT_MODIF
        ,@FECHA_HORA_ULT_MODIF
        ,@USUARIO_AUT_MODIF
        ,@USUARIO_CANCELACION
        ,@FECHA_HORA_CANCELACION
        ,@USUARIO_AUT_CANCELACION)
        ";


        /// <summary>
        /// GuardarPartidas creates this command once with all 18 parameters and reruns it for each
        /// line, changing only the values.
        /// </summary>
        public const string cInsertDocInvDet = @"insert into DOCTOS_IN_DET
             (DOCTO_IN_DET_ID      
            ,DOCTO_IN_ID          
            ,ALMACEN_ID           
            ,CONCEPTO_IN_ID       
            ,CLAVE_ARTICULO       
            ,ARTICULO_ID          
            ,TIPO_MOVTO           
            ,UNIDADES             
            ,COSTO_UNITARIO       
            ,COSTO_TOTAL          
            ,METODO_COSTEO        
            ,CANCELADO            
            ,APLICADO             
            ,COSTEO_PEND          
            ,PEDIMENTO_PEND       
            ,ROL                  
            ,FECHA                
            ,CENTRO_COSTO_ID      
            ) VALUES (
            @DOCTO_IN_DET_ID      
            ,@DOCTO_IN_ID          
            ,@ALMACEN_ID           
            ,@CONCEPTO_IN_ID       
            ,@CLAVE_ARTICULO       
            ,@ARTICULO_ID          
            ,@TIPO_MOVTO           
            ,@UNIDADES             
            ,@COSTO_UNITARIO       
            ,@COSTO_TOTAL          
            ,@METODO_COSTEO        
            ,@CANCELADO            
            ,@APLICADO             
            ,@COSTEO_PEND          
            ,@PEDIMENTO_PEND       
            ,@ROL                  
            ,@FECHA                
            ,@CENTRO_COSTO_ID      
            ) ";



        /// <summary>
        /// Returns one row per line, each carrying the full header. Because both joins are inner
        /// joins, a line whose article is missing from ARTICULOS is dropped, and a document with no
        /// lines gives no rows, so Recuperar returns it unfilled.
        /// </summary>
        public const string cSelectDocInv = @"SELECT A.*, 
                                                    B.*, 
                                                    C.NOMBRE AS ART_NOMBRE 
                                                FROM DOCTOS_IN A 
                                                    JOIN DOCTOS_IN_DET B ON A.DOCTO_IN_ID = B.DOCTO_IN_ID 
                                                    JOIN ARTICULOS C ON B.ARTICULO_ID = C.ARTICULO_ID 
                                            WHERE A.DOCTO_IN_ID = @Id";

        /// <summary>
        /// Only the header flag changes; the lines' APLICADO columns are left as they are.
        /// </summary>
        public const string cAplicaDocto = @"UPDATE DOCTOS_IN SET APLICADO = 'S' WHERE DOCTO_IN_ID = @Id";

        /// <summary>
        /// Eliminar and Guardar both run this before cDeleteDocInv, so the lines are gone before
        /// their header is removed.
        /// </summary>
        const string cDeleteDocInvDet = @"DELETE FROM DOCTOS_IN_DET WHERE DOCTO_IN_ID = @Id";

        const string cDeleteDocInv = @"DELETE FROM DOCTOS_IN WHERE DOCTO_IN_ID = @Id";

        /// <summary>
        /// SIG_FOLIO holds the folio that the next document of this concept will take.
        /// </summary>
        const string cSelectFolio = @"SELECT CONCEPTO_IN_ID, SIG_FOLIO FROM CONCEPTOS_IN WHERE CONCEPTO_IN_ID = @Id";

        const string cUpdateFolio = @"UPDATE CONCEPTOS_IN SET SIG_FOLIO = @SigFolio WHERE CONCEPTO_IN_ID = @Id";

        public HgPersDocInv(DbConnection connBd)
            : base(connBd)
        {
        }


        /// <summary>
        /// Returns the concept's current SIG_FOLIO and stores HgDataToStr.SigFolio of it as the new
        /// counter, both on the caller's transaction, so rolling back the document also undoes the
        /// counter advance. When the concept id has no row, it throws ApplicationException before
        /// anything is updated.
        /// </summary>
        string GetFolioDocInv(DbConnection connBd, DbTransaction trans, int conceptoId)
        {
            string folio;
            DbDataReader rdrFolio = null;

            try
            {
                // Comando para obtener el folio correspondiente al concepto.
                DbCommand cmmFolio = CrearComandoTexto(connBd, cSelectFolio, trans);
                SetParametro(cmmFolio, "@Id", conceptoId);

                rdrFolio = cmmFolio.ExecuteReader();
                if (rdrFolio.Read())
                    folio = rdrFolio["sig_folio"].ToString();
                else
                    throw new ApplicationException("No se encontró el concepto del documento de Inventarios.");
            }
            finally
            {
                // If CrearComandoTexto or ExecuteReader throws, rdrFolio is still null here.
                if (rdrFolio != null)
                    rdrFolio.Close();
            }

            // Actualiza el consecutivo del folio
            DbCommand cmmSigFolio = CrearComandoTexto(connBd, cUpdateFolio, trans);
            // The update runs only after the reader has been closed in finally, because both
            // commands use the same connection. SigFolio derives the next folio from the one just
            // read.
            SetParametro(cmmSigFolio, "@SigFolio", HgDataToStr.SigFolio(folio));
            SetParametro(cmmSigFolio, "@Id", conceptoId);
            cmmSigFolio.ExecuteNonQuery();

            // The value read before the increment is returned, so this document gets the old folio
            // and the next document gets its successor.
            return folio;
        }

        /// <summary>
        /// Deletes the lines and then the header of the document with this id as one transaction;
        /// an id with no rows deletes nothing and still commits without error.
        /// </summary>
        public override void Eliminar(int pId)
        {
            try
            {
                _connBd.Open();

                // Inicia una transaccion.
                DbTransaction trans = base.StartTransactionReadCommited(_connBd);

                try
                {
                    // Eliminar las partidas del documento
                    DbCommand cmmD = CrearComandoTexto(_connBd, cDeleteDocInvDet, trans);
                    SetParametro(cmmD, "@Id", pId);
                    cmmD.ExecuteNonQuery();

                    // Elimina el docto
                    DbCommand cmmM = CrearComandoTexto(_connBd, cDeleteDocInv, trans);
                    SetParametro(cmmM, "@Id", pId);
                    cmmM.ExecuteNonQuery();

                    // The commit happens only after both deletes succeed, so a failure partway
                    // leaves both tables unchanged.
                    trans.Commit();
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
            finally
            {
                _connBd.Close();
            }
        }

        /// <summary>
        /// Uses only docto.Id and docto.Cancelado from the object; the object's Aplicado property
        /// is left as it was.
        /// </summary>
        public void AplicaDocto(HgDocInv docto)
        {
            try
            {
                _connBd.Open();

                // Inicia una transaccion.
                DbTransaction trans = base.StartTransactionReadCommited(_connBd);

                try
                {
                    // For a cancelled document nothing is written and nothing is committed.
                    if (!docto.Cancelado)
                    {
                        // Cambia el docto a aplicado
                        DbCommand cmmM = CrearComandoTexto(_connBd, cAplicaDocto, trans);
                        SetParametro(cmmM, "@Id", docto.Id);
                        cmmM.ExecuteNonQuery();

                        trans.Commit();
                    }
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
            finally
            {
                _connBd.Close();
            }
        }

        /// <summary>
        /// Saves by deleting any existing header and lines for the document's id and inserting them
        /// anew, all in one transaction, so a second save of the same object replaces its rows
        /// instead of duplicating them.
        /// </summary>
        public override void Guardar(HgBo pBo)
        {
            // A pBo that is not an HgDocInv gives null here and fails at its first use below,
            // inside the inner try, so the transaction is rolled back.
            HgDocInv docInv = pBo as HgDocInv;

            try
            {
                _connBd.Open();

                // Inicia una transaccion.
                DbTransaction trans = base.StartTransactionReadCommited(_connBd);

                try
                {
                    // Eliminar las partidas del documento
                    DbCommand cmmEP = CrearComandoTexto(_connBd, cDeleteDocInvDet, trans);
                    SetParametro(cmmEP, "@Id", docInv.Id);
                    cmmEP.ExecuteNonQuery();

                    // Elimina el docto
                    DbCommand cmmEM = CrearComandoTexto(_connBd, cDeleteDocInv, trans);
                    SetParametro(cmmEM, "@Id", docInv.Id);
                    cmmEM.ExecuteNonQuery();

                    // Obtiene el Folio si es un documento nuevo
                    if (docInv.Folio == null || docInv.Folio == string.Empty)
                    {
                        docInv.Folio = GetFolioDocInv(_connBd, trans, docInv.ConceptoId);
                    }

                    // Inserta un documento nuevo
                    if (docInv.Id == 0 || docInv.Id == -1)
                        docInv.Id = GetDoctoId(_connBd, trans);

                    // The row is inserted again, so a document saved before keeps its creation time.
                    if (docInv.FechaHoraCreacion == DateTime.MinValue)
                        docInv.FechaHoraCreacion = DateTime.Now;
                    // The modification time is refreshed on every save, the first one included.
                    docInv.FechaHoraUltModif = DateTime.Now;

                    DbCommand cmmI = CrearComandoTexto(_connBd, cInsertDocInv, trans);

                    SetParametro(cmmI, "@DOCTO_IN_ID", docInv.Id);
                    SetParametro(cmmI, "@ALMACEN_ID", docInv.AlmacenId);
                    SetParametro(cmmI, "@SUCURSAL_ID", docInv.SucursalId);
                    SetParametro(cmmI, "@CONCEPTO_IN_ID", docInv.ConceptoId);
                    SetParametro(cmmI, "@FOLIO", docInv.Folio);
                    SetParametro(cmmI, "@NATURALEZA_CONCEPTO", docInv.NaturalezaConcepto);
                    SetParametro(cmmI, "@FECHA", docInv.Fecha);
                    // A zero destination warehouse or cost centre is stored as NULL, and Recuperar
                    // turns NULL back into 0.
                    if (docInv.AlmacenDestinoId != 0)
                        SetParametro(cmmI, "@ALMACEN_DESTINO_ID", docInv.AlmacenDestinoId);
                    else
                        SetParametro(cmmI, "@ALMACEN_DESTINO_ID", null);
                    if (docInv.CentroCostoId != 0)
                        SetParametro(cmmI, "@CENTRO_COSTO_ID", docInv.CentroCostoId);
                    else
                        SetParametro(cmmI, "@CENTRO_COSTO_ID", null);
                    // Flags are written in the text form that BoolToStr produces, and Recuperar
                    // reads them back with StrToBool.
                    SetParametro(cmmI, "@CANCELADO", HgDataToStr.BoolToStr(docInv.Cancelado));
                    SetParametro(cmmI, "@APLICADO", HgDataToStr.BoolToStr(docInv.Aplicado));
                    SetParametro(cmmI, "@DESCRIPCION", docInv.Descripcion);
                    SetParametro(cmmI, "@CUENTA_CONCEPTO", docInv.CuentaConcepto);
                    SetParametro(cmmI, "@FORMA_EMITIDA", HgDataToStr.BoolToStr (docInv.FormaEmitida));
                    SetParametro(cmmI, "@CONTABILIZADO", HgDataToStr.BoolToStr(docInv.Contabilizado));
                    SetParametro(cmmI, "@SISTEMA_ORIGEN", docInv.SistemaOrigen);
                    // campos de los controles base.
                    SetParametro(cmmI, "@USUARIO_CREADOR", docInv.UsuarioCreador);
                    SetParametro(cmmI, "@FECHA_HORA_CREACION", docInv.FechaHoraCreacion);
                    SetParametro(cmmI, "@USUARIO_AUT_CREACION", docInv.UsuarioAutCreacion);
                    SetParametro(cmmI, "@USUARIO_ULT_MODIF", docInv.UsuarioUltModif);
                    SetParametro(cmmI, "@FECHA_HORA_ULT_MODIF", docInv.FechaHoraUltModif);
                    SetParametro(cmmI, "@USUARIO_AUT_MODIF", docInv.UsuarioAutModif);
                    SetParametro(cmmI, "@USUARIO_CANCELACION", docInv.UsuarioCancelacion);
                    // DateTime.MinValue stands for no cancellation and is stored as NULL.
                    if (docInv.FechaHoraCancelacion == DateTime.MinValue)
                        SetParametro(cmmI, "@FECHA_HORA_CANCELACION", null);
                    else
                        SetParametro(cmmI, "@FECHA_HORA_CANCELACION", docInv.FechaHoraCancelacion);
                    SetParametro(cmmI, "@USUARIO_AUT_CANCELACION", docInv.UsuarioAutCancelacion);

                    cmmI.ExecuteNonQuery();

                    // The lines go in after the header insert, using the header's id, which is
                    // final at this point.
                    GuardarPartidas(_connBd, trans, docInv.Id, docInv.Partidas, docInv);

                    // The header, the lines and the folio counter commit together; an error at any
                    // step rolls all of them back.
                    trans.Commit();
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
            finally
            {
                _connBd.Close();
            }
        }

        /// <summary>
        /// Builds one insert command and declares every parameter once with a placeholder. Then,
        /// for each line with a non-zero ArtId, it gets a new id, copies the line's values into the
        /// parameters and executes the insert. For lines with ArtId 5, 0 and 9, two rows are
        /// inserted and the middle line's Id is left unchanged.
        /// </summary>
        void GuardarPartidas(DbConnection pConnBd, DbTransaction pTrans, int pDocInvId, List<HgDocInvPartida> pPartidas, HgDocInv docInv)
        {
            DbCommand cmmI = CrearComandoTexto(pConnBd, cInsertDocInvDet, pTrans);
            // These placeholders only create the parameters by name; the loop replaces every value
            // before each execute, including the DateTime.Now set for FECHA.
            SetParametro(cmmI, "@DOCTO_IN_DET_ID", 0);
            SetParametro(cmmI, "@DOCTO_IN_ID", 0);
            SetParametro(cmmI, "@ALMACEN_ID", 0);
            SetParametro(cmmI, "@CONCEPTO_IN_ID", 0);
            SetParametro(cmmI, "@CLAVE_ARTICULO", string.Empty);
            SetParametro(cmmI, "@ARTICULO_ID", 0);
            SetParametro(cmmI, "@TIPO_MOVTO", string.Empty);
            SetParametro(cmmI, "@UNIDADES", 0);
            SetParametro(cmmI, "@COSTO_UNITARIO", 0);
            SetParametro(cmmI, "@COSTO_TOTAL",0);
            SetParametro(cmmI, "@METODO_COSTEO", string.Empty);
            SetParametro(cmmI, "@CANCELADO", string.Empty);
            SetParametro(cmmI, "@APLICADO", string.Empty);
            SetParametro(cmmI, "@COSTEO_PEND", string.Empty);
            SetParametro(cmmI, "@PEDIMENTO_PEND", string.Empty);
            SetParametro(cmmI, "@ROL", string.Empty);
            SetParametro(cmmI, "@FECHA", DateTime.Now);
            SetParametro(cmmI, "@CENTRO_COSTO_ID", 0);

            foreach (HgDocInvPartida invd in pPartidas)
            {
                // A line with ArtId 0 has no article and is not stored.
                if (invd.ArtId != 0)
                {
                    // Every stored line gets a fresh id on each save, and the object's Id is
                    // updated with it; Guardar has already deleted the old line rows.
                    invd.Id = base.GetDoctoId(_connBd, pTrans);
                    cmmI.Parameters["@DOCTO_IN_DET_ID"].Value = invd.Id;
                    // The header id is used instead of pDocInvId; both are the same value in the
                    // only call that is shown.
                    cmmI.Parameters["@DOCTO_IN_ID"].Value = docInv.Id;
                    cmmI.Parameters["@ALMACEN_ID"].Value = invd.AlmacenId;
                    cmmI.Parameters["@CONCEPTO_IN_ID"].Value = invd.ConceptoId;
                    cmmI.Parameters["@CLAVE_ARTICULO"].Value = invd.ClaveArt;
                    cmmI.Parameters["@ARTICULO_ID"].Value = invd.ArtId;
                    cmmI.Parameters["@TIPO_MOVTO"].Value = invd.TipoMovto;
                    cmmI.Parameters["@UNIDADES"].Value = invd.Unidades;
                    cmmI.Parameters["@COSTO_UNITARIO"].Value = invd.CostoUnitario;
                    cmmI.Parameters["@COSTO_TOTAL"].Value = invd.CostoTotal;
                    cmmI.Parameters["@METODO_COSTEO"].Value = invd.MetodoCosteo;
                    // Line flags use the same BoolToStr text form as the header flags.
                    cmmI.Parameters["@CANCELADO"].Value = HgDataToStr.BoolToStr(invd.Cancelado);
                    cmmI.Parameters["@APLICADO"].Value = HgDataToStr.BoolToStr(invd.Aplicado);
                    cmmI.Parameters["@COSTEO_PEND"].Value = HgDataToStr.BoolToStr(invd.CosteoPendiente);
                    cmmI.Parameters["@PEDIMENTO_PEND"].Value = HgDataToStr.BoolToStr(invd.PedimentoPendiente);
                    cmmI.Parameters["@ROL"].Value = invd.Rol;
                    cmmI.Parameters["@FECHA"].Value = invd.Fecha;
                    cmmI.Parameters["@CENTRO_COSTO_ID"].Value = invd.CentroCostoId;

                    cmmI.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Reads the document and its lines with one joined query. The first row fills the header,
        /// and every row, the first one included, adds one line; a document with three lines gives
        /// three rows, one header fill and three items in Partidas. The transaction only reads, and
        /// the commit just ends it.
        /// </summary>
        public override HgBo Recuperar(int pId)
        {
            HgDocInv docInv = new HgDocInv();

            try
            {
                _connBd.Open();

                // Inicia una transaccion.
                DbTransaction trans = base.StartTransactionReadCommited(_connBd);

                try
                {
                    DbCommand cmm = CrearComandoTexto(_connBd, cSelectDocInv, trans);
                    SetParametro(cmm, "@Id", pId);

                    // Within each row, DOCTO_IN_ID resolves to the header's column, and the join
                    // condition makes it equal to the line's own column.
                    DbDataReader rdr = cmm.ExecuteReader();
                    // A.* and B.* share column names, and a name finds the header's column; the
                    // lines' own columns are looked up from B's first column on.
                    Func<string, object> det = nombre => { int i = rdr.GetOrdinal("DOCTO_IN_DET_ID"); while (rdr.GetName(i) != nombre) i++; return rdr[i]; };
                    // When there are no rows, the new HgDocInv is returned with no header data and
                    // an empty Partidas.
                    if (rdr.HasRows)
                    {
                        // Stays true only until the first row has filled the header, so the header
                        // is read once however many lines there are.
                        bool leerMaster = true;
                        while (rdr.Read())
                        {
                            if (leerMaster)
                            {
                                // The Id is taken from the argument, not from the row.
                                docInv.Id = pId;
                                docInv.AlmacenId = HgDataToStr.StrToInt(rdr["ALMACEN_ID"].ToString());
                                docInv.SucursalId = HgDataToStr.StrToInt(rdr["SUCURSAL_ID"].ToString());
                                docInv.ConceptoId = HgDataToStr.StrToInt(rdr["CONCEPTO_IN_ID"].ToString());
                                docInv.Folio = rdr["FOLIO"].ToString();
                                docInv.NaturalezaConcepto = rdr["NATURALEZA_CONCEPTO"].ToString();
                                docInv.Fecha = HgDataToStr.StrToDateTime(rdr["FECHA"].ToString());
                                // Guardar stores a zero id as NULL, so NULL reads back as 0.
                                docInv.AlmacenDestinoId = rdr["ALMACEN_DESTINO_ID"] == DBNull.Value ? 0 : HgDataToStr.StrToInt(rdr["ALMACEN_DESTINO_ID"].ToString());
                                docInv.CentroCostoId = rdr["CENTRO_COSTO_ID"] == DBNull.Value ? 0 : HgDataToStr.StrToInt(rdr["CENTRO_COSTO_ID"].ToString());
                                docInv.Cancelado = HgDataToStr.StrToBool(rdr["CANCELADO"].ToString());
                                docInv.Aplicado = HgDataToStr.StrToBool(rdr["APLICADO"].ToString());
                                docInv.Descripcion = rdr["DESCRIPCION"].ToString();
                                docInv.CuentaConcepto = rdr["CUENTA_CONCEPTO"].ToString();
                                docInv.FormaEmitida = HgDataToStr.StrToBool(rdr["FORMA_EMITIDA"].ToString());
                                docInv.Contabilizado = HgDataToStr.StrToBool(rdr["CONTABILIZADO"].ToString());
                                docInv.SistemaOrigen = rdr["SISTEMA_ORIGEN"].ToString();
                                // Base
                                LlenarCreacionModificacion(rdr, docInv);
                                // Llena cancelacion
                                LlenarCancelacion(rdr, docInv);
                                // Cleared after the header fields are set, so the rows that follow
                                // only add lines.
                                leerMaster = false;
                            }
                            // Aqui se hacen las partidas
                            HgDocInvPartida invd = new HgDocInvPartida()
                            {
                                Id = HgDataToStr.StrToInt(rdr["DOCTO_IN_DET_ID"].ToString()),
                                DocInvId = HgDataToStr.StrToInt(rdr["DOCTO_IN_ID"].ToString()),
                                AlmacenId = HgDataToStr.StrToInt(det("ALMACEN_ID").ToString()),
                                ConceptoId = HgDataToStr.StrToInt(det("CONCEPTO_IN_ID").ToString()),
                                ClaveArt = rdr["CLAVE_ARTICULO"].ToString(),
                                ArtId = HgDataToStr.StrToInt(rdr["ARTICULO_ID"].ToString()),
                                TipoMovto = rdr["TIPO_MOVTO"].ToString(),
                                Unidades = HgDataToStr.StrToFloat(rdr["UNIDADES"].ToString()),
                                CostoUnitario = HgDataToStr.StrToFloat(rdr["COSTO_UNITARIO"].ToString()),
                                CostoTotal = HgDataToStr.StrToFloat(rdr["COSTO_TOTAL"].ToString()),
                                MetodoCosteo = rdr["METODO_COSTEO"].ToString(),
                                Cancelado = HgDataToStr.StrToBool(det("CANCELADO").ToString()),
                                Aplicado = HgDataToStr.StrToBool(det("APLICADO").ToString()),
                                CosteoPendiente = HgDataToStr.StrToBool(rdr["COSTEO_PEND"].ToString()),
                                PedimentoPendiente = HgDataToStr.StrToBool(rdr["PEDIMENTO_PEND"].ToString()),
                                Rol = rdr["ROL"].ToString(),
                                Fecha = HgDataToStr.StrToDateTime(det("FECHA").ToString()),
                                CentroCostoId = det("CENTRO_COSTO_ID") == DBNull.Value ? 0 : HgDataToStr.StrToInt(det("CENTRO_COSTO_ID").ToString())

                           };
                           // The ART_NOMBRE alias keeps the article name apart from the columns
                           // brought in by A.* and B.*.
                           invd.ArtNombre = rdr["ART_NOMBRE"].ToString();
                           docInv.Partidas.Add(invd);
                        }
                    }
                    // The reader is closed before the commit, because both use the same
                    // connection.
                    rdr.Close();

                    trans.Commit();

                    return docInv;
                }
                catch
                {
                    trans.Rollback();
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
