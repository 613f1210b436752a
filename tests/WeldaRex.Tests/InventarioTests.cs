/*
 * Runs the physical-inventory flow against the test database. Counts are captured per user,
 * consolidated and adjusted with later movements, then saved as a count document. That document is
 * priced in a preliminary report and applied, which creates entry and exit stock documents. Most
 * tests read stock through Existencia before and after, so expectations are relative to whatever
 * stock earlier tests left. SiUnDocumentoNoSeAplicaElInventarioQuedaSinAplicar and
 * AplicarRechazaInventariosCanceladosOAplicadosYConceptosSinConfigurar change the schema or the
 * concept settings and restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using HgComun.Conversiones;
using HgMspInventarios;
using HgMspInventarios.InvFisico;
using Xunit;
using WinForms = System.Windows.Forms;
using WebControls = System.Web.UI.WebControls;

namespace WeldaRex.Tests
{
    public class InventarioTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so sessions are registered before every test.
        /// </summary>
        public InventarioTests()
        {
            Bd.RegistrarSesiones();
        }

        static double Existencia(int almacen, int articulo)
        {
            return new HgPersAlmacen(Bd.Empresa).GetExistenciaArtAlmacen(almacen, articulo, DateTime.Today);
        }

        /// <summary>
        /// ArtNombre is set to the key, so any real article name seen later comes from the
        /// database.
        /// </summary>
        static HgConteoPartida Conteo(int artId, string clave, double conteo, string usuario = "CONSOLIDADO")
        {
            return new HgConteoPartida { ArtId = artId, ArtClave = clave, ArtNombre = clave, Conteo = conteo, FechaHora = DateTime.Now, Usuario = usuario };
        }

        /// <summary>
        /// A stock document of branch 1 saved and applied through HgPersDocInv.
        /// </summary>
        static HgDocInv MovimientoAplicado(int almacen, int concepto, string tipo, params Tuple<int, string, double>[] lineas)
        {
            // Every line costs 10 a unit, so CostoTotal is ten times the units. Each tuple holds
            // article id, key and units. The document is saved before it is applied.
            HgDocInv doc = new HgDocInv { AlmacenId = almacen, SucursalId = 1, ConceptoId = concepto, NaturalezaConcepto = tipo, Fecha = DateTime.Today, SistemaOrigen = "IN", UsuarioCreador = Bd.Usuario };
            foreach (var l in lineas)
                doc.Partidas.Add(new HgDocInvPartida { AlmacenId = almacen, ConceptoId = concepto, ArtId = l.Item1, ClaveArt = l.Item2, Unidades = l.Item3, CostoUnitario = 10, CostoTotal = 10 * l.Item3, TipoMovto = tipo, MetodoCosteo = "P", Rol = "N", Fecha = DateTime.Today });
            HgPersDocInv pers = new HgPersDocInv(Bd.Empresa);
            pers.Guardar(doc);
            pers.AplicaDocto(doc);
            return doc;
        }

        static HgDocInvFisico GuardarInventario(int almacen, params HgConteoPartida[] conteos)
        {
            HgDocInvFisico inv = HgMapConteoToInvFisico.GetInvFisico(almacen, 1, Bd.Usuario, conteos);
            HgPersInvFisico pers = new HgPersInvFisico(Bd.Empresa);
            pers.Guardar(inv);
            // Returns the count as read back from the database, so callers work with the stored
            // lines and ids rather than the mapped object.
            return (HgDocInvFisico)pers.Recuperar(inv.Id);
        }

        [Fact]
        public void ConsolidaResolviendoPorClaveYReportaLasClavesNoEncontradas()
        {
            string dir = ConteosTests.DirApp();
            // This user's file holds 10 units of TOR-14, written through the proxy.
            new DataSetConteoProxy(dir, "ANA").SetNewConteoPartida(Conteo(103, "TOR-14", 10, "ANA"));
            // A row whose article was not chosen when captured (ArtId 0) is written as the files hold it.
            DataSetConteo sinId = new DataSetConteo();
            foreach (var c in new[] { Conteo(0, "7501000000103", 5, "LUIS"), Conteo(0, "NOEXISTE", 2, "LUIS") })
            {
                var fila = sinId.Conteo.NewConteoRow();
                fila.ArtId = c.ArtId; fila.ArtClave = c.ArtClave; fila.ArtNombre = c.ArtNombre; fila.Conteo = c.Conteo; fila.FechaHora = c.FechaHora; fila.Usuario = c.Usuario;
                sinId.Conteo.AddConteoRow(fila);
            }
            sinId.WriteXml(Path.Combine(dir, "Data", "LUIS.xml"));

            IEnumerable<string> noExistentes;
            List<HgConteoPartida> agrupados = new HgConteos(Path.Combine(dir, "Data")).GetConteosAgrupados(out noExistentes);

            // The numeric key resolves to article 103, so its 5 units join the other user's 10 in
            // one line of 15. The unknown key is left out of the list and reported with its count
            // of 2.
            Assert.Equal(15, Assert.Single(agrupados).Conteo);
            Assert.StartsWith("NOEXISTE, 2, ", Assert.Single(noExistentes));
        }

        [Fact]
        public void AjustaLosConteosConLosMovimientosPosterioresYAgregaLosNoContados()
        {
            List<HgConteoPartida> conteo = new List<HgConteoPartida> { Conteo(102, "DES-PL", 5), Conteo(103, "TOR-14", 10) };
            // The pause timestamps the movements below after the counts' FechaHora.
            System.Threading.Thread.Sleep(50);
            MovimientoAplicado(2, 1, "E", Tuple.Create(103, "TOR-14", 4.0), Tuple.Create(101, "MAR-16", 2.0));
            MovimientoAplicado(2, 2, "S", Tuple.Create(102, "DES-PL", 12.0));

            List<string> obs = new List<string>();
            // Later movements change the counts: TOR-14 goes from 10 to 14 with the 4-unit entry.
            // DES-PL would go from 5 to -7 with the 12-unit exit; it is raised to 0 and an
            // observation is added.
            HgDocInvFisicoMovsPosteriores.ChecarMovsPosteriores(conteo, obs, 2, 1, Bd.Empresa);
            Assert.Equal(14, conteo[1].Conteo);
            Assert.Equal(0, conteo[0].Conteo);
            Assert.Equal(3, obs.Count);
            Assert.Contains(obs, o => o.StartsWith("Se ajustó a 0 el conteo del artículo con clave: DES-PL"));

            // The lines chosen in the trees: Herramientas (11) and Tornillería (12).
            WinForms.TreeView arbolWin = new WinForms.TreeView();
            HgMapLineasToTree.FillTreeWin(Bd.Empresa, arbolWin);
            // Groups are the top nodes and their lines the children; the two lines of the first
            // group give ids 11 and 12.
            Assert.Equal(new[] { "Ferretería", "Pinturas" }, arbolWin.Nodes.Cast<WinForms.TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Herramientas", "Tornillería" }, arbolWin.Nodes[0].Nodes.Cast<WinForms.TreeNode>().Select(n => n.Text));
            foreach (WinForms.TreeNode linea in arbolWin.Nodes[0].Nodes) linea.Checked = true;
            List<int> lineas = HgMapLineasToTree.GetLineasIdsWin(arbolWin);
            Assert.Equal(new[] { 11, 12 }, lineas);

            WebControls.TreeView arbolWeb = new WebControls.TreeView();
            HgMapLineasToTree.FillTreeWeb(Bd.Empresa, arbolWeb);
            Assert.Equal("Vinílicas", arbolWeb.Nodes[1].ChildNodes[0].Text);
            // Checking a group node does not select its lines: with Pinturas checked and only
            // Tornillería checked under Ferretería, the ids are just 12.
            arbolWeb.Nodes[0].ChildNodes[1].Checked = true;
            arbolWeb.Nodes[1].Checked = true;
            Assert.Equal(new[] { 12 }, HgMapLineasToTree.GetLineasIdsWeb(arbolWeb));

            // MAR-16 moved in warehouse 2 but was not counted, so it is appended as a third line
            // with an empty user.
            HgDocInvFisicoMovsPosteriores.AddNoContados(conteo, lineas, 2, 1, DateTime.Today, Bd.Empresa);
            HgConteoPartida agregado = conteo[2];
            Assert.Equal(3, conteo.Count);
            Assert.Equal(101, agregado.ArtId);
            Assert.Equal("MAR-16", agregado.ArtClave);
            Assert.Equal(string.Empty, agregado.Usuario);

            // Only the appended line changes, ending at 2 to match the day's two-unit entry, while
            // the counted lines keep 0 and 14; one more observation is added.
            HgDocInvFisicoMovsPosteriores.ChecarMovsDia(conteo, obs, 2, 1, DateTime.Today, Bd.Empresa);
            Assert.Equal(2, agregado.Conteo);
            Assert.Equal(new[] { 0.0, 14.0 }, conteo.Take(2).Select(c => c.Conteo));
            Assert.Equal(4, obs.Count);
        }


        [Fact]
        public void GuardaRecuperaYActualizaUnInventarioFisico()
        {
            // The folio is built from the current consecutive of branch 1 with the IF prefix, and
            // saving moves the consecutive on by one.
            int consecutivo = Convert.ToInt32(Bd.Valor("select consecutivo from folios_ventas where sistema = @p0 and tipo_docto = @p1 and sucursal_id = @p2", "IN", "I", 1));
            // The line with article 0 and an unknown key is not stored, so the saved count has one
            // line.
            HgDocInvFisico inv = HgMapConteoToInvFisico.GetInvFisico(1, 1, Bd.Usuario, new[] { Conteo(101, "MAR-16", 5), Conteo(0, "NOEXISTE", 1) });
            HgPersInvFisico pers = new HgPersInvFisico(Bd.Empresa);
            pers.Guardar(inv);

            Assert.Equal(HgDataToStr.StrToFolio("IF" + consecutivo), inv.Folio);
            Assert.Equal(consecutivo + 1, Convert.ToInt32(Bd.Valor("select consecutivo from folios_ventas where sucursal_id = @p0", 1)));
            Assert.True(inv.Id > 1000);

            HgDocInvFisico leido = (HgDocInvFisico)pers.Recuperar(inv.Id);
            Assert.Equal(inv.Folio, leido.Folio);
            Assert.Equal(DateTime.Today, leido.Fecha);
            Assert.False(leido.Aplicado);
            HgDocInvFisicoPartida partida = Assert.Single(leido.Partidas);
            // The name comes from the database, since Conteo set it to the key.
            Assert.Equal("Martillo 16 oz", partida.ArtNombre);
            Assert.Equal(5, partida.Unidades);

            Assert.Equal(inv.Id, ((HgDocInvFisico)pers.RecuperarPorFolio(inv.Folio)).Id);
            // An unknown folio gives an empty document with Id 0 rather than null.
            Assert.Equal(0, ((HgDocInvFisico)pers.RecuperarPorFolio("ZZ0000001")).Id);

            partida.Unidades = 9;
            pers.UpatePartidaUnidades(partida);
            Assert.Equal(9, ((HgDocInvFisico)pers.Recuperar(inv.Id)).Partidas[0].Unidades);

            DataRow fila = new HgPersInvsFisicos(Bd.Empresa).GetInventarioFisicosSinAplicar().Rows.Cast<DataRow>().Single(r => r["FOLIO"].ToString() == inv.Folio);
            Assert.Equal("Almacén general", fila["ALMACEN_NOMBRE"]);
            Assert.Equal("N", fila["APLICADO"]);
        }

        [Fact]
        public void CalculaLosResultadosPreliminaresYLosDelAjusteAplicado()
        {
            double pintura = Existencia(2, 104), brocha = Existencia(2, 106);
            // Paint is counted three over stock and the brush at stock, so only paint differs.
            HgDocInvFisico inv = GuardarInventario(2, Conteo(104, "PIN-BL19", pintura + 3), Conteo(106, "BRO-2", brocha));
            HgPersResultadoInvFisico pers = new HgPersResultadoInvFisico(Bd.Empresa);

            // Without the flag only lines with a difference come back. FALTANTE is stock minus
            // count, here -3, and TOTAL is FALTANTE times the price: -3 × 1200 = -3600.
            DataRow precio = Assert.Single(pers.GetResultadoPreliminarInvFisico(inv.FolioSinJustificar, "P", false).Rows.Cast<DataRow>());
            Assert.Equal("PIN-BL19", precio["CLAVE_ARTICULO"]);
            Assert.Equal(-3, Convert.ToDouble(precio["FALTANTE"]));
            Assert.Equal(1200, Convert.ToDouble(precio["P_IMP"]));
            Assert.Equal(-3600, Convert.ToDouble(precio["TOTAL"]));
            Assert.Equal(2, pers.GetResultadoPreliminarInvFisico(inv.FolioSinJustificar, "P", true).Rows.Count);

            // Method U values the same line at 700 a unit, -3 × 700 = -2100. The flag adds the
            // line with no difference, and any method letter other than P or U is refused.
            DataRow costo = Assert.Single(pers.GetResultadoPreliminarInvFisico(inv.FolioSinJustificar, "U", false).Rows.Cast<DataRow>());
            Assert.Equal(-2100, Convert.ToDouble(costo["TOTAL"]));
            Assert.Equal(2, pers.GetResultadoPreliminarInvFisico(inv.FolioSinJustificar, "U", true).Rows.Count);
            Assert.Throws<ApplicationException>(() => pers.GetResultadoPreliminarInvFisico(inv.FolioSinJustificar, "X", false));

            new HgAplicaInvFisico().AplicarInvFisico(inv);
            // After applying, the final report has the paint's 3-unit entry costed at 2100, the
            // same 700 a unit as method U.
            DataRow final = Assert.Single(pers.GetResultadosInvFisico(2, DateTime.Today).Rows.Cast<DataRow>());
            Assert.Equal(104, Convert.ToInt32(final["ARTICULO_ID"]));
            Assert.Equal(3, Convert.ToDouble(final["TOT_ENT_UNID"]));
            Assert.Equal(0, Convert.ToDouble(final["TOT_SAL_UNID"]));
            Assert.Equal(2100, Convert.ToDouble(final["TOT_ENT_COSTO"]));
            Assert.Equal(pintura + 3, Convert.ToDouble(final["EXIS_UNID"]));
        }

        [Fact]
        public void AplicaUnInventarioFisicoConEntradaYSalida()
        {
            double martillo = Existencia(1, 101), desarmador = Existencia(1, 102), tornillo = Existencia(1, 103);
            // Article 101 counted three over, 102 at stock and 103 fifty under, so the apply needs
            // one entry and one exit.
            HgDocInvFisico inv = GuardarInventario(1, Conteo(101, "MAR-16", martillo + 3), Conteo(102, "DES-PL", desarmador), Conteo(103, "TOR-14", tornillo - 50));

            new HgAplicaInvFisico().AplicarInvFisico(inv);

            Assert.True(inv.Aplicado);
            Assert.Equal(new[] { martillo + 3, desarmador, tornillo - 50 }, new[] { Existencia(1, 101), Existencia(1, 102), Existencia(1, 103) });
            // The count's header row keeps the ids of the entry and exit documents the apply
            // created.
            int idEntrada = Convert.ToInt32(Bd.Valor("select docto_in_id_ent from doctos_invfis where docto_invfis_id = @p0 and aplicado = 'S'", inv.Id));
            int idSalida = Convert.ToInt32(Bd.Valor("select docto_in_id_sal from doctos_invfis where docto_invfis_id = @p0", inv.Id));
            HgPersDocInv persDoc = new HgPersDocInv(Bd.Empresa);
            HgDocInv entrada = (HgDocInv)persDoc.Recuperar(idEntrada), salida = (HgDocInv)persDoc.Recuperar(idSalida);

            Assert.StartsWith("IFE", entrada.Folio);
            Assert.StartsWith("IFS", salida.Folio);
            Assert.True(entrada.Aplicado && salida.Aplicado);
            Assert.Equal("Ajuste por Inventario físico con folio: " + inv.FolioSinJustificar, entrada.Descripcion);
            // The article with no difference gets no line in either document, and exit units are
            // positive with TipoMovto S.
            HgDocInvPartida lineaEntrada = Assert.Single(entrada.Partidas), lineaSalida = Assert.Single(salida.Partidas);
            Assert.Equal(new object[] { 101, "E", 3.0 }, new object[] { lineaEntrada.ArtId, lineaEntrada.TipoMovto, lineaEntrada.Unidades });
            Assert.Equal(new object[] { 103, "S", 50.0 }, new object[] { lineaSalida.ArtId, lineaSalida.TipoMovto, lineaSalida.Unidades });
            // Each count line stores the id of the stock-document line that adjusted it.
            Assert.Equal(lineaEntrada.Id, Convert.ToInt32(Bd.Valor("select docto_in_det_id_ent from doctos_invfis_det where docto_invfis_id = @p0 and articulo_id = @p1", inv.Id, 101)));
            Assert.Equal(lineaSalida.Id, Convert.ToInt32(Bd.Valor("select docto_in_det_id_sal from doctos_invfis_det where docto_invfis_id = @p0 and articulo_id = @p1", inv.Id, 103)));
        }

        /// <summary>
        /// The server refuses to apply a document (a trigger made for the test): the count stays
        /// unapplied, so it can be applied again, and its documents are removed.
        /// </summary>
        [Fact]
        public void SiUnDocumentoNoSeAplicaElInventarioQuedaSinAplicar()
        {
            double tornillo = Existencia(1, 103);
            HgDocInvFisico inv = GuardarInventario(1, Conteo(103, "TOR-14", tornillo - 1));
            // As the database administrator, adds a trigger that raises an error whenever a
            // DOCTOS_IN row is set to applied.
            Bd.ComoSysdba("create exception NO_APLICA 'No se aplica'", "create trigger NO_APLICA for DOCTOS_IN before update as begin if (new.APLICADO = 'S') then exception NO_APLICA; end");
            try
            {
                Assert.Throws<FbException>(() => new HgAplicaInvFisico().AplicarInvFisico(inv));
            }
            finally
            {
                // Dropping the trigger in finally lets the re-apply below, and every later test,
                // apply documents again.
                Bd.ComoSysdba("drop trigger NO_APLICA", "drop exception NO_APLICA");
            }

            // After the failure the count is unapplied both in memory and in the database, and no
            // adjustment document with its description is left.
            Assert.False(inv.Aplicado);
            Assert.Equal("N", Bd.Valor("select aplicado from doctos_invfis where docto_invfis_id = @p0", inv.Id));
            Assert.Equal(0, Convert.ToInt32(Bd.Valor("select count(*) from doctos_in where descripcion = @p0", "Ajuste por Inventario físico con folio: " + inv.FolioSinJustificar)));
            new HgAplicaInvFisico().AplicarInvFisico(inv);
            Assert.Equal(tornillo - 1, Existencia(1, 103));
        }

        [Fact]
        public void AplicarRechazaInventariosCanceladosOAplicadosYConceptosSinConfigurar()
        {
            HgAplicaInvFisico aplica = new HgAplicaInvFisico();
            Assert.Contains("cancelado", Assert.Throws<ApplicationException>(() => aplica.AplicarInvFisico(new HgDocInvFisico { Cancelado = true })).Message);
            Assert.Contains("ya está aplicado", Assert.Throws<ApplicationException>(() => aplica.AplicarInvFisico(new HgDocInvFisico { Aplicado = true })).Message);

            // Each entry holds the update, the bad value, the value to restore and the expected
            // message fragment.
            var cambios = new[]
            {
                Tuple.Create("update conceptos_in set id_interno = @p0 where concepto_in_id = @p1", "X", "F", "localizar en Microsip el concepto de Inventario fisco (entrada)"),
                Tuple.Create("update conceptos_in set folio_autom = @p0 where concepto_in_id = @p1", "N", "S", "(salida) en Microsip debe manejar folios automáticos"),
                Tuple.Create("update conceptos_in set tipo_calculo = @p0 where concepto_in_id = @p1", "N", "C", "(entrada) en Microsip debe tener activa la opción"),
            };
            // Concept 3 is the entry concept and 4 the exit one, as the expected messages name
            // them.
            int[] conceptos = { 3, 4, 3 };
            for (int i = 0; i < cambios.Length; i++)
            {
                Bd.Valor(cambios[i].Item1, cambios[i].Item2, conceptos[i]);
                try
                {
                    // An empty count is enough: the concept check fails before any of its lines
                    // are used.
                    Assert.Contains(cambios[i].Item4, Assert.Throws<ApplicationException>(() => aplica.AplicarInvFisico(new HgDocInvFisico())).Message);
                }
                finally
                {
                    // Restoring in finally keeps one failed check from leaving the concept
                    // misconfigured for later tests.
                    Bd.Valor(cambios[i].Item1, cambios[i].Item3, conceptos[i]);
                }
            }
        }

        [Fact]
        public void GuardaRecuperaAplicaYEliminaUnDocumentoDeInventario()
        {
            // The concept's next folio is taken by the document, and the concept then holds the
            // folio after it.
            string sigFolio = (string)Bd.Valor("select sig_folio from conceptos_in where concepto_in_id = @p0", 1);
            double existencia = Existencia(1, 104);
            HgPersDocInv pers = new HgPersDocInv(Bd.Empresa);
            HgDocInv doc = new HgDocInv { AlmacenId = 1, SucursalId = 1, ConceptoId = 1, NaturalezaConcepto = "E", Fecha = DateTime.Today, Descripcion = "Compra", SistemaOrigen = "IN", UsuarioCreador = Bd.Usuario };
            doc.Partidas.Add(new HgDocInvPartida { AlmacenId = 1, ConceptoId = 1, ArtId = 104, ClaveArt = "PIN-BL19", TipoMovto = "E", Unidades = 2, CostoUnitario = 710, CostoTotal = 1420, MetodoCosteo = "P", Rol = "N", Fecha = DateTime.Today });
            // The second line has its own warehouse, 2, and no cost.
            doc.Partidas.Add(new HgDocInvPartida { AlmacenId = 2, ConceptoId = 1, ArtId = 102, ClaveArt = "DES-PL", TipoMovto = "E", Unidades = 1, MetodoCosteo = "P", Rol = "N", Fecha = DateTime.Today });
            pers.Guardar(doc);

            Assert.Equal(sigFolio, doc.Folio);
            Assert.Equal(HgDataToStr.SigFolio(sigFolio), Bd.Valor("select sig_folio from conceptos_in where concepto_in_id = @p0", 1));
            // Saving it again keeps its creation time.
            object creado = Bd.Valor("select fecha_hora_creacion from doctos_in where docto_in_id = @p0", doc.Id);
            pers.Guardar(doc);
            Assert.Equal(creado, Bd.Valor("select fecha_hora_creacion from doctos_in where docto_in_id = @p0", doc.Id));
            HgDocInv leido = (HgDocInv)pers.Recuperar(doc.Id);
            // Ids that were never set read back as 0.
            Assert.Equal(new object[] { doc.Id, 1, 0, 0, false, "Compra" }, new object[] { leido.Id, leido.AlmacenId, leido.AlmacenDestinoId, leido.CentroCostoId, leido.Aplicado, leido.Descripcion });
            // Ordered by article, 102 keeps warehouse 2 and 104 warehouse 1, so each line keeps
            // its own warehouse rather than the header's.
            Assert.Equal(new[] { 2, 1 }, leido.Partidas.OrderBy(p => p.ArtId).Select(p => p.AlmacenId));
            HgDocInvPartida linea = leido.Partidas.Single(p => p.ArtId == 104);
            Assert.Equal(new object[] { 104, "PIN-BL19", "Pintura blanca 19 L", 2.0, 710.0 }, new object[] { linea.ArtId, linea.ClaveArt, linea.ArtNombre, linea.Unidades, linea.CostoUnitario });

            pers.AplicaDocto(leido);
            Assert.True(((HgDocInv)pers.Recuperar(doc.Id)).Aplicado);
            Assert.Equal(existencia + 2, Existencia(1, 104));

            // Deleting the applied document puts stock back where it was, and recovering a missing
            // id gives a document with Id 0.
            pers.Eliminar(doc.Id);
            Assert.Equal(0, ((HgDocInv)pers.Recuperar(doc.Id)).Id);
            Assert.Equal(existencia, Existencia(1, 104));
        }
    }
}
