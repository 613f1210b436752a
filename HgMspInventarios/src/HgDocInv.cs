/*
 * Inventory document header with its movement lines, built in memory by AplicarInvFisico and
 * passed to HgPersDocInv to save, apply or delete. Partidas starts as an empty list, so callers
 * can add lines and test Count without checking for null.
 */
using System;
using System.Collections.Generic;
using HgComun.Bo;
using HgComun.Conversiones;

namespace HgMspInventarios
{
    [Serializable]
    public class HgDocInv:HgBoDocto
    {
        public int AlmacenId { get; set; }
        public int SucursalId { get; set; }
        public int ConceptoId { get; set; }
        public string Folio { get; set; }
        /// <summary>
        /// Recomputed on each read from Folio through HgDataToStr.FolioToStr; it has no setter or
        /// stored value.
        /// </summary>
        public string FolioSinJustificar { get { return HgDataToStr.FolioToStr(Folio); } }
        public string NaturalezaConcepto { get; set; }
        public DateTime Fecha { get; set; }
        public int AlmacenDestinoId { get; set; }
        public int CentroCostoId { get; set; }
        public bool Cancelado { get; set; }
        public bool Aplicado { get; set; }
        public string Descripcion { get; set; }
        public string CuentaConcepto { get; set; }
        public bool FormaEmitida { get; set; }
        public bool Contabilizado { get; set; }
        public List<HgDocInvPartida> Partidas { get; set; }

        public HgDocInv()
        {
            Partidas = new List<HgDocInvPartida>();
        }
    }
}
