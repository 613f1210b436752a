/*
 * Drives the program's dialogs with Guion. Each test queues steps and then makes the blocking call
 * inside the using block. The steps wait for the dialog, fill its private fields, invoke its
 * private handlers, assert and press a button. Guion's Dispose then rethrows any step failure, so
 * a failed assertion inside a dialog fails the test after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HgComun;
using HgLoginWin.Forms;
using HgMspInventarios;
using WeldaRex.Dialogos;
using WeldaRex.Forms;
using Xunit;

namespace WeldaRex.Tests
{
    public class DialogosTests
    {
        /// <summary>
        /// BeginInvoke queues the click on the form's message loop, so it runs after the current
        /// tick handler and its step have returned.
        /// </summary>
        static void Pulsar(Form frm, Button boton)
        {
            frm.BeginInvoke((Action)(() => boton.PerformClick()));
        }

        /// <summary>
        /// Returns false while the search form is not open so Guion retries. Once open, it sets the
        /// text and simulates Enter by invoking the private KeyDown handler, then passes the form
        /// and its grid to despues.
        /// </summary>
        static Func<bool> Buscar(string texto, Action<FrmBuscarEnPartidas, DataGridView> despues)
        {
            return () =>
            {
                FrmBuscarEnPartidas frm = Guion.Abierta<FrmBuscarEnPartidas>();
                if (frm == null) return false;
                Guion.Campo<TextBox>(frm, "txtbxTexto").Text = texto;
                Guion.Invocar(frm, "txtbxTexto_KeyDown", frm, new KeyEventArgs(Keys.Enter));
                despues(frm, Guion.Campo<DataGridView>(frm, "grdvwDetalles"));
                return true;
            };
        }

        static string[] Claves(DataGridView grid)
        {
            // Reads the ClaveArt cell of every row in grid order.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ClaveArt"].Value.ToString()).ToArray();
        }

        [Fact]
        public void BuscaEnLasPartidasYDevuelveElIdDeLaElegida()
        {
            Bd.RegistrarSesiones();
            HgPersInvFisico pers = new HgPersInvFisico(Bd.Empresa);
            HgDocInvFisico inv = HgMspInventarios.InvFisico.HgMapConteoToInvFisico.GetInvFisico(1, 1, Bd.Usuario, new[] {
                new HgMspInventarios.InvFisico.HgConteoPartida { ArtId = 101, ArtClave = "MAR-16", Conteo = 1 },
                new HgMspInventarios.InvFisico.HgConteoPartida { ArtId = 103, ArtClave = "TOR-14", Conteo = 2 },
                new HgMspInventarios.InvFisico.HgConteoPartida { ArtId = 104, ArtClave = "PIN-BL19", Conteo = 3 } });
            pers.Guardar(inv);
            // Reloaded from the database, so each line carries the Id the test compares against
            // the returned id.
            List<HgIArtClaveNombre> lineasInv = ((HgDocInvFisico)pers.Recuperar(inv.Id)).Partidas.Cast<HgIArtClaveNombre>().ToList();
            List<HgIArtClaveNombre> lineasDoc = ((HgDocInv)new HgPersDocInv(Bd.Empresa).Recuperar(1)).Partidas.Cast<HgIArtClaveNombre>().ToList();
            int id;

            // All four searches run in one open dialog. "MARTILLO" in uppercase still finds MAR-16
            // and an empty text shows no rows. "blanca" then leaves article 104's line, and
            // pressing Aceptar returns that line's Id.
            using (new Guion(
                Buscar("tor", (frm, grid) => Assert.Equal(new[] { "TOR-14" }, Claves(grid))),
                Buscar("MARTILLO", (frm, grid) =>
                {
                    Assert.Equal(new[] { "MAR-16" }, Claves(grid));
                    // The Id column stays hidden from the user.
                    Assert.False(grid.Columns["Id"].Visible);
                }),
                Buscar("", (frm, grid) => Assert.Equal(0, grid.Rows.Count)),
                Buscar("blanca", (frm, grid) => Pulsar(frm, Guion.Campo<Button>(frm, "btnAceptar")))))
            {
                Assert.Equal(DialogResult.OK, FrmBuscarEnPartidas.Ejecutar(null, "Buscar", lineasInv, out id));
            }
            Assert.Equal(lineasInv.Single(p => p.ArtId == 104).Id, id);

            using (new Guion(Buscar("O", (frm, grid) =>
            {
                // "O" matches four lines of document 1. Row index 2 is TOR-14, and pressing Return
                // on it returns that line's Id.
                Assert.Equal(new[] { "MAR-16", "DES-PL", "TOR-14", "BRO-2" }, Claves(grid));
                grid.CurrentCell = grid.Rows[2].Cells["ClaveArt"];
                frm.BeginInvoke((Action)(() => Guion.Invocar(frm, "grdvwDetalles_KeyDown", grid, new KeyEventArgs(Keys.Return))));
            })))
            {
                Assert.Equal(DialogResult.OK, FrmBuscarEnPartidas.Ejecutar(null, "Buscar", lineasDoc, out id));
            }
            Assert.Equal(lineasDoc.Single(p => p.ClaveArt == "TOR-14").Id, id);

            using (new Guion(Buscar("bro", (frm, grid) =>
                frm.BeginInvoke((Action)(() => Guion.Invocar(frm, "grdvwDetalles_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 0)))))))
            {
                Assert.Equal(DialogResult.OK, FrmBuscarEnPartidas.Ejecutar(null, "Buscar", lineasDoc, out id));
            }
            Assert.Equal(lineasDoc.Single(p => p.ClaveArt == "BRO-2").Id, id);
        }

        [Fact]
        public void ElDialogoDeProgresoSoloSeCierraForzado()
        {
            using (FrmDialogoProgreso frm = new FrmDialogoProgreso())
            {
                frm.Show();
                frm.SetCaption("Aplicando inventario");
                frm.SetProgreso("Guardando documentos", 50);
                // Pumps pending messages so the caption and label updates, and later the Close
                // request, are processed before the asserts.
                Application.DoEvents();
                Assert.Equal("Aplicando inventario", frm.Text);
                Assert.Equal("Guardando documentos", Guion.Campo<Label>(frm, "lblActividad").Text);

                frm.Close();
                Application.DoEvents();
                // A plain Close leaves the progress dialog open; only ForceClose hides it.
                Assert.True(frm.Visible);

                frm.ForceClose();
                Assert.False(frm.Visible);
            }
        }

        /// <summary>
        /// Finds the framework's visible message box form by its type name and waits until its
        /// private buttons_placed flag is true, so its buttons exist. It records caption, text,
        /// buttons, default button and alert type separated by "|", then presses the button chosen
        /// by boton.
        /// </summary>
        internal static Func<bool> Mensaje(List<string> vistos, Func<Form, Button> boton)
        {
            return () =>
            {
                Form frm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (frm == null || !Guion.Campo<bool>(frm, "buttons_placed")) return false;
                vistos.Add(frm.Text + "|" + Guion.Campo<string>(frm, "msgbox_text") + "|" + Guion.Campo<MessageBoxButtons>(frm, "msgbox_buttons") + "|" + Guion.Campo<MessageBoxDefaultButton>(frm, "msgbox_default") + "|" + Guion.Campo<object>(frm, "alert_type"));
                Pulsar(frm, boton(frm));
                return true;
            };
        }

        [Fact]
        public void MuestraLosMensajesYLosDetalles()
        {
            List<string> vistos = new List<string>();
            DialogResult confirmacion;
            // The steps pair with the three calls in order. The first two press buttons[0], which
            // is OK. The third presses buttons[1], which for YesNo is No, so the confirmation
            // returns DialogResult.No.
            using (new Guion(
                Mensaje(vistos, f => Guion.Campo<Button[]>(f, "buttons")[0]),
                Mensaje(vistos, f => Guion.Campo<Button[]>(f, "buttons")[0]),
                Mensaje(vistos, f => Guion.Campo<Button[]>(f, "buttons")[1])))
            {
                HgDialogos.MensajeError(null, "No se pudo", "Error");
                HgDialogos.MensajeInformativo(null, "Listo", "Aviso");
                confirmacion = HgDialogos.MensajeConfirmación(null, "¿Aplicar?", "Confirmar");
            }
            // Error messages use OK with the Error type, information messages use Information, and
            // the confirmation uses YesNo with the second button as default and the Warning type.
            Assert.Equal(new[] { "Error|No se pudo|OK|Button1|Error", "Aviso|Listo|OK|Button1|Information", "Confirmar|¿Aplicar?|YesNo|Button2|Warning" }, vistos);
            Assert.Equal(DialogResult.No, confirmacion);

            List<string> detalles = new List<string> { "MAR-16 no encontrado", "TOR-14 ajustado a 0" };
            DialogResult[] resultados = new DialogResult[2];
            // In the first pass there is no Cancelar button, so Aceptar is pressed and the call
            // returns OK. In the second pass Cancelar is visible and pressed, and the call returns
            // Cancel.
            for (int i = 0; i < 2; i++)
            {
                bool conCancelar = i == 1;
                using (new Guion(() =>
                {
                    FrmDialogoMensajeDetalles frm = Guion.Abierta<FrmDialogoMensajeDetalles>();
                    if (frm == null) return false;
                    Assert.Equal("Observaciones", frm.Text);
                    Assert.Equal("Se encontraron observaciones:", Guion.Campo<Label>(frm, "lblTexto").Text);
                    // The list box shows the details in the order given.
                    Assert.Equal(detalles, Guion.Campo<ListBox>(frm, "lstbxDetalles").Items.Cast<string>());
                    Assert.True(Guion.Campo<Button>(frm, "btnAceptar").Visible);
                    Assert.Equal(conCancelar, Guion.Campo<Button>(frm, "btnCancelar").Visible);
                    Pulsar(frm, Guion.Campo<Button>(frm, conCancelar ? "btnCancelar" : "btnAceptar"));
                    return true;
                }))
                {
                    resultados[i] = HgDialogos.MensajeConDetallesString(null, "Se encontraron observaciones:", "Observaciones", detalles, conCancelar);
                }
            }
            Assert.Equal(new[] { DialogResult.OK, DialogResult.Cancel }, resultados);
        }
    }
}
