/*
 * Shared helpers for the tests. Bd reads the first connection of protocol "0" from ProgramData.xml
 * in the common application data folder. It registers the metadata, config and company sessions
 * the way the login does, and offers single-value queries and statements run as SYSDBA. Guion
 * scripts modal dialogs by polling queued steps on a timer inside their message loop. Test
 * parallelization is disabled because the sessions in HgSesionesBd.Instancia, the open-forms list
 * and the shared files are process-wide.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using HgComun.ConexionesMsp;
using HgComun.Pers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeldaRex.Tests
{
    /// <summary>
    /// The stand-in company that stubs/crear-bd.sh creates, reached through the ProgramData.xml
    /// that the login reads; the sessions are registered as the login registers them.
    /// </summary>
    static class Bd
    {
        public const string Usuario = "INVENTARIOS";
        public const string Contraseña = "inv2026";

        public static void RegistrarSesiones()
        {
            // GetConexionesMsp returns only the connections of the requested protocol (see
            // ComunTests), and [0] takes the first of them.
            HgConexionMsp conexion = new HgConexionesMsp(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsip\ProgramData.xml").GetConexionesMsp("0")[0];
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder
            {
                Pooling = false, DataSource = conexion.Servidor, Database = conexion.DirectorioDatos + "/System/Metadatos.fdb",
                UserID = Usuario, Password = Contraseña, Role = "USUARIO_MICROSIP"
            };
            HgSesionesBd.Instancia.Inicializar();
            HgPers.DbProvFact = DbProviderFactories.GetFactory("FirebirdSql.Data.FirebirdClient");
            HgSesionesBd.Instancia.Usuario = Usuario;
            string metadatos = csb.ConnectionString;
            Agregar("metadatos", metadatos);
            Agregar("config", metadatos.Replace("Metadatos.fdb", "Config.fdb"));
            // The company database sits one level above System, so "System/" is removed after the
            // file name is replaced.
            Agregar("empresa", metadatos.Replace("Metadatos.fdb", "DEMO.fdb").Replace("System/", null));
        }

        static void Agregar(string clave, string cadena)
        {
            DbConnection conn = HgPers.DbProvFact.CreateConnection();
            conn.ConnectionString = cadena;
            HgSesionesBd.Instancia.AddBd(clave, conn);
        }

        public static DbConnection Empresa { get { return HgSesionesBd.Instancia.GetBd("empresa"); } }

        /// <summary>
        /// Runs one statement on the company with its values as parameters and returns the first
        /// column of the first row.
        /// </summary>
        public static object Valor(string sql, params object[] valores)
        {
            // Placeholders are named by position: Valor("... where a = @p0 and b = @p1", 1, "X")
            // binds 1 to @p0 and "X" to @p1. The connection is closed in finally even when the
            // query throws.
            DbConnection conn = Empresa;
            conn.Open();
            try
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < valores.Length; i++)
                {
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = "@p" + i;
                    p.Value = valores[i];
                    cmd.Parameters.Add(p);
                }
                return cmd.ExecuteScalar();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Runs statements on the company as SYSDBA, whose password Debian's package keeps in
        /// /etc/firebird/3.0/SYSDBA.password (the tests run as root).
        /// </summary>
        public static void ComoSysdba(params string[] sentencias)
        {
            // Finds the line that starts with "ISC_PASSWORD=". Substring(13) drops that
            // 13-character prefix and Trim('"') strips surrounding quotes, so ISC_PASSWORD="abc"
            // yields abc.
            string clave = File.ReadAllLines("/etc/firebird/3.0/SYSDBA.password").First(l => l.StartsWith("ISC_PASSWORD=")).Substring(13).Trim('"');
            // Starts from the company's connection string, so only the user, password and role
            // change; the role is cleared.
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder(Empresa.ConnectionString) { UserID = "SYSDBA", Password = clave, Role = "" };
            using (FbConnection conn = new FbConnection(csb.ConnectionString))
            {
                conn.Open();
                // Statements run in the given order, each in its own command. The first one that
                // throws stops the rest, and the using still disposes the connection.
                foreach (string sentencia in sentencias)
                    new FbCommand(sentencia, conn).ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Drives the program's modal dialogs: each step runs on a timer tick inside the dialog's own
    /// message loop, once the form it waits for is open.
    /// </summary>
    sealed class Guion : IDisposable
    {
        /// <summary>
        /// Each step returns true when it has done its work and false when its form is not open
        /// yet.
        /// </summary>
        readonly Queue<Func<bool>> _pasos;
        /// <summary>
        /// A Windows Forms Timer ticks on the UI thread's message loop, so it keeps firing while a
        /// modal ShowDialog call blocks the test method.
        /// </summary>
        readonly Timer _timer = new Timer { Interval = 100 };
        /// <summary>
        /// The limit is fixed when the Guion is built, so the 30 seconds cover the whole script,
        /// not each step.
        /// </summary>
        readonly DateTime _limite = DateTime.Now.AddSeconds(30);
        public Exception Error;

        public Guion(params Func<bool>[] pasos)
        {
            _pasos = new Queue<Func<bool>>(pasos);
            _timer.Tick += (s, e) =>
            {
                try
                {
                    // A step is removed only after it returns true. A false result leaves it at
                    // the head, to be retried 100 ms later.
                    if (_pasos.Count > 0 && _pasos.Peek()())
                        _pasos.Dequeue();
                    if (DateTime.Now > _limite)
                        throw new TimeoutException("Paso sin terminar: quedan " + _pasos.Count);
                }
                catch (Exception ex)
                {
                    // Closing every open form ends any modal loop, so the blocked dialog call
                    // returns and Dispose can report the error. ToList copies the list first
                    // because closing forms changes OpenForms.
                    Error = ex;
                    _pasos.Clear();
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        f.Close();
                }
                // Also reached after an error, because the catch has emptied the queue.
                if (_pasos.Count == 0)
                    _timer.Stop();
            };
            _timer.Start();
        }

        public static T Abierta<T>() where T : Form
        {
            // Returns null when no visible form of that type exists. The Visible filter skips
            // forms that are created but not yet shown.
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
        }

        public static T Campo<T>(object objeto, string nombre)
        {
            // Finds only private fields declared on the object's runtime type, not those of its
            // base classes. An unknown name makes GetField return null, and GetValue then throws
            // NullReferenceException.
            return (T)objeto.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(objeto);
        }

        public static object Invocar(object objeto, string metodo, params object[] args)
        {
            try
            {
                // Looks up private instance methods only.
                return objeto.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(objeto, args);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the reflection wrapper, so a test sees the exception type the handler
                // itself threw.
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Rethrows a step's failure, including a failed assertion caught in the tick handler, when
        /// the using block ends, so the test fails there.
        /// </summary>
        public void Dispose()
        {
            _timer.Dispose();
            if (Error != null)
                throw new Exception("El guion falló", Error);
        }
    }
}
