/*
 * Shows a progress dialog with a scrolling marquee bar and an activity label. It blocks user close
 * attempts; callers must end it with ForceClose, which lifts the block only for that one close.
 */
using System.Windows.Forms;
using WeldaRex.Forms;

namespace WeldaRex.Forms {
	/// <summary>
	/// Dialogo de progreso
	/// </summary>
	public class FrmDialogoProgreso : FrmBase {

		/// <summary>
		///Habilita o no el  cerrado del formulario
		/// </summary>
		private bool _permitirCierre;

		private System.ComponentModel.IContainer components;
		private ProgressBar prgrsbrAvance;
		private Label lblActividad;

		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public FrmDialogoProgreso() {
			InitializeComponent();
			// Runs after InitializeComponent, so this size replaces the designer's ClientSize.
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Size = new System.Drawing.Size(407, 130);
			// Marquee scrolls continuously rather than filling to a value.
			prgrsbrAvance.Style = ProgressBarStyle.Marquee;
		}

		/// <summary>
		///  Captura la propiedad Caption del parámetro 
		/// </summary>
		/// <param name="pCaption">Cadena que reprensenta el contenido de la propiedad</param>
		public void SetCaption(string pCaption) {
			this.Text = pCaption;
		}

		/// <summary>
		///Muestra el texto de la actividad en curso
		/// </summary>
		public void SetProgreso(string pTextoActividad, int pProgreso) {
			lblActividad.Text = pTextoActividad;
		}

		#region Close
		private void FrmDialogoProgreso_FormClosing(object sender, FormClosingEventArgs e) {
			// Other close reasons, such as application exit, are never cancelled.
			if (e.CloseReason == CloseReason.UserClosing && !_permitirCierre) {
				e.Cancel = true;
			}
		}

		//Fuerza el cierre 
		public void ForceClose() {
			_permitirCierre = true;
			this.Close();
			// Close raises FormClosing synchronously, so the flag is only needed during the call;
			// resetting it blocks later user closes again.
			_permitirCierre = false;
		}

		#endregion

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.prgrsbrAvance = new ProgressBar();
			this.lblActividad = new Label();
			this.SuspendLayout();
			// 
			// prgrsbrAvance
			// 
			this.prgrsbrAvance.Location = new System.Drawing.Point(20, 47);
			this.prgrsbrAvance.MarqueeAnimationSpeed = 30;
			this.prgrsbrAvance.Name = "prgrsbrAvance";
			this.prgrsbrAvance.Size = new System.Drawing.Size(352, 21);
			this.prgrsbrAvance.TabIndex = 0;
			// 
			// lblActividad
			// 
			this.lblActividad.Location = new System.Drawing.Point(17, 21);
			this.lblActividad.Name = "lblActividad";
			this.lblActividad.Size = new System.Drawing.Size(355, 16);
			this.lblActividad.TabIndex = 1;
			this.lblActividad.Text = "Texto de la actividad realizada";
			// 
			// FrmDialogoProgreso
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(391, 91);
			this.Controls.Add(this.lblActividad);
			this.Controls.Add(this.prgrsbrAvance);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "FrmDialogoProgreso";
			this.Text = "FrmProgreso";
			this.FormClosing += new FormClosingEventHandler(this.FrmDialogoProgreso_FormClosing);
			this.ResumeLayout(false);
		}
	}
}
