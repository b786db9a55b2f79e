using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelnoTor.ToolBase
{
    /// <summary>Event data of a list view: the index of the selected row.</summary>
    public class ListSelectedChangedArgs : EventArgs
    {
        public int Index;

        public ListSelectedChangedArgs(int index)
        {
            Index = index;
        }
    }

    /// <summary>
    /// A details list view of the objects of a list, one row each (first cell: its number, the others filled by
    /// the subclass); adding and removing rows adds to and removes from that list.
    /// </summary>
    public class uListViewObj : ListView
    {
        /// <summary>The list shown.</summary>
        public List<object> TxtDict = new List<object>();
        /// <summary>Index of the selected row (-1: none).</summary>
        public int NoCur { get; set; }
        public bool IsSelected { get; set; }

        public event EventHandler<ListSelectedChangedArgs> SelectedChangedNotify;

        public uListViewObj()
        {
            MultiSelect = false;
            HideSelection = false;
        }

        /// <summary>Builds the columns.</summary>
        public virtual void InitializeListView() { }
        /// <summary>Appends the cells after the number of row i.</summary>
        public virtual void AddListSubItems(int i, object obj) { }
        /// <summary>Rewrites the cells of row i.</summary>
        public virtual void RefreshTextSubItems(int i, object obj) { }

        /// <summary>Shows the given list: builds the columns.</summary>
        public void InitializeListView(List<object> list)
        {
            TxtDict = list;
            Columns.Clear();
            InitializeListView();
        }

        /// <summary>Rebuilds the rows from the list and selects row NoCur.</summary>
        public void RefreshLvwItems()
        {
            BeginUpdate();
            Items.Clear();
            for (int i = 0; i < TxtDict.Count; i++)
            {
                Items.Add(i.ToString());
                AddListSubItems(i, TxtDict[i]);
            }
            EndUpdate();
            Select(NoCur);
        }

        /// <summary>Adds obj to the list and selects its row.</summary>
        public void AddListItem(object obj)
        {
            TxtDict.Add(obj);
            NoCur = TxtDict.Count - 1;
            RefreshLvwItems();
        }

        /// <summary>Removes the selected row's object from the list and selects the row now in its place (or the last).</summary>
        public void RemoveListItem()
        {
            if (NoCur < 0 || NoCur >= TxtDict.Count) { return; }
            TxtDict.RemoveAt(NoCur);
            NoCur = Math.Min(NoCur, TxtDict.Count - 1);
            RefreshLvwItems();
        }

        private void Select(int i)
        {
            NoCur = i < TxtDict.Count ? i : TxtDict.Count - 1;
            IsSelected = NoCur >= 0;
            if (IsSelected) { Items[NoCur].Selected = true; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedIndices.Count == 0) { return; }
            NoCur = SelectedIndices[0];
            IsSelected = true;
            SelectedChangedNotify?.Invoke(this, new ListSelectedChangedArgs(NoCur));
        }
    }
}
