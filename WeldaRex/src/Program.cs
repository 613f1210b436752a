/*
 * Entry point: marks the thread STA for Windows Forms and calls FrmLoginMsp.Ejecutar.
 */
using System;
using WeldaRex.Forms;

namespace WeldaRex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            FrmLoginMsp.Ejecutar();
        }
    }
}
