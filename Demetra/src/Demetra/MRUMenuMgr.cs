/*
 * Keeps a most-recently-used list of entries as child commands under one anchor menu command.
 * Callers add entries through AddMenuItem or AddMenuItems. Each entry becomes an MRUMenuItem whose
 * Data string identifies it. An entry with the same Data is removed before the new one is
 * inserted, and the oldest entry is evicted once the count reaches the limit. Clicking an entry
 * opens the workspace named by its Data, and MRUItems reads the Data strings back in menu order.
 */
using System.Collections.Specialized;
using Nevron.UI.WinForm.Controls;

namespace Demetra
{
	public class MRUMenuItem : Nevron.UI.WinForm.Controls.NCommand
	{
		/// <summary>
		/// Identity of the entry: AddMenuItem matches duplicates on this string, and a click passes
		/// it to OpenWKS.
		/// </summary>
		private string _data;

		public string Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public MRUMenuItem(string text, string data, CommandEventHandler eventHandler)
		{
			this.Properties.Text = text;
			_data = data;
			this.Click += new CommandEventHandler( eventHandler );
		}
	}

	public class MRUTextData
	{
		private string _menuText;	// Text to show in MRU menu
		private string _menuData;	// Arbitrary data to be associated with the menu text

		public MRUTextData()
		{			
		}

		public string MenuText
		{
			get { return _menuText; }
			set { _menuText = value; }
		}

		public string MenuData
		{
			get { return _menuData; }
			set { _menuData = value; }
		}

		public MRUTextData(string menuText, string menuData)
		{
			_menuText = menuText;
			_menuData = menuData;
		}
	}

	public class MRUMenuMgr
	{
		public enum ItemInsertMode
		{
			Prepend = 0,
			Append = 1
		}

		private Nevron.UI.WinForm.Controls.NCommand		_anchor;
		private ItemInsertMode          _itemInsertMode;
		private int                     _maxItems;
		
		/// <summary>
		/// Number of entries this manager has placed under the anchor; eviction relies on it
		/// matching the size of the anchor's command collection, so nothing else should add or
		/// remove those commands.
		/// </summary>
		private int                     _itemCount;


		public MRUMenuMgr(Nevron.UI.WinForm.Controls.NCommand anchor, ItemInsertMode itemInsertMode, int maxItems)
		{
			_anchor = anchor;
			_itemInsertMode = itemInsertMode;
			// A non-positive limit falls back to 8 entries, so the eviction checks always compare
			// against a positive bound.
			_maxItems = maxItems > 0 ? maxItems : 8;

			_itemCount = 0;

			_anchor.Properties.Visible = true;
			// The anchor stays visible but disabled until the first entry is added in
			// AddMenuItemInSubmenu.
			_anchor.Enabled = false;
		}

		public MRUMenuMgr(Nevron.UI.WinForm.Controls.NCommand anchor, ItemInsertMode ItemInsertMode) : this(anchor, ItemInsertMode, 8)
		{
		}

		private void MenuItemClick( object sender, CommandEventArgs e )
		{
			MRUMenuItem i = (MRUMenuItem)sender;
            Demetra.Form1.Current().OpenWKS(i.Data);
        }

		public void AddMenuItems(MRUTextData[] textDataCollection)
		{
			foreach (MRUTextData textData in textDataCollection)
			{
				AddMenuItem(textData.MenuText, textData.MenuData);
			}
		}

		public StringCollection MRUItems()
		{
			StringCollection strings = new StringCollection();

			NCommandCollection menuItems = this._anchor.Commands;
			// Every command under the anchor is cast to MRUMenuItem, so the anchor must hold only
			// entries added by this manager.
			foreach (MRUMenuItem i in menuItems )
			{
				strings.Add(i.Data);
			}

			return strings;
		}

		public virtual void AddMenuItem(string menuText, string data)
		{
			MRUMenuItem objToRemove = null;
			
			NCommandCollection menuItems = _anchor.Commands;

			//find if the new item is already there
			foreach(MRUMenuItem item in menuItems)
			{
				// Matching is by Data only, so re-adding a known entry with new text replaces it
				// and moves it to the insertion end: the front for Prepend, the back for Append.
				if (item.Data == data)
				{
					objToRemove = item;
					break;
				}
			}

			// remove the similar item
			if (objToRemove != null)
			{
				menuItems.Remove(objToRemove);
				_itemCount--;
			}
			{
				// Add the new item and update count
				NCommand newMenuItem = new MRUMenuItem(menuText, data, new CommandEventHandler (MenuItemClick));
				this.AddMenuItemInSubmenu(newMenuItem, menuItems);
			}
		}

		private void AddMenuItemInSubmenu(NCommand menuItem, NCommandCollection menuItems)
		{
			switch (_itemInsertMode)
			{
				case ItemInsertMode.Append:
					// Append keeps the newest entry last, so the oldest sits at index 0.
					if (_itemCount == _maxItems)
					{
						menuItems.RemoveAt(0);
						_itemCount--;
					}
					menuItems.Add(menuItem);
					break;
				case ItemInsertMode.Prepend:
					// Example with a limit of 3 and entries [C, B, A]: adding D removes index 2
					// (A) and inserts D at the front, giving [D, C, B].
					if (_itemCount == _maxItems)
					{
						menuItems.RemoveAt(_maxItems - 1);
						_itemCount--;
					}
					menuItems.Insert(0, menuItem);
					break;
			}
			_itemCount++;
			_anchor.Enabled = true;
		}
	}
}
