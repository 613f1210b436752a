/*
 * Business object adding a Nombre to HgBo; HgPersArticulo fills it from articulos.
 */
using HgComun.Bo;

namespace HgMspInventarios
{
    public class HgBoArticulo:HgBo
    {
        public string Nombre { get; set; }
    }
}
