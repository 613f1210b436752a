/*
 * Writes the visible columns and all rows of a DataGridView to a new worksheet in an .xlsx file
 * using EPPlus. ExportarEnExcel moves a shared row cursor down the sheet: company name, then
 * AgregarEncabezadosHook, a grey header row, the data rows, then AgregarTotalesHook, and finally
 * column autofit. Subclasses override the hooks, reading and advancing _renglonActual and using
 * _renglonInicioValores to build formulas over the data block.
 */
using HgComun;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using HgComun.ConexionesMsp;
using HgComun.Pers;

namespace WeldaRex
{
    public class HgDataGridViewToExcel
    {
        /// <summary>
        /// Next worksheet row to write, 1-based; every writer must increment it after using a row.
        /// </summary>
        protected int _renglonActual = 1;
        /// <summary>
        /// First data row, set just after the header row.
        /// </summary>
        protected int _renglonInicioValores;
        protected ExcelWorksheet _worksheet;

        public void ExportarEnExcel(DataGridView datos, string ruta)
        {
            try
            {
                _renglonActual = 1; //reinicializa el valor del contador de los renglones en el archivo de Excel
                List<int> columnas = new List<int>();  //no todas las columnas del DataGridView se mostrarán
                FileInfo newFile = new FileInfo(ruta);

                if (newFile.Exists)
                {
                    // ExcelPackage opens an existing file instead of starting empty, so removing
                    // it first gives a fresh workbook.
                    newFile.Delete();
                    newFile = new FileInfo(ruta);
                }

                using (ExcelPackage package = new ExcelPackage(newFile))
                {
                    _worksheet = package.Workbook.Worksheets.Add("Resultados");

                    HgPersRegistryEmpresa hgPersRegistryEmpresa = new HgPersRegistryEmpresa(HgSesionesBd.Instancia.GetBd("empresa"));

                    // Row 1 holds the company name read from the registry of the session database
                    // named "empresa".
                    _worksheet.Cells[_renglonActual, 1].Value = hgPersRegistryEmpresa.GetValorRegistry("Nombre");
                    _renglonActual++;

                    AgregarEncabezadosHook();

                    // agregar títulos
                    foreach (DataGridViewColumn col in datos.Columns)
                        if (col.Visible)
                            columnas.Add(col.Index);

                    int columnaActual = 1;
                    foreach (int columna in columnas)
                    {
                        // Excel columns are numbered consecutively over the visible grid columns,
                        // so a hidden grid column shifts later ones left; the format shows, for
                        // example, 1234.5 as 1,234.50 and only affects how numbers display.
                        _worksheet.Column(columnaActual).Style.Numberformat.Format = "#,0.00###";
                        _worksheet.Cells[_renglonActual, columnaActual].Style.Fill.PatternType = ExcelFillStyle.Solid;
                        _worksheet.Cells[_renglonActual, columnaActual].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGray);
                        _worksheet.Cells[_renglonActual, columnaActual].Value = datos.Columns[columna].HeaderText;
                        columnaActual++;
                    }

                    _renglonActual++;
                    _renglonInicioValores = _renglonActual;

                    // agregar detalles
                    foreach (DataGridViewRow row in datos.Rows)
                    {
                        columnaActual = 1;

                        foreach (int columna in columnas)
                        {
                            _worksheet.Cells[_renglonActual, columnaActual].Value = row.Cells[columna].Value;
                            columnaActual++;
                        }
                        _renglonActual++;
                    }

                    AgregarTotalesHook();

                    // hacer autoajuste
                    columnaActual = 1;
                    foreach (int columna in columnas)
                    {
                        _worksheet.Column(columnaActual).AutoFit();
                        columnaActual++;
                    }
                    package.Save();
                }
            }
            catch (Exception ex)
            {
                // Only the original message is kept, appended to a fixed prefix.
                throw new ApplicationException("No fué posible exportar la información a Excel." + Environment.NewLine + ex.Message);
            }
        }

        protected virtual void AgregarEncabezadosHook()
        {
        }

        protected virtual void AgregarTotalesHook()
        {
        }
    }
}
