/*
 * Runs one physical inventory end to end from five command-line arguments. It first registers
 * three database sessions in the shared HgSesionesBd.Instancia, using the provider factory stored
 * in HgPers.DbProvFact. It then writes counts for two users to per-user files and consolidates
 * them. Next it adds adjustments and observations, then saves the inventory and prints its
 * preliminary result. Finally it applies the inventory and prints each inventory document the
 * application produced.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using HgComun.ConexionesMsp;
using HgComun.Pers;
using HgMspInventarios;
using HgMspInventarios.InvFisico;
using WebControls = System.Web.UI.WebControls;

namespace EjemploInventario
{
    /// <summary>
    /// Ejemplo: un inventario físico del almacén 1 de principio a fin.
    /// Uso: EjemploInventario.exe servidor directorio_de_datos usuario contraseña empresa
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // Las sesiones se registran como lo hace el login.
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder
            {
                Pooling = false, DataSource = args[0], Database = args[1] + "/System/Metadatos.fdb",
                UserID = args[2], Password = args[3], Role = "USUARIO_MICROSIP"
            };
            // Must be set before Registrar runs, because Registrar creates every connection from
            // this factory.
            HgPers.DbProvFact = DbProviderFactories.GetFactory("FirebirdSql.Data.FirebirdClient");
            HgSesionesBd.Instancia.Usuario = args[2].ToUpper();
            Registrar("metadatos", csb.ConnectionString);
            Registrar("config", csb.ConnectionString.Replace("Metadatos.fdb", "Config.fdb"));
            // Example: with args[1] "/datos" and args[4] "demo", "/datos/System/Metadatos.fdb"
            // becomes "/datos/System/DEMO.fdb". Replacing "System/" with null then removes that
            // segment, giving "/datos/DEMO.fdb".
            Registrar("empresa", csb.ConnectionString.Replace("Metadatos.fdb", args[4].ToUpper() + ".fdb").Replace("System/", null));
            DbConnection empresa = HgSesionesBd.Instancia.GetBd("empresa");

            // Conteos de dos usuarios, cada uno en su archivo.
            string dirApp = Path.Combine(Path.GetTempPath(), "ejemplo-inventario");
            Directory.CreateDirectory(Path.Combine(dirApp, "Data"));
            // Deletes count files left by earlier runs, so the consolidation below sees only the
            // three captures made here.
            new HgConteos(Path.Combine(dirApp, "Data")).EliminarArchivosDeConteo();
            DataSetConteoProxy ana = new DataSetConteoProxy(dirApp, "ANA");
            ana.SetNewConteoPartida(new HgConteoPartida { ArtId = 101, ArtClave = "MAR-16", ArtNombre = "Martillo 16 oz", Conteo = 6, FechaHora = DateTime.Now, Usuario = "ANA" });
            ana.SetNewConteoPartida(new HgConteoPartida { ArtId = 103, ArtClave = "TOR-14", ArtNombre = "Tornillo 1/4", Conteo = 250, FechaHora = DateTime.Now, Usuario = "ANA" });
            // TOR-14 is counted by both users. Consolidation sums per article (see ConteosTests),
            // so it comes out as 250 + 170 = 420, and MAR-16 stays at 6.
            new DataSetConteoProxy(dirApp, "LUIS").SetNewConteoPartida(new HgConteoPartida { ArtId = 103, ArtClave = "TOR-14", ArtNombre = "Tornillo 1/4", Conteo = 170, FechaHora = DateTime.Now, Usuario = "LUIS" });

            IEnumerable<string> noExistentes;
            // The names in noExistentes are not used here.
            List<HgConteoPartida> conteos = new HgConteos(Path.Combine(dirApp, "Data")).GetConteosAgrupados(out noExistentes);
            Console.WriteLine("Conteos consolidados:");
            foreach (HgConteoPartida c in conteos)
                Console.WriteLine("  {0} {1}: {2}", c.ArtClave, c.ArtNombre, c.Conteo);

            // Ajustes: movimientos posteriores, artículos de todas las líneas no contados y sus movimientos del día.
            List<string> obs = new List<string>();
            HgDocInvFisicoMovsPosteriores.ChecarMovsPosteriores(conteos, obs, 1, 1, empresa);
            WebControls.TreeView lineas = new WebControls.TreeView();
            HgMapLineasToTree.FillTreeWeb(empresa, lineas);
            // Checks every second-level node (each line under its group), so all lines are
            // selected before their ids are read for AddNoContados.
            foreach (WebControls.TreeNode grupo in lineas.Nodes)
                foreach (WebControls.TreeNode linea in grupo.ChildNodes)
                    linea.Checked = true;
            HgDocInvFisicoMovsPosteriores.AddNoContados(conteos, HgMapLineasToTree.GetLineasIdsWeb(lineas), 1, 1, DateTime.Today, empresa);
            HgDocInvFisicoMovsPosteriores.ChecarMovsDia(conteos, obs, 1, 1, DateTime.Today, empresa);
            obs.ForEach(o => Console.WriteLine("  " + o));

            // Registro del inventario físico y su resultado preliminar a precio de lista.
            HgPersInvFisico persInvFisico = new HgPersInvFisico(empresa);
            // Builds a new inventory for almacén 1 and sucursal 1. As ConteosTests shows, it
            // starts with Id -1 and an empty folio until Guardar stores it.
            HgDocInvFisico inv = HgMapConteoToInvFisico.GetInvFisico(1, 1, HgSesionesBd.Instancia.Usuario, conteos);
            // The inventory's Id and folio are read after this call, both to reload it and to look
            // up its generated documents.
            persInvFisico.Guardar(inv);
            Console.WriteLine("Inventario físico {0} con {1} artículos. Resultado preliminar:", inv.FolioSinJustificar, inv.Partidas.Count);
            foreach (DataRow r in new HgPersResultadoInvFisico(empresa).GetResultadoPreliminarInvFisico(inv.Folio, "P", false).Rows)
                Console.WriteLine("  {0} {1}: contado {2}, existencia {3}, faltante {4}, total {5}", r["CLAVE_ARTICULO"], r["NOMBRE"], r["UNIDADES"], r["EXISTENCIA"], r["FALTANTE"], r["TOTAL"]);

            // Aplicación y documentos de inventario generados.
            new HgAplicaInvFisico().AplicarInvFisico((HgDocInvFisico)persInvFisico.Recuperar(inv.Id));
            HgPersDocInv persDocInv = new HgPersDocInv(empresa);
            // The inventory row holds one document id per column, one for entries and one for
            // exits.
            foreach (string columna in new[] { "DOCTO_IN_ID_ENT", "DOCTO_IN_ID_SAL" })
            {
                object id = Valor(empresa, "select " + columna + " from doctos_invfis where docto_invfis_id = @id", inv.Id);
                // A null column means no document of that kind was generated, so that side is
                // skipped.
                if (id == DBNull.Value)
                    continue;
                HgDocInv doc = (HgDocInv)persDocInv.Recuperar(Convert.ToInt32(id));
                Console.WriteLine("Documento {0} ({1}), aplicado: {2}", doc.FolioSinJustificar, doc.NaturalezaConcepto, doc.Aplicado);
                foreach (HgDocInvPartida p in doc.Partidas)
                    Console.WriteLine("  {0} {1} {2}", p.TipoMovto, p.ClaveArt, p.Unidades);
            }
        }

        /// <summary>
        /// Only creates the connection and sets its string; it is not opened here. The key is what
        /// GetBd looks it up by later.
        /// </summary>
        static void Registrar(string clave, string cadena)
        {
            DbConnection conn = HgPers.DbProvFact.CreateConnection();
            conn.ConnectionString = cadena;
            HgSesionesBd.Instancia.AddBd(clave, conn);
        }

        static object Valor(DbConnection conn, string sql, int id)
        {
            conn.Open();
            try
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@id";
                p.Value = id;
                cmd.Parameters.Add(p);
                return cmd.ExecuteScalar();
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
