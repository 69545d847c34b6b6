/*
 * Per-control strategy contract: get a control's commands, then refresh their state.
 */
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace Demetra
{
    internal interface IActiveDocStrategy
    {
        NCommand[] GetCommands(Control control);
        
        void UpdateCommands(Control control);
    }
}
