/*
 * One counted line of a physical count; AplicarInvFisico compares its Unidades with the system
 * stock.
 */
using System;
using HgComun;

namespace HgMspInventarios
{
    [Serializable]
    public class HgDocInvFisicoPartida:HgIArtClaveNombre
    {
        public int Id { get; set; }
        public string ClaveArt { get; set; }
        public int ArtId { get; set; }
        public string ArtNombre { get; set; }
        public double Unidades { get; set; }
    }
}
