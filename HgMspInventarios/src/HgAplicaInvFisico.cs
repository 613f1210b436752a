/*
 * Applies a physical inventory count to stock in the company database. AplicarInvFisico first
 * rejects a count that is cancelled or already applied, then loads and checks the two
 * count-adjustment concepts. It compares each counted line with the system stock at the count
 * date, putting surpluses into one entry document and shortages into one exit document. Documents
 * that received lines are saved, then applied, and only then is the count marked applied through
 * HgPersInvFisico. Any failure deletes both documents and rethrows, and the "empresa" and "config"
 * sessions of HgSesionesBd must be available before the call.
 */
using System;
using HgComun.Pers;
using HgComun.ConexionesMsp;

namespace HgMspInventarios
{
    public class HgAplicaInvFisico
    {
        public void AplicarInvFisico(HgDocInvFisico docInvFisico)
        {
            if (docInvFisico.Cancelado)
            {
                throw new ApplicationException("El Inventario físico está cancelado.");
            }

            if (docInvFisico.Aplicado)
            {
                throw new ApplicationException("El Inventario físico ya está aplicado.");
            }

            HgPersConceptoInv persConceptoInv = new HgPersConceptoInv(HgSesionesBd.Instancia.GetBd("empresa"));

            // The entry and exit concepts are found by the internal ids "F" and "f", which differ
            // only in case. A missing concept comes back as an object with Id 0 rather than null,
            // which is why the checks below test Id.
            HgBoConceptoInv bo_conceptoEntrada = (HgBoConceptoInv)persConceptoInv.RecuperarPorIdInterno("F");
            HgBoConceptoInv bo_conceptoSalida = (HgBoConceptoInv)persConceptoInv.RecuperarPorIdInterno("f");

            //Verificando configuraciones.
            if (bo_conceptoEntrada.Id == 0)
            {
                throw new ApplicationException("No se pudo localizar en Microsip el concepto de Inventario fisco (entrada).");
            }

            if (bo_conceptoSalida.Id == 0)
            {
                throw new ApplicationException("No se pudo localizar en Microsip el concepto de Inventario fisco (salida).");
            }

            // Both documents are built below without a Folio value, so each concept must assign
            // folios automatically; both must also calculate cost, stored as TipoCalculoCosto "C".
            if (!bo_conceptoEntrada.FolioAutom)
            {
                throw new ApplicationException("El concepto de Inventario fisco (entrada) en Microsip debe manejar folios automáticos.");
            }

            if (!bo_conceptoSalida.FolioAutom)
            {
                throw new ApplicationException("El concepto de Inventario fisco (salida) en Microsip debe manejar folios automáticos.");
            }

            if (bo_conceptoEntrada.TipoCalculoCosto != "C")
            {
                throw new ApplicationException("El concepto de Inventario fisco (entrada) en Microsip debe tener activa la opción 'Calcular el costo de los movimientos'.");
            }

            if (bo_conceptoSalida.TipoCalculoCosto != "C")
            {
                throw new ApplicationException("El concepto de Inventario fisco (salida) en Microsip debe tener activa la opción 'Calcular el costo de los movimientos'.");
            }

            // The current user is read from the "config" database, not "empresa", and its name is
            // stamped as creator and last modifier on both documents.
            HgComun.Bo.HgBoUsuarioMsp usuario = new HgPersUsuarioMsp(HgSesionesBd.Instancia.GetBd("config")).GetUsuarioActual();

            // Both documents share warehouse, branch, date and description and differ only in
            // concept, NaturalezaConcepto and account; both are built even if they end up with no
            // lines.
            HgDocInv doc_entrada = new HgDocInv()
            {
                AlmacenId = docInvFisico.AlmacenId,
                SucursalId = docInvFisico.SucursalId,
                ConceptoId = bo_conceptoEntrada.Id,
                NaturalezaConcepto = "E",
                Fecha = docInvFisico.Fecha,
                Cancelado = false,
                Aplicado = false,
                Descripcion = "Ajuste por Inventario físico con folio: " + docInvFisico.FolioSinJustificar,
                CuentaConcepto = bo_conceptoEntrada.CuentaContable,
                FormaEmitida = false,
                Contabilizado = false,
                SistemaOrigen = "IF",
                UsuarioCreador = usuario.Nombre,
                UsuarioUltModif = usuario.Nombre
            };

            HgDocInv doc_salida = new HgDocInv()
            {
                AlmacenId = docInvFisico.AlmacenId,
                SucursalId = docInvFisico.SucursalId,
                ConceptoId = bo_conceptoSalida.Id,
                NaturalezaConcepto = "S",
                Fecha = docInvFisico.Fecha,
                Cancelado = false,
                Aplicado = false,
                Descripcion = "Ajuste por Inventario físico con folio: " + docInvFisico.FolioSinJustificar,
                CuentaConcepto = bo_conceptoSalida.CuentaContable,
                FormaEmitida = false,
                Contabilizado = false,
                SistemaOrigen = "IF",
                UsuarioCreador = usuario.Nombre,
                UsuarioUltModif = usuario.Nombre
            };

            /*Recorriendo partidas del documento para determinar si son de entrada
            o salida y conformar los documentos de inventario respectivos.*/
            double exist;
            HgPersAlmacen persAlmacen = new HgPersAlmacen(HgSesionesBd.Instancia.GetBd("empresa"));
            HgDocInvPartida partida;

            // The costing method is read once from the company registry key METODO_COSTEO and
            // copied into every generated line.
            string metodoCosteo = new HgPersRegistryEmpresa(HgSesionesBd.Instancia.GetBd("empresa")).GetValorRegistry("METODO_COSTEO");

            foreach (HgDocInvFisicoPartida partidaInvFisico in docInvFisico.Partidas)
            {
                // Stock is queried once per counted line, at the count date rather than the
                // current date.
                exist = persAlmacen.GetExistenciaArtAlmacen(docInvFisico.AlmacenId, partidaInvFisico.ArtId, docInvFisico.Fecha);
                // A line whose count equals the stock produces no movement at all.
                if (exist != partidaInvFisico.Unidades)
                {
                    partida = new HgDocInvPartida()
                    {
                        AlmacenId = docInvFisico.AlmacenId,
                        ClaveArt = partidaInvFisico.ClaveArt,
                        ArtId = partidaInvFisico.ArtId,
                        Cancelado = false,
                        Aplicado = false,
                        CosteoPendiente = true,
                        PedimentoPendiente = false,
                        MetodoCosteo = metodoCosteo,
                        Rol = "N",
                        Fecha = docInvFisico.Fecha
                    };

                    // Example: stock 10, counted 7 gives an exit line of 3 units in doc_salida;
                    // stock 10, counted 12 gives an entry line of 2 units in doc_entrada. Either
                    // way Unidades is the positive difference.
                    if (exist > partidaInvFisico.Unidades)
                    {
                        partida.DocInvId = doc_salida.Id;
                        partida.Unidades = exist - partidaInvFisico.Unidades;
                        partida.ConceptoId = bo_conceptoSalida.Id;
                        partida.TipoMovto = "S";
                        doc_salida.Partidas.Add(partida);
                    }
                    else
                    {
                        partida.DocInvId = doc_entrada.Id;
                        partida.Unidades = partidaInvFisico.Unidades - exist;
                        partida.ConceptoId = bo_conceptoEntrada.Id;
                        partida.TipoMovto = "E";
                        doc_entrada.Partidas.Add(partida);
                    }
                }
            }

            //Guardando documentos.
            HgPersDocInv persDocInv = new HgPersDocInv(HgSesionesBd.Instancia.GetBd("empresa"));

            // Order matters: both documents are saved and applied to stock, and only then is the
            // count marked as applied against them, so a failure leaves the count unapplied.
            try
            {

                // Documents with no lines are neither saved nor applied, so a count that matches
                // stock everywhere creates no documents but is still marked applied.
                if (doc_entrada.Partidas.Count > 0)
                {
                    persDocInv.Guardar(doc_entrada);
                }

                if (doc_salida.Partidas.Count > 0)
                {
                    persDocInv.Guardar(doc_salida);
                }

                //Aplicando los documentos de inventario creados por el proceso.
                if (doc_entrada.Partidas.Count > 0)
                {
                    // Applying starts only after both saves have succeeded.
                    persDocInv.AplicaDocto(doc_entrada);
                }

                //Aplicando los documentos de inventario creados por el proceso.
                if (doc_salida.Partidas.Count > 0)
                {
                    persDocInv.AplicaDocto(doc_salida);
                }

                //Aplicando cambios a la BD.
                HgPersInvFisico persInvFisico = new HgPersInvFisico(HgSesionesBd.Instancia.GetBd("empresa"));
                // Both documents are passed here even when one of them was never saved.
                persInvFisico.AplicaInvFisico(docInvFisico.Id, doc_entrada, doc_salida);
                // The in-memory flag is set only after the database call succeeds.
                docInvFisico.Aplicado = true;
            }
            catch
            {
                //Ante cualquier falla en el proceso eliminamos los documentos
                //(entrada y salida) de inventario creados, para que no quede nada
                //pendiente.
                persDocInv.Eliminar(doc_entrada.Id);
                persDocInv.Eliminar(doc_salida.Id);
                // Eliminar runs for both documents whichever step failed. throw; then rethrows the
                // original exception with its stack trace, but if Eliminar itself throws, that
                // exception replaces the original.
                throw;
            }
        }
    }
}
