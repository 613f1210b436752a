/*
 * Logs a user into a Firebird server chosen from a list of stored connections, then hands off to
 * company selection. When the form is shown, the combo box is filled from an XML file under the
 * common application data folder. Aceptar runs HacerLogin, which builds the metadata database path
 * from the selected connection's data directory and tests the typed credentials against it. It
 * then registers "metadatos" and "config" connections in the shared HgSesionesBd singleton, checks
 * a permission, and hides this form while FrmSeleccionarEmpresaMsp runs. Choosing a company adds
 * an "empresa" connection and closes with OK, and errors thrown from HacerLogin are shown in an
 * error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HgComun.ConexionesMsp;
using HgComun.Pers;
using HgComun.Bo;
using WeldaRex.Dialogos;
using System.Data.Common;
using HgComun;
using FirebirdSql.Data.FirebirdClient;

namespace WeldaRex.Forms
{
    public partial class FrmLoginMsp : FrmBase
    {
        /// <summary>
        /// Una forma de ejecutar esta forma sin crear un objeto de la forma. Usando métodos de clase
        /// </summary>
        /// <returns></returns>
        public static DialogResult Ejecutar()
        {
            // The using block disposes the form after the modal dialog closes, so the caller gets
            // only the DialogResult, which is OK only after HacerLogin has finished with a company
            // chosen.
            using (FrmLoginMsp frm = new FrmLoginMsp())
            {
                return frm.ShowDialog();
            }
        }

        public FrmLoginMsp()
        {
            InitializeComponent();
        }

        private void HacerLogin()
        {
            // A "/" anywhere in the data directory selects Unix separators, and this flag later
            // also decides which separator is stripped from the company path; for example
            // "/opt/datos" gives "/opt/datos/System/Metadatos.fdb".
            bool rutaUnix = (cmbxConexiones.SelectedItem as HgConexionMsp).DirectorioDatos.Contains("/");
            string dataSource = (cmbxConexiones.SelectedItem as HgConexionMsp).Servidor;
            string database;
            if (rutaUnix)
            {
                database = (cmbxConexiones.SelectedItem as HgConexionMsp).DirectorioDatos + "/System/Metadatos.fdb";
            }
            else
            {
                database = (cmbxConexiones.SelectedItem as HgConexionMsp).DirectorioDatos + "\\System\\Metadatos.fdb";
            }

            if (txtbxUsuario.Text == string.Empty || txtbxContraseña.Text == string.Empty)
            {
                throw new ApplicationException("Debe indicar un nombre de usuario y una contraseña.");
            }
                            
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder();
            // With pooling off, Close releases the server connection instead of keeping it in a
            // pool, so the test open below leaves nothing behind.
            csb.Pooling = false;
            csb.DataSource = dataSource;
            csb.Database = database;
            csb.UserID = txtbxUsuario.Text;
            csb.Password = txtbxContraseña.Text;
            csb.Role = "USUARIO_MICROSIP";

            // Fails if the Firebird provider is not registered under this invariant name.
            DbProviderFactory dbprovFact = DbProviderFactories.GetFactory("FirebirdSql.Data.FirebirdClient");
            DbConnection dbConnMetadatos = dbprovFact.CreateConnection();
            dbConnMetadatos.ConnectionString = csb.ConnectionString;

            try
            {
                // Opening and closing only proves the credentials; the closed connection object is
                // what gets stored in the session afterwards.
                dbConnMetadatos.Open();
                dbConnMetadatos.Close();
            }
            catch(Exception ex)
            {                
                // Bad credentials are recognised by the server's message text; any other error is
                // wrapped with its raw message.
                if (ex.Message.IndexOf("user name and password") != -1)
                {
                    throw new ApplicationException("Su nombre de usuario o contraseña están incorrectos.");
                }
                throw new ApplicationException("Ocurrió un error al hacer el login. Error: " + ex.Message);                                                    
            }              

                        
            // Verificamos que el usuario tenga los permisos necesarios
            HgPers.DbProvFact = dbprovFact;
            HgSesionesBd.Instancia.AddBd("metadatos", dbConnMetadatos);
            DbConnection dbConfig = HgPers.DbProvFact.CreateConnection();
            // The config database sits beside the metadata one, e.g.
            // "C:\Datos\System\Metadatos.fdb" becomes "C:\Datos\System\Config.fdb".
            dbConfig.ConnectionString = dbConnMetadatos.ConnectionString.Replace("Metadatos.fdb", "Config.fdb");
            HgSesionesBd.Instancia.AddBd("config", dbConfig);
            // The user name is stored in upper case and used both for the lookup below and for the
            // company selector.
            HgSesionesBd.Instancia.Usuario = csb.UserID.ToUpper();
            HgPersUsuarioMsp pers = new HgPersUsuarioMsp(HgSesionesBd.Instancia.GetBd("config"));
            HgBoUsuarioMsp bousuario = pers.RecuperarPorNombre(HgSesionesBd.Instancia.Usuario);
            // On a missing permission the shared provider, session databases and user are reset so
            // a later attempt starts from a clean state.
            if (!pers.ChecarPermiso(bousuario, "430"))
            {
                HgPers.DbProvFact = null;
                HgSesionesBd.Instancia.Inicializar();
                HgSesionesBd.Instancia.Usuario = string.Empty;
                throw new ApplicationException("No tiene permiso para administrar Inventarios físicos en Microsip.\nPara poder acceder a Inventarios vaya a la Administración del sistema de Microsip y otorgue al usuario el permiso 'Inventarios / Inventarios físicos'");
            }

            // Si todo a ido bien mostramos la pantalla para seleccionar la empresa a usar
            this.Visible = false;
            // This form stays hidden while the selector runs modally with it as owner; an empty or
            // null result means cancel or failure.
            string nombreEmpresaSelecc = FrmSeleccionarEmpresaMsp.Ejecutar(this, HgSesionesBd.Instancia.Usuario);                          
            if (string.IsNullOrEmpty(nombreEmpresaSelecc)) // Si algo estuvo mal (o no selecciono una empresa y canceló la forma)
            {
                // Showing the form again lets the user retry with other credentials or another
                // connection.
                HgSesionesBd.Instancia.Inicializar();
                this.Visible = true;
            }
            else
            {
                // Conexion con la empresa
                DbConnection dbConnEmpresa = HgPers.DbProvFact.CreateConnection();
                // The company database lives in the data directory root:
                // "C:\Datos\System\Metadatos.fdb" with company "Acme" becomes
                // "C:\Datos\System\ACME.fdb", and the separator branch below removes "System\" to
                // give "C:\Datos\ACME.fdb".
                dbConnEmpresa.ConnectionString = dbConnMetadatos.ConnectionString.Replace("Metadatos.fdb", nombreEmpresaSelecc.ToUpper() + ".fdb");
                if (rutaUnix)
                {
                    dbConnEmpresa.ConnectionString = dbConnEmpresa.ConnectionString.Replace("System/", null);
                }
                else
                {
                    dbConnEmpresa.ConnectionString = dbConnEmpresa.ConnectionString.Replace("System\\", null);
                }
                
                HgSesionesBd.Instancia.AddBd("empresa", dbConnEmpresa);
                // Setting DialogResult on a modal form closes it, so Ejecutar returns OK.
                DialogResult = DialogResult.OK;
            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                HacerLogin();
            }
            catch (Exception ex)
            {                
                // Every exception from the login steps ends here and is shown with a common
                // prefix; the form stays open.
                HgDialogos.MensajeError(this, "No fué posible hacer login al servidor de la conexión.\n" + ex.Message, "Inventario físico");
            }
        }
        /// <summary>
        /// Obtiene TODAS las conexiones a servidores
        /// </summary>
        private void FrmLoginMsp_Shown(object sender, EventArgs e)
        {
            try
            {
                // The argument passed to GetConexionesMsp is kept as given; DropDownList restricts
                // the box to list items, so the SelectedItem cast in HacerLogin comes from this
                // list.
                HgConexionesMsp conexsMsp = new HgConexionesMsp(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsip\ProgramData.xml");
                List<HgConexionMsp> lstConexiones = conexsMsp.GetConexionesMsp("0");
                cmbxConexiones.DataSource = lstConexiones;
                cmbxConexiones.DisplayMember = "Nombre";
                cmbxConexiones.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            catch(Exception ex)
            {
                HgDialogos.MensajeError(this, "No fué posible cargar las conexiones a servidores Microsip\n" + ex.Message, "Inventario físico");
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            btnAceptar_Click(sender, e);
        }
    }
}
