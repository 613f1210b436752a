/*
 * Modal picker that filters a caller-supplied list of HgIArtClaveNombre items by text and returns
 * an int read from the chosen grid row. Ejecutar builds the form, stores the list, shows it and
 * copies the selection out after it closes. A search runs from the button or from Enter in the
 * text box. A selection is made by Aceptar, a double-click or Enter in the grid, and each of these
 * goes through SeleccionarPartida.
 */
using HgComun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WeldaRex.Forms
{
    public partial class FrmBuscarEnPartidas : FrmBase
    {
        private List<HgIArtClaveNombre> _partidas;
        /// <summary>
        /// Stays -1 until SeleccionarPartida finds a current row; the Cancel path never sets it, so
        /// a cancelled dialog reports -1.
        /// </summary>
        private int _idPartidaSeleccionada = -1;

        public static DialogResult Ejecutar(IWin32Window ownerWindow,string caption, List<HgIArtClaveNombre> partidas,out int indexPartidaSeleccionada)
        {
            using (FrmBuscarEnPartidas form = new FrmBuscarEnPartidas())
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.Size = new System.Drawing.Size(600, 550);
                form._partidas = partidas;
                form.Text = caption;
                DialogResult result = form.ShowDialog(ownerWindow);
                // Read after ShowDialog returns but before the using block disposes the form.
                indexPartidaSeleccionada = form._idPartidaSeleccionada;
                return result;
            }
        }

        public FrmBuscarEnPartidas()
        {
            InitializeComponent();
        }

        private void FrmBuscarEnPartidas_Shown(object sender, EventArgs e)
        {
            btnAceptar.DialogResult = DialogResult.OK;
            btnCancelar.DialogResult = DialogResult.Cancel;
            grdvwDetalles.AllowUserToAddRows = false;
            grdvwDetalles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdvwDetalles.ReadOnly = true;
        }

        private void BuscarPartidas()
        {
            if (String.IsNullOrEmpty(txtbxTexto.Text))
            { 
                grdvwDetalles.DataSource = null;
                txtbxTexto.Focus();
                return;
            }
            // Case-insensitive substring match on either key or name; for example "tor" matches a
            // key "TOR-10" or a name containing "Motor".
            List<HgIArtClaveNombre> resultadoBusqueda = _partidas.Where(partida => partida.ClaveArt.ToLower().Contains(txtbxTexto.Text.ToLower()) || partida.ArtNombre.ToLower().Contains(txtbxTexto.Text.ToLower())).ToList();
            if (resultadoBusqueda.Count()==0)
                grdvwDetalles.DataSource = null;
            else
            {
                grdvwDetalles.DataSource = resultadoBusqueda;
                // The binding generates the columns from the item properties, so they can only be
                // hidden or renamed after DataSource is set.
                grdvwDetalles.Columns["Id"].Visible = false;
                grdvwDetalles.Columns["ArtId"].Visible = false;
                grdvwDetalles.Columns["ClaveArt"].HeaderText = "Artículo(Clave)";
                grdvwDetalles.Columns["ClaveArt"].Width = 170;
                grdvwDetalles.Columns["ArtNombre"].HeaderText = "Nombre";
                grdvwDetalles.Columns["ArtNombre"].Width = 360;
                // Placing the cursor on the first match lets Enter in the grid accept it at once.
                grdvwDetalles.CurrentCell = grdvwDetalles.Rows[0].Cells["ClaveArt"];
            }
            // Selecting the text lets the next typed search replace it.
            txtbxTexto.SelectAll();
            grdvwDetalles.Focus();
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            BuscarPartidas();
        }

        private void SeleccionarPartida()
        {
            if (grdvwDetalles.CurrentRow == null)
                return;
            // Takes the first cell of the current row, whichever column comes first in binding
            // order, and parses its text as an int.
            _idPartidaSeleccionada = int.Parse(grdvwDetalles.CurrentRow.Cells[0].Value.ToString());
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            SeleccionarPartida();
        }

        private void txtbxTexto_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
                BuscarPartidas();
        }

        private void grdvwDetalles_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            SeleccionarPartida();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void grdvwDetalles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return)
            {
                SeleccionarPartida();
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
