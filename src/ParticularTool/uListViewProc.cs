/*
 * Shows a list of image-processing steps as a details grid, one row per ProcBase, with its
 * operation name, enabled flag, two values and description.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelnoTor.ParticularTool
{
    class uListViewProc : BelnoTor.ToolBase.uListViewObj
    {
        public override void InitializeListView()
        {
            // List View Control

            View = View.Details;
            FullRowSelect = true;
            GridLines = true;
            Columns.Add("", 30, HorizontalAlignment.Center);
            Columns.Add("操作名称", 60, HorizontalAlignment.Center);
            Columns.Add("启用", 45, HorizontalAlignment.Center);
            Columns.Add("值1", 50, HorizontalAlignment.Center);
            Columns.Add("值2", 50, HorizontalAlignment.Center);
            Columns.Add("注释", 70, HorizontalAlignment.Center);
        }
        /// <summary>
        /// Appends five subitems after the item's own text, in the order of columns 1 to 5 from
        /// InitializeListView, so that RefreshTextSubItems can address them by index.
        /// </summary>
        public override void AddListSubItems(int i, object obj)
        {
            ProcBase p = (ProcBase)obj;
            this.Items[i].SubItems.Add(((ImageOperate)p.Operate).ToString());
            this.Items[i].SubItems.Add(p.IsEnable.ToString());
            this.Items[i].SubItems.Add(p.Val1.ToString());
            this.Items[i].SubItems.Add(p.Val2.ToString());
            this.Items[i].SubItems.Add(p.Description);
        }
        /// <summary>
        /// Rewrites subitems 1 to 5 in place only when TxtDict has more than i entries; BeginUpdate
        /// and EndUpdate batch the changes into one redraw.
        /// </summary>
        public override void RefreshTextSubItems(int i, object obj)
        {
            ProcBase p = (ProcBase)obj;
            if (TxtDict.Count > i)
            {
                this.BeginUpdate();

                this.Items[i].SubItems[1].Text = ((ImageOperate)p.Operate).ToString();
                this.Items[i].SubItems[2].Text = p.IsEnable.ToString();
                this.Items[i].SubItems[3].Text = p.Val1.ToString();
                this.Items[i].SubItems[4].Text = p.Val2.ToString();
                this.Items[i].SubItems[5].Text = p.Description;

                this.EndUpdate();
            }
        }
    }
}
