/*
 * Contract for an item that belongs to a Workspace. It carries a name, a backing file name,
 * read-only and dirty flags, open and loaded status, a default marker and a WKState. Its save,
 * open, delete and exclude operations return a bool, and it offers data-object and drag-and-drop
 * support for moving the item.
 */
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using CylaTec;

namespace Demetra
{
    internal interface IWKSElement
    {
        Workspace Owner { get; }
        bool CanRename(string newname);
        string Name { get; set; }
        string FileName { get; set; }
        bool IsReadOnly { get; set; }
        bool IsDirty { get; set; }
        bool IsOpen { get; }
        bool IsLoaded { get; }
        NUIDocument Document { get; set; }
        bool IsDefault { get; }
        bool SetAsDefault();
        bool Save();
        bool OpenDocument();
        bool DeleteDocument();
        bool ExcludeDocument();
        bool Contains(object element);
        IDataObject GetDataObject();
        void DoDragDrop(Form owner);
        WKState State
        {
            get;
            set;
        }
    }
}
