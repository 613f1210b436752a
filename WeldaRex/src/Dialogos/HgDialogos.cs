/*
 * Wraps MessageBox.Show in fixed button and icon combinations so each kind of message looks the
 * same wherever it appears, with the given control as owner. The detailed variant passes its text,
 * list and cancel flag to FrmDialogoMensajeDetalles.Ejecutar and returns whatever that returns.
 */
using HgLoginWin.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace WeldaRex.Dialogos
{
    public static class HgDialogos
    {
        public static void MensajeError(Control owner, string text, string caption)
        {
            MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void MensajeInformativo(Control owner, string text, string caption)
        {
            MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult MensajeConfirmación(Control owner, string text, string caption)
        {
            // Button2 is No, so pressing Enter declines the confirmation.
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
        }

        public static DialogResult MensajeConDetallesString(Control owner, string text, string caption, List<String> detalles, Boolean incluirCancelar)
        {
            return FrmDialogoMensajeDetalles.Ejecutar(owner, text, caption, detalles, incluirCancelar);
        }
    }
}
