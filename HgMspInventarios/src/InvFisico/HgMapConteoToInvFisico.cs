/*
 * Builds an unapplied, uncancelled physical inventory document for one warehouse and branch from
 * consolidated count entries, turning each entry into one document line with the counted units.
 */
using System;
using System.Collections.Generic;

namespace HgMspInventarios.InvFisico
{
    public class HgMapConteoToInvFisico
    {
        public static HgDocInvFisico GetInvFisico(int pAlmacenId, int pSucursalId, string pUsuario, IEnumerable<HgConteoPartida> pPartidas)
        {
            HgDocInvFisico nInventario = new HgDocInvFisico();
            nInventario.Id = -1;
            nInventario.AlmacenId = pAlmacenId;
            nInventario.SucursalId = pSucursalId;
            nInventario.Folio = string.Empty;
            // Fecha and FechaHoraCreacion come from two separate DateTime.Now calls and may differ
            // slightly; FechaHoraUltModif copies the creation time so those two match exactly.
            nInventario.Fecha = DateTime.Now;
            nInventario.Cancelado = false;
            nInventario.Aplicado = false;
            nInventario.Descripcion = "Capturado desde InvFisicoWeb.";
            nInventario.UsuarioCreador = pUsuario;
            nInventario.FechaHoraCreacion = DateTime.Now;
            nInventario.UsuarioUltModif = pUsuario;
            nInventario.FechaHoraUltModif = nInventario.FechaHoraCreacion;
            
            HgDocInvFisicoPartida nPartida;
            foreach(HgConteoPartida lConteoPartida in pPartidas)
            {
                nPartida = new HgDocInvFisicoPartida();
                nPartida.Id = -1;
                nPartida.ClaveArt = lConteoPartida.ArtClave;
                nPartida.ArtId = lConteoPartida.ArtId;
                // The summed Conteo becomes the line's units; lines are added in the enumeration
                // order of pPartidas.
                nPartida.Unidades = lConteoPartida.Conteo;
                nInventario.Partidas.Add(nPartida);
            }


            return nInventario;
        }
    }
}
