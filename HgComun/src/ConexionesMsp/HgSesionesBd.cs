/*
 * Shared registry of database connections keyed by string, reached through the lazily created
 * Instancia; connections are added with AddBd, fetched with GetBd and released together by
 * Inicializar.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace HgComun.ConexionesMsp
{
    public class HgSesionesBd
    {
        private static HgSesionesBd _instancia;
        private Dictionary<string, DbConnection> _bds;
        private string _usuario;

        public string Usuario
        {
            get { return _usuario; }
            set { _usuario = value; }
        }

        private HgSesionesBd()
        {
            _bds = new Dictionary<string, DbConnection>();
        }

        public static HgSesionesBd Instancia
        {
            get
            {
                // Created on first access, and every later access returns the same object.
                if (_instancia == null)
                    _instancia = new HgSesionesBd();
                return _instancia;
            }
        }

        public DbConnection GetBd(string claveBd)
        {
            // Throws KeyNotFoundException for a key that was never added.
            return _bds[claveBd];
        }

        public void AddBd(string claveBd, DbConnection bd)
        {
            // Throws ArgumentException if the key is already registered.
            _bds.Add(claveBd, bd);
        }

        /// <summary>
        /// Closes each connection that is not already closed, then replaces the dictionary, so the
        /// same keys can be added again afterwards.
        /// </summary>
        public void Inicializar()
        {
            IEnumerator<DbConnection> enumerador = _bds.Values.GetEnumerator();
            while (enumerador.MoveNext())
            {
                DbConnection conn = enumerador.Current;
                if (conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            _bds = new Dictionary<string, DbConnection>();
        }
    }
}
