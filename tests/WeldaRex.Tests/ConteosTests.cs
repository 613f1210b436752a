/*
 * Tests capturing counts into per-user XML files through DataSetConteoProxy, consolidating them
 * with HgConteos, and mapping counts onto a new physical inventory. The tests that write files,
 * apart from the first, use a fresh directory from DirApp, so they never see each other's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HgMspInventarios.InvFisico;
using Xunit;

namespace WeldaRex.Tests
{
    public class ConteosTests
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each call returns a new empty
        /// directory with its Data subfolder.
        /// </summary>
        internal static string DirApp()
        {
            string dir = Path.Combine(Path.GetTempPath(), "weldarex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            return dir;
        }

        /// <summary>
        /// The name is derived from the key: "MAR-16" becomes "Art MAR-16".
        /// </summary>
        static HgConteoPartida Partida(int artId, string clave, double conteo, DateTime fechaHora, string usuario)
        {
            return new HgConteoPartida { ArtId = artId, ArtClave = clave, ArtNombre = "Art " + clave, Conteo = conteo, FechaHora = fechaHora, Usuario = usuario };
        }

        [Fact]
        public void CapturaAgregaAlArchivoDelUsuarioYRechazaArticuloYConteoInvalidos()
        {
            // Uses the program's own directory, checked by the presence of WeldaRex.exe, and
            // deletes ANA.xml first so rows from earlier runs are not counted.
            string dir = HgWinApp.GetAppExeDir();
            Assert.True(File.Exists(Path.Combine(dir, "WeldaRex.exe")));
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            File.Delete(Path.Combine(dir, "Data", "ANA.xml"));
            DateTime t = new DateTime(2026, 12, 1, 10, 30, 0);
            new DataSetConteoProxy(dir, "ANA").SetNewConteoPartida(Partida(101, "MAR-16", 4, t, "ANA"));
            // A second proxy loads the saved file and appends to it.
            DataSetConteoProxy proxy = new DataSetConteoProxy(dir, "ANA");
            // A zero count is accepted.
            proxy.SetNewConteoPartida(Partida(103, "TOR-14", 0, t.AddMinutes(5), "ANA"));

            // Article id 0 and a negative count are both rejected; neither row reaches the file,
            // which is shown to hold only rows 101 and 103.
            Assert.Throws<ApplicationException>(() => proxy.SetNewConteoPartida(Partida(0, "X", 1, t, "ANA")));
            Assert.Throws<ApplicationException>(() => proxy.SetNewConteoPartida(Partida(102, "DES-PL", -1, t, "ANA")));

            // Reads the file with the typed set directly, which shows the file follows the Conteo
            // table's schema.
            DataSetConteo leido = new DataSetConteo();
            leido.ReadXml(Path.Combine(dir, "Data", "ANA.xml"));
            var filas = leido.Conteo.ToList();
            Assert.Equal(new[] { 101, 103 }, filas.Select(r => r.ArtId));
            Assert.Equal(4, filas[0].Conteo);
            // The timestamp survives the XML round trip unchanged.
            Assert.Equal(t, filas[0].FechaHora);
            Assert.Equal("TOR-14", filas[1].ArtClave);
        }

        [Fact]
        public void ConsolidaSumandoAlPrimerMomentoYEliminaArchivos()
        {
            string dir = DirApp();
            DateTime t = new DateTime(2026, 12, 1, 9, 0, 0);
            DataSetConteoProxy ana = new DataSetConteoProxy(dir, "ANA");
            // For MAR-16, ANA counts 3 at t+1h and LUIS counts 4 at t. Consolidation gives 3 + 4 =
            // 7, keeps the earliest time t and sets the user to "CONSOLIDADO".
            ana.SetNewConteoPartida(Partida(101, "MAR-16", 3, t.AddHours(1), "ANA"));
            ana.SetNewConteoPartida(Partida(102, "DES-PL", 7, t, "ANA"));
            new DataSetConteoProxy(dir, "LUIS").SetNewConteoPartida(Partida(101, "MAR-16", 4, t, "LUIS"));

            HgConteos conteos = new HgConteos(Path.Combine(dir, "Data"));
            // The file names are sorted before comparing, so the test does not rely on listing
            // order.
            Assert.Equal(new[] { "ANA.xml", "LUIS.xml" }, conteos.GetListaArchivos().Values.OrderBy(v => v));

            IEnumerable<string> noExistentes;
            List<HgConteoPartida> agrupados = conteos.GetConteosAgrupados(out noExistentes);
            Assert.Empty(noExistentes);
            HgConteoPartida martillo = agrupados.Single(p => p.ArtId == 101);
            Assert.Equal(7, martillo.Conteo);
            Assert.Equal(t, martillo.FechaHora);
            Assert.Equal("CONSOLIDADO", martillo.Usuario);
            Assert.Equal(7, agrupados.Single(p => p.ArtId == 102).Conteo);

            // Deletes a single file by name; the call at 668 removes all that remain.
            conteos.EliminarArchivoDeConteo("LUIS.xml");
            Assert.Equal(new[] { "ANA.xml" }, conteos.GetListaArchivos().Values);
            conteos.EliminarArchivosDeConteo();
            Assert.Empty(conteos.GetListaArchivos());
        }

        [Fact]
        public void MapeaLosConteosAUnInventarioFisicoNuevo()
        {
            // The first argument becomes AlmacenId, the second SucursalId and the third the
            // creator. The counts become lines in the given order.
            HgMspInventarios.HgDocInvFisico inv = HgMapConteoToInvFisico.GetInvFisico(1, 2, "ANA",
                new[] { Partida(101, "MAR-16", 7, DateTime.Now, "CONSOLIDADO"), Partida(103, "TOR-14", 0, DateTime.Now, "") });
            // A new, unsaved document has Id -1 and an empty folio, and so does each of its lines.
            Assert.Equal(-1, inv.Id);
            Assert.Equal(string.Empty, inv.Folio);
            Assert.Equal(1, inv.AlmacenId);
            Assert.Equal(2, inv.SucursalId);
            Assert.Equal("ANA", inv.UsuarioCreador);
            Assert.Equal(inv.FechaHoraCreacion, inv.FechaHoraUltModif);
            Assert.Equal(new[] { "MAR-16", "TOR-14" }, inv.Partidas.Select(p => p.ClaveArt));
            Assert.Equal(new[] { 101, 103 }, inv.Partidas.Select(p => p.ArtId));
            // A zero count is kept as a line with 0 units.
            Assert.Equal(new[] { 7.0, 0.0 }, inv.Partidas.Select(p => p.Unidades));
            Assert.All(inv.Partidas, p => Assert.Equal(-1, p.Id));
        }
    }
}
