/*
 * Movement line inside an HgDocInv. AplicarInvFisico fills it with CosteoPendiente true, Rol "N"
 * and a TipoMovto of "E" or "S" matching its document, and sets Unidades to the positive
 * difference between stock and count. CostoUnitario, CostoTotal and CentroCostoId are left unset
 * there.
 */
using System;
using HgComun;

namespace HgMspInventarios
{
    [Serializable]
    public class HgDocInvPartida:HgIArtClaveNombre
    {
        public int Id { get; set; }
        public int DocInvId { get; set; }
        public int AlmacenId { get; set; }
        public int ConceptoId { get; set; }
        public string ClaveArt { get; set; }
        public int ArtId { get; set; }
        public string ArtNombre { get; set; }
        public string TipoMovto { get; set; }
        public double Unidades { get; set; }
        public double CostoUnitario { get; set; }
        public double CostoTotal { get; set; }
        public string MetodoCosteo { get; set; }
        public bool Cancelado { get; set; }
        public bool Aplicado { get; set; }
        public bool CosteoPendiente { get; set; }
        public bool PedimentoPendiente { get; set; }
        public string Rol { get; set; }
        public DateTime Fecha { get; set; }
        public int CentroCostoId { get; set; }
    }
}
