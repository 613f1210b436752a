/*
 * Adjusts a caller's list of item counts in place against the inventory movement tables, using a
 * DbConnection that each method opens and closes itself. ChecarMovsPosteriores shifts each counted
 * entry by the entries and exits whose documents were last modified at or after that entry's count
 * time. AddNoContados appends zero entries for items in the chosen product lines that have nonzero
 * stock but were not counted, marking them with an empty Usuario. ChecarMovsDia then applies
 * movements dated on or after a given date to those marked entries only. Both movement passes
 * append readable notes to the shared pObs list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;

namespace HgMspInventarios.InvFisico
{
    /// <summary>
    /// Adjusts merged counts for stock movements recorded after counting, and adds stocked items
    /// from the counted lines that nobody counted.
    /// </summary>
    public static class HgDocInvFisicoMovsPosteriores
    {
        /// <summary>
        /// Returns only applied, non-cancelled detail rows for one item, warehouse and branch. The
        /// time filter is on the document's last-modified time rather than its date. The four
        /// parameters are created empty and filled by ChecarMovsPosteriores.
        /// </summary>
        private static string cSelectMovsPosteriores = "SELECT D.FECHA, D.FECHA_HORA_CREACION, D.FECHA_HORA_ULT_MODIF, D.FOLIO, DD.UNIDADES, DD.CLAVE_ARTICULO, DD.TIPO_MOVTO, C.NOMBRE AS CONCEPTO"+
                                                       " FROM DOCTOS_IN D JOIN DOCTOS_IN_DET DD ON D.DOCTO_IN_ID = DD.DOCTO_IN_ID JOIN CONCEPTOS_IN C ON D.CONCEPTO_IN_ID = C.CONCEPTO_IN_ID"+
                                                       " WHERE D.FECHA_HORA_ULT_MODIF >= @FECHA_HORA AND D.SUCURSAL_ID = @SUCURSAL_ID AND DD.ALMACEN_ID = @ALMACEN_ID AND DD.ARTICULO_ID = @ARTICULO_ID AND DD.APLICADO = 'S' AND DD.CANCELADO = 'N' ";

        /// <summary>
        /// Ends in an open "IN (" so AddNoContados can append the line ids. Because B.EXISTENCIA
        /// &lt;&gt; 0 sits in the WHERE clause, items with no stock row from the left join are
        /// dropped as well, since a NULL comparison is never true in SQL.
        /// </summary>
        public const string cSelectNoContadosInicio = "SELECT A.ARTICULO_ID, A.NOMBRE, C.CLAVE_ARTICULO FROM ARTICULOS A" +
                                                " LEFT JOIN EXIVAL_ART(A.ARTICULO_ID, @ALMACEN_ID, @FECHA, 'S', @SUCURSAL_ID) B ON A.ARTICULO_ID = B.ARTICULO_ID LEFT JOIN GET_CLAVE_ART(A.ARTICULO_ID) C ON A.ARTICULO_ID = C.ARTICULO_ID" +
                                                " WHERE A.ES_ALMACENABLE = 'S' AND B.EXISTENCIA <> 0 AND A.LINEA_ARTICULO_ID IN (";
        /// <summary>
        /// Appended after the closing parenthesis of the IN list, so the new entries come back
        /// ordered by item name.
        /// </summary>
        public const string cSelectNoContadosFin = " ORDER BY A.NOMBRE";

        private static string cSelectMovsDia = "SELECT D.FECHA, D.FECHA_HORA_CREACION, D.FECHA_HORA_ULT_MODIF, D.FOLIO, DD.UNIDADES, DD.CLAVE_ARTICULO, DD.TIPO_MOVTO, C.NOMBRE AS CONCEPTO"+
                                                        " FROM DOCTOS_IN D JOIN DOCTOS_IN_DET DD ON D.DOCTO_IN_ID = DD.DOCTO_IN_ID JOIN CONCEPTOS_IN C ON D.CONCEPTO_IN_ID = C.CONCEPTO_IN_ID" +
                                                        " WHERE D.FECHA >= @FECHA AND D.SUCURSAL_ID = @SUCURSAL_ID AND DD.ALMACEN_ID = @ALMACEN_ID AND DD.ARTICULO_ID = @ARTICULO_ID AND DD.APLICADO = 'S' AND DD.CANCELADO = 'N' ";

        /// <summary>
        /// Each entry is moved to the stock it would have at the time of the query. An entry (E)
        /// adds units and an exit (S) subtracts them. Example: counted 10, then S 3 and E 1 gives
        /// 8. Any other movement type throws an exception. The connection is opened here and always
        /// closed, so it must come in closed.
        /// </summary>
        public static void ChecarMovsPosteriores(List<HgConteoPartida> pConteo, List<string> pObs, int pAlmId, int pSucId, DbConnection pBdConn)
        {
            try
            {
                pBdConn.Open();

                // One command serves every item. Parameters are created once without values, and
                // only their values change inside the loop.
                DbCommand bdCommand = pBdConn.CreateCommand();
                bdCommand.CommandType = System.Data.CommandType.Text;
                bdCommand.CommandText = cSelectMovsPosteriores;

                DbParameter bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@FECHA_HORA";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@ALMACEN_ID";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@ARTICULO_ID";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@SUCURSAL_ID";
                bdCommand.Parameters.Add(bdParameter);

                // Warehouse and branch stay fixed, while date and item change on each loop pass.
                bdCommand.Parameters["@ALMACEN_ID"].Value = pAlmId;
                bdCommand.Parameters["@SUCURSAL_ID"].Value = pSucId;

                DbDataReader bdDataReader;
                string lArtClave = string.Empty;
                // HgConteoPartida is a class, so each change made through lParConteo lands
                // directly in the caller's list.
                foreach (HgConteoPartida lParConteo in pConteo)
                {
                    // Movements are filtered by last-modified time at or after the earliest count
                    // time, so a movement edited after counting also counts.
                    bdCommand.Parameters["@FECHA_HORA"].Value = lParConteo.FechaHora;
                    bdCommand.Parameters["@ARTICULO_ID"].Value = lParConteo.ArtId;
                    // A fresh reader is opened for each item. It is closed before the next pass so
                    // the same command can run again on this connection.
                    bdDataReader = bdCommand.ExecuteReader();
                    while (bdDataReader.Read())
                    {
                        if (bdDataReader["TIPO_MOVTO"].ToString() == "E")
                        {
                            // UNIDADES is parsed from its string form in the current culture. A
                            // NULL value becomes an empty string, and float.Parse throws on it.
                            lParConteo.Conteo = lParConteo.Conteo + float.Parse(bdDataReader["UNIDADES"].ToString());
                        }
                        else if(bdDataReader["TIPO_MOVTO"].ToString() == "S")
                        {
                            lParConteo.Conteo = lParConteo.Conteo - float.Parse(bdDataReader["UNIDADES"].ToString());
                        }
                        else {
                            // Entries processed before the throw keep their changes and their
                            // notes, because pConteo and pObs are modified in place. The finally
                            // block still closes the connection.
                            throw new ApplicationException("El tipo de movimiento debe ser 'E' o 'S'.");
                        }
                        // Each movement row adds one note with the item key, date, concept, folio,
                        // type and last-modified time.
                        pObs.Add("Movimiento posterior al conteo para el artículo con clave: " + bdDataReader["CLAVE_ARTICULO"].ToString() + ", " +
                                                                                                             "Datos del movimiento: " + bdDataReader["FECHA"].ToString() + ", " +
                                                                                                                                        bdDataReader["CONCEPTO"].ToString() + ", " +
                                                                                                                                        bdDataReader["FOLIO"].ToString() + ", " +
                                                                                                                                        bdDataReader["TIPO_MOVTO"].ToString() + ", " +
                                                                                                                                        bdDataReader["FECHA_HORA_ULT_MODIF"].ToString());
                        // Only set when a movement exists. It stays from an earlier item
                        // otherwise, although a negative count needs at least one movement.
                        lArtClave = bdDataReader["CLAVE_ARTICULO"].ToString();
                    }
                    bdDataReader.Close();
                    // Negative results are clamped to 0 and the change is recorded in pObs.
                    if (lParConteo.Conteo < 0)
                    {
                        lParConteo.Conteo = 0;
                        pObs.Add("Se ajustó a 0 el conteo del artículo con clave: " + lArtClave + " debido a que después de contemplar los movimientos posteriores el conteo había tomado un valor negativo.");
                    }
                }
            }
            finally
            {
                // Runs on success and on any exception, including the one for an unknown movement
                // type.
                pBdConn.Close();
            }
        }

        /// <summary>
        /// Adds a zero-count entry for each stocked item with nonzero stock on pFecha in the chosen
        /// lines that is missing from pConteo. Nothing happens if no line is chosen, which also
        /// avoids an empty IN list.
        /// </summary>
        public static void AddNoContados(List<HgConteoPartida> pConteo, List<int> pIdsLineasContadas, int pAlmId, int pSucId, DateTime pFecha, DbConnection pBdConn)
        {

            if (pIdsLineasContadas.Count == 0){
                return;
            }

            try
            {
                pBdConn.Open();

                DbCommand bdCommand = pBdConn.CreateCommand();
                bdCommand.CommandType = System.Data.CommandType.Text;
                // Starts from the query prefix that ends in "IN (". The loop below appends each id
                // followed by a comma, and the last id followed by ")".
                StringBuilder sbSelectLineas = new StringBuilder(HgDocInvFisicoMovsPosteriores.cSelectNoContadosInicio);
                int i;

                // The line ids are ints, so they are written into the IN list directly. Example:
                // ids 4 and 9 append "4,9)".
                for (i = 0; i <= pIdsLineasContadas.Count - 1; i++)
                {
                    if (i == pIdsLineasContadas.Count - 1)
                    {
                        sbSelectLineas.Append(pIdsLineasContadas.ElementAt(i).ToString() + ")");
                    }
                    else {
                        sbSelectLineas.Append(pIdsLineasContadas.ElementAt(i).ToString() + ",");
                    }
                }
                // Must be appended after the IN list is closed, or the ORDER BY would land inside
                // the parentheses.
                sbSelectLineas.Append(HgDocInvFisicoMovsPosteriores.cSelectNoContadosFin);
                bdCommand.CommandText = sbSelectLineas.ToString();


                // These values are parameters, so they are passed to EXIVAL_ART. It computes stock
                // for this warehouse and branch as of pFecha.
                DbParameter bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@ALMACEN_ID";
                bdParameter.Value = pAlmId;
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@SUCURSAL_ID";
                bdParameter.Value = pSucId;
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@FECHA";
                bdParameter.Value = pFecha;
                bdCommand.Parameters.Add(bdParameter);

                DbDataReader bdDataReader = bdCommand.ExecuteReader();
                while (bdDataReader.Read())
                {
                    // Compares ids as strings, so ArtId 12 matches an ARTICULO_ID of "12". Entries
                    // added earlier in this loop are in pConteo too, so a repeated ARTICULO_ID row
                    // is added only once. The check scans the whole list for every row.
                    if (!pConteo.Exists(partida => partida.ArtId.ToString() == bdDataReader["ARTICULO_ID"].ToString()))
                    {
                        HgConteoPartida newPartidaConteo = new HgConteoPartida();
                        // The id is taken from the reader's string form and must parse as an int.
                        newPartidaConteo.ArtId = int.Parse(bdDataReader["ARTICULO_ID"].ToString());
                        newPartidaConteo.ArtClave = bdDataReader["CLAVE_ARTICULO"].ToString();
                        newPartidaConteo.ArtNombre = bdDataReader["NOMBRE"].ToString();
                        // Usuario is left empty to mark these added entries. ChecarMovsDia relies
                        // on this marker.
                        newPartidaConteo.Conteo = 0;
                        // These entries carry the current time instead of a count time, since no
                        // count file supplied one.
                        newPartidaConteo.FechaHora = DateTime.Now;
                        newPartidaConteo.Usuario = string.Empty;
                        pConteo.Add(newPartidaConteo);
                    }
                }

                // The reader is closed before the finally block closes the connection.
                bdDataReader.Close();
            }
            finally
            {
                pBdConn.Close();
            }

        }

        /// <summary>
        /// Applies movements dated on or after pFecha, but only to entries added by AddNoContados.
        /// It must run after AddNoContados, since consolidated entries carry the user "CONSOLIDADO"
        /// and are skipped.
        /// </summary>
        public static void ChecarMovsDia(List<HgConteoPartida> pConteo, List<string> pObs, int pAlmId, int pSucId, DateTime pFecha, DbConnection pBdConn)
        {
            try
            {
                // Opened here and closed in the finally block, like the other two methods, so the
                // caller passes it closed.
                pBdConn.Open();

                DbCommand bdCommand = pBdConn.CreateCommand();
                bdCommand.CommandType = System.Data.CommandType.Text;
                bdCommand.CommandText = cSelectMovsDia;

                DbParameter bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@FECHA";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@ALMACEN_ID";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@ARTICULO_ID";
                bdCommand.Parameters.Add(bdParameter);

                bdParameter = bdCommand.CreateParameter();
                bdParameter.ParameterName = "@SUCURSAL_ID";
                bdCommand.Parameters.Add(bdParameter);

                // Unlike ChecarMovsPosteriores, the date here is one value for all entries. Only
                // the item id changes per pass.
                bdCommand.Parameters["@FECHA"].Value = pFecha;
                bdCommand.Parameters["@ALMACEN_ID"].Value = pAlmId;
                bdCommand.Parameters["@SUCURSAL_ID"].Value = pSucId;

                DbDataReader bdDataReader;
                string lArtClave = string.Empty;
                foreach (HgConteoPartida lParConteo in pConteo)
                {
                    // Counted entries were already adjusted by ChecarMovsPosteriores.
                    if (lParConteo.Usuario != string.Empty)
                    {
                        continue;
                    }
                    bdCommand.Parameters["@ARTICULO_ID"].Value = lParConteo.ArtId;
                    // Runs only for entries with an empty Usuario, so consolidated entries cost no
                    // query.
                    bdDataReader = bdCommand.ExecuteReader();
                    while (bdDataReader.Read())
                    {
                        if (bdDataReader["TIPO_MOVTO"].ToString() == "E")
                        {
                            // Same rule as in ChecarMovsPosteriores: E adds units, S subtracts
                            // them, and any other type throws after earlier entries have already
                            // been changed.
                            lParConteo.Conteo = lParConteo.Conteo + float.Parse(bdDataReader["UNIDADES"].ToString());
                        }
                        else if (bdDataReader["TIPO_MOVTO"].ToString() == "S")
                        {
                            lParConteo.Conteo = lParConteo.Conteo - float.Parse(bdDataReader["UNIDADES"].ToString());
                        }
                        else
                        {
                            throw new ApplicationException("El tipo de movimiento debe ser 'E' o 'S'.");
                        }
                        // These notes start with "- ", which sets them apart from the notes of
                        // ChecarMovsPosteriores in the same pObs list.
                        pObs.Add("- Movimiento del día o posterior para el artículo no contado con clave: " + bdDataReader["CLAVE_ARTICULO"].ToString() + ", " +
                                                                                                             "Datos del movimiento: " + bdDataReader["FECHA"].ToString() + ", " +
                                                                                                                                        bdDataReader["CONCEPTO"].ToString() + ", " +
                                                                                                                                        bdDataReader["FOLIO"].ToString() + ", " +
                                                                                                                                        bdDataReader["TIPO_MOVTO"].ToString() + ", " +
                                                                                                                                        bdDataReader["FECHA_HORA_ULT_MODIF"].ToString());
                        lArtClave = bdDataReader["CLAVE_ARTICULO"].ToString();
                    }
                    bdDataReader.Close();
                    // Example: an added entry starts at 0, an exit of 2 takes it to -2, and it is
                    // reset to 0 with a note. The note uses the entry's own ArtClave, so it is
                    // right even when the item had no movement.
                    if (lParConteo.Conteo < 0)
                    {
                        lParConteo.Conteo = 0;
                        pObs.Add("- Se ajustó a 0 el conteo del artículo con clave " + lParConteo.ArtClave + " debido a que después de contemplar los movimientos del día o posteriores el conteo había tomado un valor negativo.");
                    }
                }
            }
            finally
            {
                // Closes the connection even when a parse or movement-type exception interrupts
                // the loop.
                pBdConn.Close();
            }
        }
    }
}
