/*
 * Serializable base business object that holds an integer Id, which the constructor sets to 0,
 * plus who created and last modified the record, when, and who authorized each change.
 */
using System;

namespace HgComun.Bo
{
    /// <summary>
    /// Clase base para los objetos de negocios.
    /// </summary>
    [Serializable]
    public class HgBo
    {
        public int Id { get; set; }

        public string UsuarioCreador { get; set; }
        public DateTime FechaHoraCreacion { get; set; }
        public string UsuarioAutCreacion { get; set; }

        public string UsuarioUltModif { get; set; }
        public DateTime FechaHoraUltModif { get; set; }
        public string UsuarioAutModif { get; set; }

        public HgBo()
        {
            this.Id = 0;
        }
    }
}
