/*
 * Shows the companies a user may open and returns the chosen name. Ejecutar loads the user's
 * record through the "config" session connection, so the login form must have registered it first.
 * The Shown handler lists that user's companies and disables Aceptar when there are none. Aceptar
 * stores the choice in a static field, which Ejecutar returns only after an OK result; otherwise
 * it returns null.
 */
using HgComun.Bo;
using HgComun.ConexionesMsp;
using HgComun.Pers;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace WeldaRex.Forms
{
    public partial class FrmSeleccionarEmpresaMsp : FrmBase
    {
        protected HgBoUsuarioMsp UsuarioMsp;
        /// <summary>
        /// Static so Ejecutar can read it after the form is disposed; it is only read after OK,
        /// which btnAceptar_Click sets right after writing it.
        /// </summary>
        private static string _empresaSeleccionada;

        public static string Ejecutar(IWin32Window ownerWindow, string usuarioMsp)
        {
            HgPersUsuarioMsp pers = new HgPersUsuarioMsp(HgSesionesBd.Instancia.GetBd("config"));
            HgBoUsuarioMsp bousuario = pers.RecuperarPorNombre(usuarioMsp);
            using (FrmSeleccionarEmpresaMsp frm = new FrmSeleccionarEmpresaMsp() { UsuarioMsp = bousuario })
            {
                if (frm.ShowDialog(ownerWindow) == DialogResult.OK)
                {
                    return _empresaSeleccionada;
                }
            }
            return null;
        }
        

        public FrmSeleccionarEmpresaMsp()
        {
            InitializeComponent();
        }

        private void FrmSeleccionarEmpresaMsp_Shown(object sender, EventArgs e)
        {
            HgPersUsuarioMsp pers = new HgPersUsuarioMsp(HgSesionesBd.Instancia.GetBd("config"));
            List<string> empresas = pers.GetEmpresasUsuario(UsuarioMsp);
            lstbxEmpresas.DataSource = empresas;

            if (empresas.Count == 0)
            {
                btnAceptar.Enabled = false;
            }

            lstbxEmpresas.Focus();
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // With a list of strings as DataSource, SelectedValue is the selected company name
            // itself.
            _empresaSeleccionada = lstbxEmpresas.SelectedValue.ToString();
            DialogResult = DialogResult.OK;
        }
    }
}
