/*
 * User business object with a name, a company-access code and a status.
 */
namespace HgComun.Bo
{
    public class HgBoUsuarioMsp : HgBo
    {
        public string Nombre { get; set; }
        public string AccesoEmpresas { get; set; }
        public string Estatus { get; set; }

        public HgBoUsuarioMsp() { }
    }
}
