/*
 * Exports inventory-count results from a bound WinForms grid to an .xlsx workbook and reads the
 * file back with EPPlus to check it. The test saves a count in which two articles each differ from
 * stock by one unit, then exports the preliminary report. It then applies the count and exports
 * the final report. RevisarHoja checks the rows both reports share, and each export then checks
 * its own header lines.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HgComun.Conversiones;
using HgMspInventarios;
using HgMspInventarios.InvFisico;
using OfficeOpenXml;
using Xunit;

namespace WeldaRex.Tests
{
    public class ExcelTests
    {
        /// <summary>
        /// Showing the form gives the grid a handle and binding context, which a bound DataGridView
        /// needs before it builds its columns and rows from DataSource; the lookups of columns by
        /// name depend on it. With no new-row placeholder, Rows.Count equals the data rows, which
        /// RevisarHoja uses to place the totals row.
        /// </summary>
        static DataGridView Grid(Form frm, DataTable datos)
        {
            DataGridView grid = new DataGridView { DataSource = datos, AllowUserToAddRows = false };
            frm.Controls.Add(grid);
            frm.Show();
            return grid;
        }

        /// <summary>
        /// Leaves a text file that is not a workbook at the target path, so each export has to
        /// replace an existing file; the sheet checks only pass if it did.
        /// </summary>
        static string ArchivoExistente()
        {
            string ruta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            File.WriteAllText(ruta, "no es un libro");
            return ruta;
        }

        /// <summary>
        /// Checks the rows that every export writes: the company, the grey titles of the visible
        /// columns, one row a grid row and the SUM totals of the report's columns.
        /// </summary>
        static void RevisarHoja(string ruta, DataGridView grid, int renglonTitulos, string columnasTotales)
        {
            using (ExcelPackage libro = new ExcelPackage(new FileInfo(ruta)))
            {
                ExcelWorksheet hoja = libro.Workbook.Worksheets["Resultados"];
                Assert.Equal("Ferretería Demo, S.A. de C.V.", hoja.Cells[1, 1].Value);
                // Hidden columns are skipped, so sheet column i holds the i-th visible grid
                // column, not the i-th grid column.
                var visibles = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ToList();
                Assert.Equal(visibles.Select(c => c.HeaderText), Enumerable.Range(1, visibles.Count).Select(i => hoja.Cells[renglonTitulos, i].Value));
                Assert.Null(hoja.Cells[renglonTitulos, visibles.Count + 1].Value);
                Assert.Equal("FFD3D3D3", hoja.Cells[renglonTitulos, 1].Style.Fill.BackgroundColor.Rgb);
                // Data starts right under the titles and the totals row follows the last data row:
                // with titles on row 7 and two grid rows, data fills rows 8 and 9 and the totals
                // sit on row 10.
                int primero = renglonTitulos + 1, total = primero + grid.Rows.Count;
                // Values are compared as strings, so a cell and its grid value match by their text
                // form rather than by type.
                for (int r = 0; r < grid.Rows.Count; r++)
                    for (int c = 0; c < visibles.Count; c++)
                        Assert.Equal(Convert.ToString(grid.Rows[r].Cells[visibles[c].Index].Value), Convert.ToString(hoja.Cells[primero + r, c + 1].Value));
                for (int c = 1; c <= visibles.Count; c++)
                {
                    // The letter is 'A' plus the column offset, which holds for at most 26 visible
                    // columns. A column listed in columnasTotales must hold a SUM over the data
                    // rows, e.g. SUM(C8:C9) in the example above; every other cell of the totals
                    // row must have an empty formula.
                    string letra = ((char)('A' + c - 1)).ToString();
                    string esperada = columnasTotales.Contains(letra) ? "SUM(" + letra + primero + ":" + letra + (total - 1) + ")" : "";
                    Assert.Equal(esperada, hoja.Cells[total, c].Formula);
                }
            }
        }

        [Fact]
        public void ExportaLosResultadosPreliminaresYLosFinales()
        {
            Bd.RegistrarSesiones();
            HgPersAlmacen almacenes = new HgPersAlmacen(Bd.Empresa);
            // One screwdriver over stock and one screw under gives both articles a difference, so
            // the preliminary report has two rows.
            double desarmador = almacenes.GetExistenciaArtAlmacen(1, 102, DateTime.Today), tornillo = almacenes.GetExistenciaArtAlmacen(1, 103, DateTime.Today);
            HgDocInvFisico inv = HgMapConteoToInvFisico.GetInvFisico(1, 1, Bd.Usuario, new[] {
                new HgConteoPartida { ArtId = 102, ArtClave = "DES-PL", Conteo = desarmador + 1 },
                new HgConteoPartida { ArtId = 103, ArtClave = "TOR-14", Conteo = tornillo - 1 } });
            new HgPersInvFisico(Bd.Empresa).Guardar(inv);
            HgPersResultadoInvFisico resultados = new HgPersResultadoInvFisico(Bd.Empresa);

            using (Form frm = new Form())
            {
                DataGridView grid = Grid(frm, resultados.GetResultadoPreliminarInvFisico(inv.Folio, "P", true));
                // Hiding a column checks that the export leaves hidden columns out.
                grid.Columns["P_IMP"].Visible = false;
                string ruta = ArchivoExistente();
                new HgResultadoPreliminarInvFisicoToExcel(inv.Fecha, "Almacén general", inv.FolioSinJustificar, "Precio de lista").ExportarEnExcel(grid, ruta);

                Assert.Equal(2, grid.Rows.Count);
                RevisarHoja(ruta, grid, 7, "CDEG");
                // The preliminary report has its title on row 2, warehouse, folio and costing
                // method on rows 3 to 5, and a blank row 6 before the titles on row 7.
                using (ExcelPackage libro = new ExcelPackage(new FileInfo(ruta)))
                {
                    ExcelWorksheet hoja = libro.Workbook.Worksheets.Single();
                    Assert.Equal("Resultados del Inventario físico del " + HgDataToStr.DateToStr(inv.Fecha), hoja.Cells[2, 1].Value);
                    Assert.True(hoja.Cells[2, 1].Style.Font.Bold);
                    Assert.Equal("Almacén: Almacén general", hoja.Cells[3, 1].Value);
                    Assert.Equal("Folio del inventario físico: " + inv.FolioSinJustificar, hoja.Cells[4, 1].Value);
                    Assert.Equal("Método de costeo: Precio de lista", hoja.Cells[5, 1].Value);
                    Assert.Null(hoja.Cells[6, 1].Value);
                }
            }

            // The count is read back from the database before it is applied. The final report is
            // then taken for the same warehouse and day, with its titles on row 5 and totals in
            // columns C to H.
            new HgAplicaInvFisico().AplicarInvFisico((HgDocInvFisico)new HgPersInvFisico(Bd.Empresa).Recuperar(inv.Id));
            using (Form frm = new Form())
            {
                DataGridView grid = Grid(frm, resultados.GetResultadosInvFisico(1, DateTime.Today));
                grid.Columns["ARTICULO_ID"].Visible = false;
                string ruta = ArchivoExistente();
                new HgResultadoInvFisicoToExcel(DateTime.Today, "Almacén general").ExportarEnExcel(grid, ruta);

                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => r.Cells["NOMBRE"].Value.ToString() == "Tornillo 1/4");
                RevisarHoja(ruta, grid, 5, "CDEFGH");
                using (ExcelPackage libro = new ExcelPackage(new FileInfo(ruta)))
                {
                    Assert.Equal("Almacén general", libro.Workbook.Worksheets.Single().Cells[3, 1].Value);
                }
            }
        }
    }
}
