// Stand-in for the third-party editors library's checked list box (DevExpress.XtraEditors.CheckedListBoxControl,
// its item, its ItemCheck event and DefaultBoolean): a control listing items with check boxes, built on the
// WinForms CheckedListBox, that raises ItemCheck after an item's check state changed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>An item of the list: a value, the text shown for it and its check state.</summary>
    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value) : this(value, null, CheckState.Unchecked) { }

        public CheckedListBoxItem(object value, string description) : this(value, description, CheckState.Unchecked) { }

        public CheckedListBoxItem(object value, string description, CheckState checkState)
        {
            Value = value;
            Description = description;
            CheckState = checkState;
        }

        public object Value { get; set; }
        public string Description { get; set; }
        public CheckState CheckState { get; set; }

        public override string ToString()
        {
            return Description ?? (Value == null ? string.Empty : Value.ToString());
        }
    }

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state)
        {
            Index = index;
            State = state;
        }

        public int Index { get; private set; }
        public CheckState State { get; private set; }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    /// <summary>
    /// The items of a CheckedListBoxControl; every change is shown in the control's list without raising
    /// ItemCheck for the states the items bring along.
    /// </summary>
    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        private readonly CheckedListBoxControl m_Owner;

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner)
        {
            m_Owner = owner;
        }

        public void AddRange(CheckedListBoxItem[] items)
        {
            foreach (CheckedListBoxItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, CheckedListBoxItem item)
        {
            base.InsertItem(index, item);
            m_Owner.Filling = true;
            m_Owner.List.Items.Insert(index, item);
            m_Owner.List.SetItemCheckState(index, item.CheckState);
            m_Owner.Filling = false;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            m_Owner.List.Items.RemoveAt(index);
        }

        protected override void SetItem(int index, CheckedListBoxItem item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            m_Owner.List.Items.Clear();
        }
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Controls;

    public class CheckedListBoxControl : BaseListBoxControl, ISupportInitialize
    {
        internal readonly CheckedListBox List = new CheckedListBox();
        internal bool Filling;

        public CheckedListBoxControl()
        {
            List.Dock = DockStyle.Fill;
            List.IntegralHeight = false;
            List.ItemCheck += List_ItemCheck;
            Controls.Add(List);
            Items = new CheckedListBoxItemCollection(this);
        }

        public event ItemCheckEventHandler ItemCheck;

        public CheckedListBoxItemCollection Items { get; private set; }

        /// <summary>The indices of the checked items, in list order.</summary>
        public IList<int> CheckedIndices
        {
            get { return Enumerable.Range(0, Items.Count).Where(i => Items[i].CheckState == CheckState.Checked).ToList(); }
        }

        public DevExpress.Utils.DefaultBoolean AllowHtmlDraw { get; set; }

        public bool CheckOnClick
        {
            get { return List.CheckOnClick; }
            set { List.CheckOnClick = value; }
        }

        public bool HorizontalScrollbar
        {
            get { return List.HorizontalScrollbar; }
            set { List.HorizontalScrollbar = value; }
        }

        public int HorzScrollStep { get; set; }

        /// <summary>Kept for the caller; the inner list stays single-select so that clicks still check items.</summary>
        public SelectionMode SelectionMode { get; set; }

        public void BeginUpdate()
        {
            List.BeginUpdate();
        }

        public void EndUpdate()
        {
            List.EndUpdate();
        }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>
        /// The inner list announces a change before it takes effect; the item takes the new state first,
        /// so handlers of ItemCheck see it in CheckedIndices.
        /// </summary>
        private void List_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (Filling)
                return;
            Items[e.Index].CheckState = e.NewValue;
            ItemCheck?.Invoke(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(e.Index, e.NewValue));
        }
    }
}
