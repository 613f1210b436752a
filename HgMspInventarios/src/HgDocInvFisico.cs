/*
 * A serializable document record holding warehouse and branch ids, a folio, a date, cancelled and
 * applied flags, a description and a list of line items. The constructor creates that list, so
 * Partidas starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using HgComun.Bo;
using HgComun.Conversiones;


namespace HgMspInventarios
{
    [Serializable]
    public class HgDocInvFisico : HgBoDocto
    {
        public int AlmacenId { get; set; }
        public int SucursalId { get; set; }
        public string Folio { get; set; }
        public string FolioSinJustificar { get { return HgDataToStr.FolioToStr(Folio); } }
        public DateTime Fecha { get; set; }
        public bool Cancelado { get; set; }
        public bool Aplicado { get; set; }
        public string Descripcion { get; set; }
        public List<HgDocInvFisicoPartida> Partidas { get; set; }

        public HgDocInvFisico()
        {
            Partidas = new List<HgDocInvFisicoPartida>();
        }
    }
}
