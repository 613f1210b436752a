/*
 * A modal message showing a text, a list of detail lines and Aceptar/Cancelar buttons. Ejecutar
 * fills and shows it, then returns the DialogResult of the button that closed it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeldaRex.Forms;

namespace HgLoginWin.Forms
{
    /// <summary>
    /// Mensaje con una lista de detalles; el botón Cancelar sólo se muestra cuando se pide.
    /// </summary>
    public class FrmDialogoMensajeDetalles : FrmBase
    {
        private Label lblTexto;
        private ListBox lstbxDetalles;
        private Button btnAceptar;
        private Button btnCancelar;

        /// <summary>
        /// The list is bound through DataSource, so its items keep the order of detalles. Enter
        /// triggers Aceptar, which is the AcceptButton. The using disposes the form once ShowDialog
        /// returns.
        /// </summary>
        public static DialogResult Ejecutar(Control owner, string text, string caption, List<String> detalles, Boolean incluirCancelar)
        {
            using (FrmDialogoMensajeDetalles frm = new FrmDialogoMensajeDetalles())
            {
                frm.Text = caption;
                frm.lblTexto.Text = text;
                frm.lstbxDetalles.DataSource = detalles;
                frm.btnCancelar.Visible = incluirCancelar;
                return frm.ShowDialog(owner);
            }
        }

        public FrmDialogoMensajeDetalles()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblTexto = new Label();
            this.lstbxDetalles = new ListBox();
            this.btnAceptar = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            // 
            // lblTexto
            // 
            this.lblTexto.Location = new System.Drawing.Point(12, 9);
            this.lblTexto.Name = "lblTexto";
            this.lblTexto.Size = new System.Drawing.Size(460, 45);
            this.lblTexto.TabIndex = 0;
            // 
            // lstbxDetalles
            // 
            this.lstbxDetalles.HorizontalScrollbar = true;
            this.lstbxDetalles.Location = new System.Drawing.Point(12, 57);
            this.lstbxDetalles.Name = "lstbxDetalles";
            this.lstbxDetalles.Size = new System.Drawing.Size(460, 199);
            this.lstbxDetalles.TabIndex = 1;
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = DialogResult.OK;
            this.btnAceptar.Location = new System.Drawing.Point(316, 266);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(75, 23);
            this.btnAceptar.TabIndex = 2;
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(397, 266);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 3;
            this.btnCancelar.Text = "Canc&elar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            // 
            // FrmDialogoMensajeDetalles
            // 
            this.AcceptButton = this.btnAceptar;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 301);
            this.Controls.Add(this.lblTexto);
            this.Controls.Add(this.lstbxDetalles);
            this.Controls.Add(this.btnAceptar);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDialogoMensajeDetalles";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
