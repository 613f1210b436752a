namespace WeldaRex.Forms
{
    partial class FrmLoginMsp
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLoginMsp));
            this.pnlConexiones = new System.Windows.Forms.Panel();
            this.cmbxConexiones = new System.Windows.Forms.ComboBox();
            this.txtbxContraseña = new System.Windows.Forms.TextBox();
            this.txtbxUsuario = new System.Windows.Forms.TextBox();
            this.lblContraseña = new System.Windows.Forms.Label();
            this.lblConexion = new System.Windows.Forms.Label();
            this.lblUsuario = new System.Windows.Forms.Label();
            this.pnlComandos = new System.Windows.Forms.Panel();
            this.btnAceptar = new System.Windows.Forms.Button();
            this.btnCancelar = new System.Windows.Forms.Button();
            this.pctrbxLogo = new System.Windows.Forms.PictureBox();
            this.pnlConexiones.SuspendLayout();
            this.pnlComandos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctrbxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlConexiones
            // 
            this.pnlConexiones.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlConexiones.Controls.Add(this.cmbxConexiones);
            this.pnlConexiones.Controls.Add(this.txtbxContraseña);
            this.pnlConexiones.Controls.Add(this.txtbxUsuario);
            this.pnlConexiones.Controls.Add(this.lblContraseña);
            this.pnlConexiones.Controls.Add(this.lblConexion);
            this.pnlConexiones.Controls.Add(this.lblUsuario);
            this.pnlConexiones.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConexiones.Location = new System.Drawing.Point(0, 100);
            this.pnlConexiones.Name = "pnlConexiones";
            this.pnlConexiones.Size = new System.Drawing.Size(350, 110);
            this.pnlConexiones.TabIndex = 1;
            // 
            // cmbxConexiones
            // 
            this.cmbxConexiones.FormattingEnabled = true;
            this.cmbxConexiones.Location = new System.Drawing.Point(128, 45);
            this.cmbxConexiones.Name = "cmbxConexiones";
            this.cmbxConexiones.Size = new System.Drawing.Size(196, 21);
            this.cmbxConexiones.TabIndex = 3;
            // 
            // txtbxContraseña
            // 
            this.txtbxContraseña.Location = new System.Drawing.Point(128, 78);
            this.txtbxContraseña.Name = "txtbxContraseña";
            this.txtbxContraseña.PasswordChar = '*';
            this.txtbxContraseña.Size = new System.Drawing.Size(196, 20);
            this.txtbxContraseña.TabIndex = 5;
            // 
            // txtbxUsuario
            // 
            this.txtbxUsuario.Location = new System.Drawing.Point(128, 12);
            this.txtbxUsuario.Name = "txtbxUsuario";
            this.txtbxUsuario.Size = new System.Drawing.Size(196, 20);
            this.txtbxUsuario.TabIndex = 1;
            // 
            // lblContraseña
            // 
            this.lblContraseña.AutoSize = true;
            this.lblContraseña.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblContraseña.Location = new System.Drawing.Point(23, 81);
            this.lblContraseña.Name = "lblContraseña";
            this.lblContraseña.Size = new System.Drawing.Size(64, 13);
            this.lblContraseña.TabIndex = 4;
            this.lblContraseña.Text = "&Contraseña:";
            // 
            // lblConexion
            // 
            this.lblConexion.AutoSize = true;
            this.lblConexion.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblConexion.Location = new System.Drawing.Point(23, 48);
            this.lblConexion.Name = "lblConexion";
            this.lblConexion.Size = new System.Drawing.Size(54, 13);
            this.lblConexion.TabIndex = 2;
            this.lblConexion.Text = "Cone&xión:";
            // 
            // lblUsuario
            // 
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblUsuario.Location = new System.Drawing.Point(23, 15);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new System.Drawing.Size(99, 13);
            this.lblUsuario.TabIndex = 0;
            this.lblUsuario.Text = "&Nombre de usuario:";
            // 
            // pnlComandos
            // 
            this.pnlComandos.Controls.Add(this.btnAceptar);
            this.pnlComandos.Controls.Add(this.btnCancelar);
            this.pnlComandos.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlComandos.Location = new System.Drawing.Point(0, 210);
            this.pnlComandos.Name = "pnlComandos";
            this.pnlComandos.Size = new System.Drawing.Size(350, 49);
            this.pnlComandos.TabIndex = 4;
            // 
            // btnAceptar
            // 
            this.btnAceptar.Location = new System.Drawing.Point(91, 14);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(75, 23);
            this.btnAceptar.TabIndex = 0;
            this.btnAceptar.Text = "&Aceptar";
            this.btnAceptar.UseVisualStyleBackColor = true;
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelar.Location = new System.Drawing.Point(181, 14);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new System.Drawing.Size(75, 23);
            this.btnCancelar.TabIndex = 1;
            this.btnCancelar.Text = "Canc&elar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            // 
            // pctrbxLogo
            // 
            this.pctrbxLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pctrbxLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.pctrbxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pctrbxLogo.Image")));
            this.pctrbxLogo.Location = new System.Drawing.Point(0, 0);
            this.pctrbxLogo.Name = "pctrbxLogo";
            this.pctrbxLogo.Size = new System.Drawing.Size(350, 100);
            this.pctrbxLogo.TabIndex = 5;
            this.pctrbxLogo.TabStop = false;
            // 
            // FrmLoginMsp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new System.Drawing.Size(350, 259);
            this.Controls.Add(this.pnlConexiones);
            this.Controls.Add(this.pctrbxLogo);
            this.Controls.Add(this.pnlComandos);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FrmLoginMsp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.Shown += new System.EventHandler(this.FrmLoginMsp_Shown);
            this.pnlConexiones.ResumeLayout(false);
            this.pnlConexiones.PerformLayout();
            this.pnlComandos.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctrbxLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel pnlConexiones;
        private System.Windows.Forms.Panel pnlComandos;
        private System.Windows.Forms.Button btnAceptar;
        private System.Windows.Forms.Button btnCancelar;
        private System.Windows.Forms.PictureBox pctrbxLogo;
        private System.Windows.Forms.TextBox txtbxUsuario;
        private System.Windows.Forms.Label lblContraseña;
        private System.Windows.Forms.Label lblConexion;
        private System.Windows.Forms.Label lblUsuario;
        private System.Windows.Forms.TextBox txtbxContraseña;
        private System.Windows.Forms.ComboBox cmbxConexiones;
    }
}
