/*
 * Loads users, the companies they can access and their permission rights through the connection
 * held by the HgPers base. Each public method opens that connection and closes it in finally.
 * RecuperarPorNombre closes it before calling Recuperar, which opens it again, and
 * GetUsuarioActual chains into RecuperarPorNombre the same way. The name SYSDBA is special-cased:
 * it becomes a synthetic user with Id -1 and access to every company, and any user with that name
 * passes ChecarPermiso without a query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using HgComun.Bo;

namespace HgComun.Pers
{
    public class HgPersUsuarioMsp : HgPers
    {
        public const string cSelect = "select * from usuarios a where a.usuario_id = @usuario_id";

        public const string cBuscarPorNombre = "select a.usuario_id from usuarios a where upper(a.nombre) = upper(@nombre)";

        public HgPersUsuarioMsp(DbConnection connBd) : base(connBd) { }

        /// <summary>
        /// Always builds a new user; when no row matches pId, the result has Id 0 and its name,
        /// access and status are left null.
        /// </summary>
        public override HgBo Recuperar(int pId)
        {
            HgBoUsuarioMsp usuario = new HgBoUsuarioMsp();

            try
            {
                _connBd.Open();

                DbCommand comando = this.CrearComandoTexto(_connBd, cSelect, null);
                this.SetParametro(comando, "@usuario_id", pId);

                DbDataReader reader = comando.ExecuteReader();

                if (reader.Read())
                {
                    // Id is taken from the argument, not the row, and the audit fields of the base
                    // are not filled here.
                    usuario.Id = pId;
                    usuario.Nombre = reader["nombre"].ToString();
                    usuario.AccesoEmpresas = reader["acceso_empresas"].ToString();
                    usuario.Estatus = reader["estatus"].ToString();
                }
                else
                {
                    usuario.Id = 0;
                }
            }
            finally
            {
                _connBd.Close();
            }
            return usuario;
        }

        public HgBoUsuarioMsp RecuperarPorNombre(string pNombre)
        {
            // Checked before any query and ignoring case, e.g. "sysdba" returns Id -1, Nombre
            // SYSDBA, AccesoEmpresas T and Estatus A without touching the database.
            if (pNombre.ToUpper() == "SYSDBA")
            {
                return new HgBoUsuarioMsp() { Id = -1, Nombre = "SYSDBA", AccesoEmpresas = "T", Estatus = "A" };
            }

            int usuarioId;

            try
            {
                _connBd.Open();

                DbCommand comando = this._connBd.CreateCommand();
                comando.CommandType = CommandType.Text;
                // The query upper-cases both sides, so the lookup ignores case; if several users
                // match, the first row returned wins.
                comando.CommandText = cBuscarPorNombre;

                DbParameter p = comando.CreateParameter();
                p.ParameterName = "@nombre";
                p.Value = pNombre;
                comando.Parameters.Add(p);

                DbDataReader reader = comando.ExecuteReader();

                // usuario_id is read through its string form and parsed; when nothing matches, 0
                // is passed on to Recuperar.
                if (reader.Read())
                    usuarioId = int.Parse(reader["usuario_id"].ToString());
                else
                    usuarioId = 0;
            }
            finally
            {
                // Closed here before Recuperar opens the same connection again.
                _connBd.Close();
            }

            // A second round trip that loads the full row for the id just found.
            return this.Recuperar(usuarioId) as HgBoUsuarioMsp;
        }

        public List<string> GetEmpresasUsuario(HgBoUsuarioMsp usuarioMsp)
        {
            List<string> empresas = new List<string>();
            // T selects every company; any other value lists only the companies linked to the
            // user's Id in empresas_usuarios. Both lists are ordered by short name, and the
            // synthetic SYSDBA user takes the T branch.
            if (usuarioMsp.AccesoEmpresas == "T")
            {
                try
                {
                    _connBd.Open();

                    var comando = this._connBd.CreateCommand();
                    comando.CommandType = CommandType.Text;
                    comando.CommandText = "select nombre_corto from empresas order by nombre_corto";

                    DbDataReader reader = comando.ExecuteReader();

                    while (reader.Read())
                        empresas.Add(reader["nombre_corto"].ToString());
                }
                finally
                {
                    _connBd.Close();
                }
            }
            else
            {
                try
                {
                    _connBd.Open();

                    DbCommand comando = this._connBd.CreateCommand();
                    comando.CommandType = CommandType.Text;
                    comando.CommandText = "select b.nombre_corto from empresas_usuarios a join empresas b on a.empresa_id = b.empresa_id where a.usuario_id = @usuario_id order by b.nombre_corto";

                    DbParameter p = comando.CreateParameter();
                    p.ParameterName = "@usuario_id";
                    // Only Id is used, so the user must already have been loaded, for example by
                    // Recuperar or RecuperarPorNombre.
                    p.Value = usuarioMsp.Id;
                    comando.Parameters.Add(p);

                    DbDataReader reader = comando.ExecuteReader();

                    while (reader.Read())
                        empresas.Add(reader["nombre_corto"].ToString());
                }
                finally
                {
                    _connBd.Close();
                }
            }
            return empresas;
        }

        public HgBoUsuarioMsp GetUsuarioActual()
        {
            /* Según documentación, el usuario actual se obtiene de la función CURRENT_USER
             * pero por alguna razón, la función regresa el nombre real del usuario, en vez
             * del nombre que tiene el nombre registrado a la entrada a Microsip. (Por eso me
             * salia inestabilidad en los permisos intermitentes) 
             * El siguiente código obtiene el nombre del usuario con la empresa abierta, pero
             * en SYSDBA, solo se obtiene el nombre corto de la empresa.
             */
            try
            {
                string nombreUsuario = string.Empty;

                _connBd.Open();

                var comando = this._connBd.CreateCommand();
                comando.CommandType = CommandType.Text;
                // Reads current_user next to any single company row. If EMPRESAS is empty, no row
                // comes back and an empty name is looked up instead.
                comando.CommandText = "select first 1 nombre_corto, current_user as usuario from EMPRESAS";

                DbDataReader reader = comando.ExecuteReader();
                if (reader.Read())
                    nombreUsuario = reader["usuario"].ToString();
                reader.Close();
                // Closed before RecuperarPorNombre opens it again; the finally block then closes
                // it once more.
                _connBd.Close();

                return RecuperarPorNombre(nombreUsuario);
            }
            finally
            {
                _connBd.Close();
            }
        }

        public bool ChecarPermiso(HgBoUsuarioMsp usuario, string permiso)
        {
            // Any user named SYSDBA, in any case, gets every permission without a query.
            if (usuario.Nombre.ToUpper() == "SYSDBA")
                return true;

            bool puede = false;

            try
            {
                _connBd.Open();

                var comando = this._connBd.CreateCommand();
                comando.CommandType = CommandType.Text;
                comando.CommandText = "select * from DERECHOS_USUARIOS where USUARIO_ID = @usuario_id and CLAVE_OBJETO = @clave";
                DbParameter p = comando.CreateParameter();
                p.ParameterName = "@usuario_id";
                p.Value = usuario.Id;
                comando.Parameters.Add(p);
                
                p = comando.CreateParameter();
                p.ParameterName = "@clave";
                p.Value = permiso;
                comando.Parameters.Add(p);

                DbDataReader reader = comando.ExecuteReader();
                // Permission is granted just because a row exists for this user id and object key;
                // none of its columns is checked.
                if (reader.Read())
                    puede = true;

                reader.Close();
            }
            finally
            {
                _connBd.Close();
            }

            // False when no matching row was found.
            return puede;
        }
    }
}
