namespace WeldaRex.Forms
{
    partial class FrmBuscarEnPartidas
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDatos = new System.Windows.Forms.Panel();
            this.txtbxTexto = new System.Windows.Forms.TextBox();
            this.btnBuscar = new System.Windows.Forms.Button();
            this.lblClaveNombre = new System.Windows.Forms.Label();
            this.grdvwDetalles = new System.Windows.Forms.DataGridView();
            this.pnlAcciones = new System.Windows.Forms.Panel();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.pnlDatos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdvwDetalles)).BeginInit();
            this.pnlAcciones.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDatos
            // 
            this.pnlDatos.Controls.Add(this.txtbxTexto);
            this.pnlDatos.Controls.Add(this.btnBuscar);
            this.pnlDatos.Controls.Add(this.lblClaveNombre);
            this.pnlDatos.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDatos.Location = new System.Drawing.Point(0, 0);
            this.pnlDatos.Name = "pnlDatos";
            this.pnlDatos.Size = new System.Drawing.Size(584, 51);
            this.pnlDatos.TabIndex = 0;
            // 
            // txtbxTexto
            // 
            this.txtbxTexto.Location = new System.Drawing.Point(108, 12);
            this.txtbxTexto.Name = "txtbxTexto";
            this.txtbxTexto.Size = new System.Drawing.Size(338, 21);
            this.txtbxTexto.TabIndex = 1;
            this.txtbxTexto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbxTexto_KeyDown);
            // 
            // btnBuscar
            // 
            this.btnBuscar.Location = new System.Drawing.Point(452, 7);
            this.btnBuscar.Name = "btnBuscar";
            this.btnBuscar.Size = new System.Drawing.Size(120, 31);
            this.btnBuscar.TabIndex = 2;
            this.btnBuscar.Text = "&Buscar";
            this.btnBuscar.UseVisualStyleBackColor = true;
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            // 
            // lblClaveNombre
            // 
            this.lblClaveNombre.AutoSize = true;
            this.lblClaveNombre.Location = new System.Drawing.Point(12, 15);
            this.lblClaveNombre.Name = "lblClaveNombre";
            this.lblClaveNombre.Size = new System.Drawing.Size(94, 15);
            this.lblClaveNombre.TabIndex = 0;
            this.lblClaveNombre.Text = "Clave / Nombre:";
            // 
            // grdvwDetalles
            // 
            this.grdvwDetalles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdvwDetalles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdvwDetalles.Location = new System.Drawing.Point(0, 51);
            this.grdvwDetalles.Name = "grdvwDetalles";
            this.grdvwDetalles.Size = new System.Drawing.Size(584, 400);
            this.grdvwDetalles.TabIndex = 1;
            this.grdvwDetalles.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdvwDetalles_CellDoubleClick);
            this.grdvwDetalles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdvwDetalles_KeyDown);
            // 
            // pnlAcciones
            // 
            this.pnlAcciones.Controls.Add(this.btnAceptar);
            this.pnlAcciones.Controls.Add(this.btnCancelar);
            this.pnlAcciones.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAcciones.Location = new System.Drawing.Point(0, 451);
            this.pnlAcciones.Name = "pnlAcciones";
            this.pnlAcciones.Size = new System.Drawing.Size(584, 60);
            this.pnlAcciones.TabIndex = 2;
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAceptar.Location = new System.Drawing.Point(171, 17);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(120, 31);
            this.btnAceptar.TabIndex = 0;
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(297, 17);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(120, 31);
            this.btnCancelar.TabIndex = 1;
            this.btnCancelar.Text = "Canc&elar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            // 
            // FrmBuscarEnPartidas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 511);
            this.Controls.Add(this.grdvwDetalles);
            this.Controls.Add(this.pnlAcciones);
            this.Controls.Add(this.pnlDatos);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FrmBuscarEnPartidas";
            this.Text = "FrmBuscarEnPartidas";
            this.Shown += new System.EventHandler(this.FrmBuscarEnPartidas_Shown);
            this.pnlDatos.ResumeLayout(false);
            this.pnlDatos.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdvwDetalles)).EndInit();
            this.pnlAcciones.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlDatos;
        private System.Windows.Forms.DataGridView grdvwDetalles;
        private System.Windows.Forms.Panel pnlAcciones;
        private System.Windows.Forms.Button btnAceptar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.Button btnBuscar;
        private System.Windows.Forms.Label lblClaveNombre;
        private System.Windows.Forms.TextBox txtbxTexto;
    }
}
