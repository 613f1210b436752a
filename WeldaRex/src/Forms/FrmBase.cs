using System.Windows.Forms;

namespace WeldaRex.Forms
{
    /// <summary>
    /// Base de las formas del programa.
    /// </summary>
    public class FrmBase : Form
    {
    }
}
