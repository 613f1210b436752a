/*
 * Same export as the final inventory result, but with four bold header lines (date, warehouse,
 * folio, costing method) and totals only for Excel columns C, D, E and G.
 */
using HgComun.Conversiones;
using OfficeOpenXml.Style;
using System;

namespace WeldaRex
{
    public class HgResultadoPreliminarInvFisicoToExcel:HgDataGridViewToExcel
    {
        DateTime _fechaInvfisico;
        string _almacen;
        string _folio;
        string _costeo;

        /// <summary>
        /// The strings are appended to their labels as given, so a null shows only the label.
        /// </summary>
        public HgResultadoPreliminarInvFisicoToExcel(DateTime fechaInvFisico, string almacen, string folio,string costeo)
        {
            _fechaInvfisico = fechaInvFisico;
            _almacen = almacen;
            _folio = folio;
            _costeo = costeo;
        }

        protected override void AgregarEncabezadosHook()
        {
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = "Resultados del Inventario físico del " + HgDataToStr.DateToStr(_fechaInvfisico);
            _renglonActual++;
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = "Almacén: " + _almacen;
            _renglonActual++;
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = "Folio del inventario físico: " + _folio;
            _renglonActual++;
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = "Método de costeo: " + _costeo;
            _renglonActual++;
            // The blank row after the four lines puts the grid header on row 7 and the first data
            // row on row 8.
            _renglonActual++;
        }

        /// <summary>
        /// Column F gets no total; the totals sit on the row after the data, so 5 data rows from
        /// row 8 give SUM(C8:C12) on row 13.
        /// </summary>
        protected override void AgregarTotalesHook()
        {
           //éstos totales se hacen sumando la columna del grid en particular (la # de columna se obtiene contando las columnas desplegadas en el grid)
            _worksheet.Cells[_renglonActual, 3].Formula = "SUM(C" + _renglonInicioValores.ToString() + ":C" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 4].Formula = "SUM(D" + _renglonInicioValores.ToString() + ":D" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 5].Formula = "SUM(E" + _renglonInicioValores.ToString() + ":E" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 7].Formula = "SUM(G" + _renglonInicioValores.ToString() + ":G" + (_renglonActual - 1).ToString() + ")";
            _renglonActual++;
        }
    }
}
