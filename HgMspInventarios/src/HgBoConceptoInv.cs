/*
 * Inventory concept read from conceptos_in by HgPersConceptoInv.Recuperar. AplicarInvFisico
 * requires FolioAutom true and TipoCalculoCosto "C" on both concepts it uses.
 */
using HgComun.Bo;

namespace HgMspInventarios
{
    public class HgBoConceptoInv:HgBo
    {
        public string Nombre { get; set; }
        public bool FolioAutom { get; set; }
        public string SigFolio { get; set; }
        public string Naturaleza { get; set; }
        public bool EsPredef { get; set; }
        public string IdInterno { get; set; }
        public string TipoCalculoCosto { get; set; }
        public string CuentaContable { get; set; }
    }
}
