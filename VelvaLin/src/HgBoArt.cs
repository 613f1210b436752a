/*
 * Carries one article's name and storable flag, as filled in by HgPersArt.
 */
using System;
using HgComun.Bo;
using HgComun.Pers;
using HgComun.Conversiones;
using System.Data.Common;

namespace VelvaLin
{
    public class HgBoArt:HgBo
    {

        public String Nombre {get;set;}
        public Boolean EsAlmacenable { get; set; }
    }
}
