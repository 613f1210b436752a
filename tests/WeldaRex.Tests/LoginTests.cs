/*
 * Drives the login and company-selection forms through Guion steps, each of which finds an open
 * form, fills its fields by control name and queues a button click. A step returns false until its
 * form and data are ready, and true once it has acted. FrmLoginMsp.Ejecutar runs the forms, and
 * the test then checks the dialog result and what HgSesionesBd holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HgComun.ConexionesMsp;
using HgComun.Pers;
using WeldaRex.Forms;
using Xunit;

namespace WeldaRex.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// The login form is ready once its connection list has been filled.
        /// </summary>
        static bool ConConexiones(FrmLoginMsp frm)
        {
            return frm != null && Guion.Campo<ComboBox>(frm, "cmbxConexiones").Items.Count > 0;
        }

        static void Escribir(FrmLoginMsp frm, string usuario, string contraseña)
        {
            Guion.Campo<TextBox>(frm, "txtbxUsuario").Text = usuario;
            Guion.Campo<TextBox>(frm, "txtbxContraseña").Text = contraseña;
        }

        /// <summary>
        /// BeginInvoke queues the click on the form's UI thread and returns at once, so a modal
        /// form the click opens does not block the step.
        /// </summary>
        static void Pulsar(Form frm, string boton)
        {
            frm.BeginInvoke((Action)(() => Guion.Campo<Button>(frm, boton).PerformClick()));
        }

        [Fact]
        public void EntraConLaConexionElUsuarioYLaEmpresaElegida()
        {
            HgSesionesBd.Instancia.Inicializar();
            List<string> empresas = null;
            DialogResult resultado;
            using (new Guion(
                () =>
                {
                    FrmLoginMsp frm = Guion.Abierta<FrmLoginMsp>();
                    if (!ConConexiones(frm)) return false;
                    Assert.Equal("Local", Guion.Campo<ComboBox>(frm, "cmbxConexiones").Text);
                    Escribir(frm, "inventarios", Bd.Contraseña);
                    Pulsar(frm, "btnAceptar");
                    return true;
                },
                () =>
                {
                    FrmSeleccionarEmpresaMsp frm = Guion.Abierta<FrmSeleccionarEmpresaMsp>();
                    if (frm == null || Guion.Campo<ListBox>(frm, "lstbxEmpresas").Items.Count == 0) return false;
                    empresas = Guion.Campo<ListBox>(frm, "lstbxEmpresas").Items.Cast<string>().ToList();
                    Pulsar(frm, "btnAceptar");
                    return true;
                }))
            {
                resultado = FrmLoginMsp.Ejecutar();
            }

            Assert.Equal(DialogResult.OK, resultado);
            Assert.Equal(new[] { "DEMO" }, empresas);
            Assert.Equal("INVENTARIOS", HgSesionesBd.Instancia.Usuario);
            // The user name is stored upper-cased, and the session's company database points at
            // the chosen company's file.
            Assert.Contains("/weldarex/DEMO.fdb", HgSesionesBd.Instancia.GetBd("empresa").ConnectionString);
            Assert.Equal("Ferretería Demo, S.A. de C.V.", new HgPersRegistryEmpresa(HgSesionesBd.Instancia.GetBd("empresa")).GetValorRegistry("Nombre"));
        }

        [Fact]
        public void RechazaCamposVaciosContraseñaErroneaYUsuarioSinPermisoYSinEmpresas()
        {
            HgSesionesBd.Instancia.Inicializar();
            DialogResult resultado;
            List<string> vistos = new List<string>();
            using (new Guion(
                () =>
                {
                    FrmLoginMsp frm = Guion.Abierta<FrmLoginMsp>();
                    if (!ConConexiones(frm)) return false;
                    Escribir(frm, Bd.Usuario, "");
                    // HacerLogin is called directly, so errors come back as exceptions instead of
                    // message boxes.
                    Assert.Contains("Debe indicar un nombre de usuario", Assert.Throws<ApplicationException>(() => Guion.Invocar(frm, "HacerLogin")).Message);
                    Escribir(frm, Bd.Usuario, "mala");
                    Assert.Contains("incorrectos", Assert.Throws<ApplicationException>(() => Guion.Invocar(frm, "HacerLogin")).Message);
                    Escribir(frm, "CONSULTA", "con2026");
                    Assert.Contains("No tiene permiso", Assert.Throws<ApplicationException>(() => Guion.Invocar(frm, "HacerLogin")).Message);
                    // A refused login leaves no session state: no provider factory, no user and no
                    // config database.
                    Assert.Null(HgPers.DbProvFact);
                    Assert.Equal(string.Empty, HgSesionesBd.Instancia.Usuario);
                    Assert.Throws<KeyNotFoundException>(() => HgSesionesBd.Instancia.GetBd("config"));
                    Escribir(frm, "", "");
                    // The button handler shows the empty-user error as a message box, which the
                    // next step records and dismisses with its first button.
                    frm.BeginInvoke((Action)(() => Guion.Invocar(frm, "button1_Click", null, EventArgs.Empty)));
                    return true;
                },
                DialogosTests.Mensaje(vistos, f => Guion.Campo<Button[]>(f, "buttons")[0]),
                () =>
                {
                    FrmLoginMsp frm = Guion.Abierta<FrmLoginMsp>();
                    // Only that one message was shown.
                    Assert.Contains("Debe indicar un nombre de usuario", Assert.Single(vistos));
                    Escribir(frm, "SINEMPRESA", "sin2026");
                    Pulsar(frm, "btnAceptar");
                    return true;
                },
                () =>
                {
                    FrmSeleccionarEmpresaMsp frm = Guion.Abierta<FrmSeleccionarEmpresaMsp>();
                    // For a user with no companies the selection form has an empty list and a
                    // disabled accept button.
                    if (frm == null || Guion.Campo<Button>(frm, "btnAceptar").Enabled) return false;
                    Assert.Empty(Guion.Campo<ListBox>(frm, "lstbxEmpresas").Items);
                    Pulsar(frm, "btnCancelar");
                    return true;
                },
                () =>
                {
                    // Cancelling the company choice returns to the login form with no metadata
                    // database registered; cancelling there ends the login with Cancel.
                    FrmLoginMsp frm = Guion.Abierta<FrmLoginMsp>();
                    if (frm == null) return false;
                    Assert.Throws<KeyNotFoundException>(() => HgSesionesBd.Instancia.GetBd("metadatos"));
                    Pulsar(frm, "btnCancelar");
                    return true;
                }))
            {
                resultado = FrmLoginMsp.Ejecutar();
            }
            Assert.Equal(DialogResult.Cancel, resultado);
        }
    }
}
