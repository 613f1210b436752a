/*
 * Business object that adds only a Nombre to HgBo; HgPersSucursal fills it.
 */
using HgComun.Bo;

namespace HgMspInventarios
{
    public class HgBoAlmacen:HgBo
    {
        public string Nombre { get; set; }
    }
}
