/*
 * Edits an array property in a modal dialog. EditValue finds the array's element type and opens
 * ArrayEditorForm on a list built from the current elements. Only when the dialog ends with OK
 * does it return a new array built from that list; otherwise the old value comes back. The form
 * keeps the list, the list box and the grid in step through FillList. Elements implementing
 * IManaged may refuse to be added or removed, and must pass Check before OK closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PrileRix
{
    /// <summary>
    /// Modal editor for the array properties of the property objects: a list of the elements, a
    /// grid for the selected one, Add and Remove. Elements are created with their parameterless
    /// constructor. Elements that implement <see cref="IManaged"/> are asked before they are added
    /// (CanAdd/Add, with the edited object as owner) or removed (CanRemove/Remove), and must pass
    /// Check before the dialog closes with OK. The edited value is only replaced on OK.
    /// </summary>
    public class CustomArrayEditor : UITypeEditor
    {
        /// <summary>
        /// Element type given to the editor's constructor; when null, the type of the edited
        /// property is used instead.
        /// </summary>
        private readonly Type m_type;

        public CustomArrayEditor()
        {
        }

        public CustomArrayEditor(Type type)
        {
            m_type = type;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, a service provider or the editor service, no dialog can be shown,
            // so the value is returned as given.
            if (context == null || provider == null)
                return value;
            IWindowsFormsEditorService svc =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (svc == null)
                return value;

            Type atype = m_type;
            if (atype == null && context.PropertyDescriptor != null)
                atype = context.PropertyDescriptor.PropertyType;
            // Only array types can be edited; any other type keeps its value.
            if (atype == null || !atype.IsArray)
                return value;

            using (ArrayEditorForm form = new ArrayEditorForm(atype.GetElementType(),
                context.Instance as IManaged, value as Array))
            {
                // The title is the property's display name, or the element type's name when there
                // is no property descriptor.
                form.Text = context.PropertyDescriptor != null ? context.PropertyDescriptor.DisplayName : atype.GetElementType().Name;
                if (svc.ShowDialog(form) == DialogResult.OK)
                    return form.ToArray();
            }
            return value;
        }

        /// <summary>
        /// The dialog itself; also usable on its own (Items, ToArray).
        /// </summary>
        public class ArrayEditorForm : Form
        {
            private readonly Type m_etype;
            private readonly IManaged m_owner;
            private readonly List<object> m_items = new List<object>();
            private ListBox m_list;
            private PropertyGrid m_grid;
            private Button m_add, m_remove, m_ok, m_cancel;

            public ArrayEditorForm(Type elementType, IManaged owner, Array items)
            {
                m_etype = elementType;
                m_owner = owner;
                // The list holds the array's elements rather than the array itself, so Add and
                // Remove leave the value as it is until ToArray builds a new one.
                if (items != null)
                {
                    foreach (object o in items)
                        m_items.Add(o);
                }
                InitializeComponent();
                FillList(m_items.Count > 0 ? 0 : -1);
            }

            public IList<object> Items
            {
                get { return m_items; }
            }

            public Array ToArray()
            {
                // The result is typed by the element type rather than object, so it can be
                // assigned back to the property.
                Array result = Array.CreateInstance(m_etype, m_items.Count);
                for (int i = 0; i < m_items.Count; ++i)
                    result.SetValue(m_items[i], i);
                return result;
            }

            /// <summary>
            /// Adds a new element, if the element type allows it; returns it, or null when refused.
            /// </summary>
            public object AddItem()
            {
                // Requires a public parameterless constructor on the element type.
                object item = Activator.CreateInstance(m_etype);
                IManaged managed = item as IManaged;
                if (managed != null)
                {
                    // A refused element never enters the list, and the caller gets null.
                    if (!managed.CanAdd(m_owner))
                        return null;
                    managed.Add(m_owner);
                }
                m_items.Add(item);
                // The new element, last in the list, becomes the selection.
                FillList(m_items.Count - 1);
                return item;
            }

            /// <summary>
            /// Removes an element, if it allows it.
            /// </summary>
            public bool RemoveItem(int index)
            {
                // Out-of-range indices, including -1, are refused.
                if (index < 0 || index >= m_items.Count)
                    return false;
                IManaged managed = m_items[index] as IManaged;
                if (managed != null)
                {
                    if (!managed.CanRemove)
                        return false;
                    managed.Remove();
                }
                m_items.RemoveAt(index);
                // Keeps the selection at the same position or at the new last element. Removing
                // index 2 of 3 selects 1, since min(2, 1) is 1; removing the only element selects
                // -1 and empties the grid.
                FillList(Math.Min(index, m_items.Count - 1));
                return true;
            }

            private void InitializeComponent()
            {
                m_list = new ListBox();
                m_grid = new PropertyGrid();
                m_add = new Button();
                m_remove = new Button();
                m_ok = new Button();
                m_cancel = new Button();
                SuspendLayout();

                m_list.Location = new Point(8, 8);
                m_list.Size = new Size(200, 260);
                m_list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                m_list.IntegralHeight = false;
                m_list.SelectedIndexChanged += new EventHandler(m_list_SelectedIndexChanged);

                m_grid.Location = new Point(216, 8);
                m_grid.Size = new Size(300, 292);
                m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                m_grid.ToolbarVisible = false;
                m_grid.PropertySort = PropertySort.NoSort;
                m_grid.PropertyValueChanged += new PropertyValueChangedEventHandler(m_grid_PropertyValueChanged);

                m_add.Text = "&Add";
                m_add.Location = new Point(8, 276);
                m_add.Size = new Size(96, 24);
                m_add.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                m_add.Click += new EventHandler(m_add_Click);

                m_remove.Text = "&Remove";
                m_remove.Location = new Point(112, 276);
                m_remove.Size = new Size(96, 24);
                m_remove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                m_remove.Click += new EventHandler(m_remove_Click);

                m_ok.Text = "OK";
                m_ok.Location = new Point(360, 310);
                m_ok.Size = new Size(75, 24);
                m_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                m_ok.Click += new EventHandler(m_ok_Click);

                m_cancel.Text = "Cancel";
                m_cancel.DialogResult = DialogResult.Cancel;
                m_cancel.Location = new Point(441, 310);
                m_cancel.Size = new Size(75, 24);
                m_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

                AcceptButton = m_ok;
                CancelButton = m_cancel;
                ClientSize = new Size(524, 342);
                Controls.Add(m_list);
                Controls.Add(m_grid);
                Controls.Add(m_add);
                Controls.Add(m_remove);
                Controls.Add(m_ok);
                Controls.Add(m_cancel);
                MinimizeBox = false;
                MaximizeBox = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterParent;
                ResumeLayout(false);
            }

            private void FillList(int selection)
            {
                m_list.BeginUpdate();
                m_list.Items.Clear();
                for (int i = 0; i < m_items.Count; ++i)
                {
                    object o = m_items[i];
                    string s = o == null ? null : o.ToString();
                    // Elements with null or empty text show their index instead, e.g. "[2]" for
                    // the third element.
                    m_list.Items.Add(String.IsNullOrEmpty(s) ? "[" + i + "]" : s);
                }
                m_list.EndUpdate();
                m_list.SelectedIndex = selection;
                // An unchanged SelectedIndex, such as -1 on an empty list, raises no event, so the
                // grid is set here as well.
                m_grid.SelectedObject = selection >= 0 ? m_items[selection] : null;
            }

            private void m_list_SelectedIndexChanged(object sender, EventArgs e)
            {
                int sel = m_list.SelectedIndex;
                m_grid.SelectedObject = sel >= 0 ? m_items[sel] : null;
            }

            private void m_grid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
            {
                // The element's text may depend on the edited value.
                int sel = m_list.SelectedIndex;
                if (sel >= 0)
                {
                    string txt = m_items[sel] == null ? null : m_items[sel].ToString();
                    // Applies the same labelling rule as FillList, to the edited element only.
                    m_list.Items[sel] = String.IsNullOrEmpty(txt) ? "[" + sel + "]" : txt;
                }
            }

            private void m_add_Click(object sender, EventArgs e)
            {
                if (AddItem() == null)
                    MessageBox.Show(this, "This element can't be added", Text);
            }

            private void m_remove_Click(object sender, EventArgs e)
            {
                // Nothing happens when no element is selected; a refused removal is reported to
                // the user.
                if (m_list.SelectedIndex >= 0 && !RemoveItem(m_list.SelectedIndex))
                    MessageBox.Show(this, "This element can't be removed", Text);
            }

            private void m_ok_Click(object sender, EventArgs e)
            {
                for (int i = 0; i < m_items.Count; ++i)
                {
                    IManaged managed = m_items[i] as IManaged;
                    // The first element that fails Check is selected, and the dialog stays open.
                    if (managed != null && !managed.Check())
                    {
                        m_list.SelectedIndex = i;
                        MessageBox.Show(this, "Invalid element", Text);
                        return;
                    }
                }
                // Setting DialogResult closes the modal form. Cancel closes through its own
                // DialogResult, without any check.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
