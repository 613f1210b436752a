/*
 * Adds a title with the inventory date and the warehouse text above the grid export, and a totals
 * row of SUM formulas under Excel columns C to H.
 */
using HgComun.Conversiones;
using OfficeOpenXml.Style;
using System;

namespace WeldaRex
{
    public class HgResultadoInvFisicoToExcel:HgDataGridViewToExcel
    {
        /// <summary>
        /// Both values are fixed at construction and only used in the header rows.
        /// </summary>
        DateTime _fechaInvfisico;
        string _almacen;

        public HgResultadoInvFisicoToExcel(DateTime fechaInvFisico, string almacen)
        {
            _fechaInvfisico = fechaInvFisico;
            _almacen = almacen;
        }

        protected override void AgregarEncabezadosHook()
        {
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = "Resultados del Inventario físico del " + HgDataToStr.DateToStr(_fechaInvfisico);
            _renglonActual++;
            _worksheet.Cells[_renglonActual, 1].Style.Font.Bold = true;
            _worksheet.Cells[_renglonActual, 1].Value = _almacen;
            _renglonActual++;
            // The second increment leaves a blank row, so the grid header lands on row 5 and data
            // starts on row 6.
            _renglonActual++;
        }

        /// <summary>
        /// Runs with _renglonActual on the row after the last data row; with 10 data rows starting
        /// at row 6 it writes row 16 with SUM(C6:C15) through SUM(H6:H15), then moves past it.
        /// </summary>
        protected override void AgregarTotalesHook()
        {
            //éstos totales se hacen sumando la columna del grid en particular (la # de columna se obtiene contando las columnas desplegadas en el grid)
            _worksheet.Cells[_renglonActual, 3].Formula = "SUM(C" + _renglonInicioValores.ToString() + ":C" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 4].Formula = "SUM(D" + _renglonInicioValores.ToString() + ":D" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 5].Formula = "SUM(E" + _renglonInicioValores.ToString() + ":E" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 6].Formula = "SUM(F" + _renglonInicioValores.ToString() + ":F" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 7].Formula = "SUM(G" + _renglonInicioValores.ToString() + ":G" + (_renglonActual - 1).ToString() + ")";
            _worksheet.Cells[_renglonActual, 8].Formula = "SUM(H" + _renglonInicioValores.ToString() + ":H" + (_renglonActual - 1).ToString() + ")";
            _renglonActual++;
        }
    }
}
