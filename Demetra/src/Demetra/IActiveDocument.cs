/*
 * Contract for a document that can be activated, closed and asked for refreshable commands.
 */
using Nevron.UI.WinForm.Controls;

namespace Demetra
{
    internal interface IActiveDocument
    {
        void Activate();
        void Close();
        NCommand[] GetCommands();
        void UpdateCommands();
    }
}
