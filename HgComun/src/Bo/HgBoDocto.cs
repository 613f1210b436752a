/*
 * Extends the base business object with an origin system and the cancelling user, the cancellation
 * time and the user who authorized it.
 */
using System;

namespace HgComun.Bo
{
    [Serializable]
    public class HgBoDocto : HgBo
    {
        public string SistemaOrigen { get; set; }
        
        public string UsuarioCancelacion { get; set; }
        public DateTime FechaHoraCancelacion { get; set; }
        public string UsuarioAutCancelacion { get; set; }
    }
}
