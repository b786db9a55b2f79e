/*
 * Describes one step of an image-processing chain: whether it runs, which ImageOperate it applies
 * (stored as an int), two numeric parameters and a free-text description. ValueIni fills
 * operation-specific defaults when a step is created by code. The static SaveParameters and
 * LoadParameters move a whole step list to and from XML child elements named pb0, pb1 and so on.
 * The list is typed List<Object>, but every element is cast to ProcBase, so any other element type
 * throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace BelnoTor.ParticularTool
{
    public class ProcBase
    {
        public bool IsEnable;
        /// <summary>
        /// Holds an ImageOperate value as an int; ValueIni, ExecuteOperate and GenOperateVal each
        /// cast it back to pick their case.
        /// </summary>
        public int Operate;

        /// <summary>
        /// Meaning depends on Operate: for the morphology and filter cases ExecuteOperate uses them
        /// as kernel width and height, and for the threshold cases as gray bounds.
        /// </summary>
        public HalconDotNet.HTuple Val1;
        public HalconDotNet.HTuple Val2;
        public string Description;

        /// <summary>
        /// Leaves IsEnable false and Val1 and Val2 null; LoadParameters relies on this and fills
        /// only the attributes present in the XML.
        /// </summary>
        public ProcBase()
        {
        }
        /// <summary>
        /// A step built this way is enabled and gets defaults for its operation.
        /// </summary>
        public ProcBase(int Operate)
        {
            IsEnable = true;
            this.Operate = Operate;
            ValueIni();
        }
        /// <summary>
        /// Shallow copy: the new step shares the same HTuple objects for Val1 and Val2.
        /// </summary>
        public ProcBase Clone()
        {
            return new ProcBase
            {
                IsEnable = this.IsEnable,
                Operate = this.Operate,
                Val1 = this.Val1,
                Val2 = this.Val2,
                Description = this.Description,
            };
        }
        /// <summary>
        /// Any Operate without a listed case, including 灰度拉伸, falls to the default of 3 and 3.
        /// </summary>
        private void ValueIni()
        {
            switch ((ImageOperate)Operate)
            {
                case ImageOperate.开操作:
                case ImageOperate.闭操作:
                case ImageOperate.膨胀:
                case ImageOperate.腐蚀:
                case ImageOperate.高斯滤波:
                case ImageOperate.均值滤波:
                case ImageOperate.提取黑斑:
                case ImageOperate.提取白斑:
                    Val1 = 3;
                    Val2 = 3;
                    break;
                case ImageOperate.图像增强:
                    Val1 = 3;
                    Val2 = -150;
                    break;
                case ImageOperate.二值化:
                case ImageOperate.填充孔洞:
                    Val1 = 50;
                    Val2 = 150;
                    break;
                // Here Val1 is the lower threshold bound (the upper is fixed at 255) and Val2 is
                // the circle radius used by ExecuteOperate.
                case ImageOperate.轮廓圆化:
                    Val1 = 128;
                    Val2 = 3;
                    break;
                default:
                    Val1 = 3;
                    Val2 = 3;
                    break;
            }
        }
        private const string Prefix = "pb";
        /// <summary>
        /// Each step becomes one child element of xEl, named by its position in the list, so the
        /// list order is kept: three steps produce pb0, pb1 and pb2.
        /// </summary>
        public static void SaveParameters(XmlElement xEl, List<Object> lstQt)
        {
            int i = 0;
            foreach (ProcBase cPm in lstQt)
            {
                XmlElement xElType = xEl.OwnerDocument.CreateElement(Prefix + i++);
                xEl.AppendChild(xElType);
                xElType.SetAttribute("IsEnable", cPm.IsEnable.ToString());
                xElType.SetAttribute("Val1", cPm.Val1.ToString());
                xElType.SetAttribute("Val2", cPm.Val2.ToString());
                xElType.SetAttribute("Operate", cPm.Operate.ToString());
                // A Description never set, as with the ProcBase(int) constructor, is written empty.
                xElType.SetAttribute("Description", cPm.Description);

            }
        }
        /// <summary>
        /// The target list is cleared first. Each child whose name starts with "pb" becomes one
        /// step, in document order, and other children are skipped. Attributes may come in any
        /// order and unknown ones are ignored; a malformed value makes Convert throw.
        /// </summary>
        public static void LoadParameters(XmlNode xNode, List<Object> lstQt)
        {
            lstQt.Clear();
            foreach (XmlNode xnl in xNode.ChildNodes)
            {
                if (xnl.Name.StartsWith(Prefix))
                {
                    ProcBase pbs = new ProcBase();
                    int Count = xnl.Attributes.Count;
                    for (int i = 0; i < Count; i++)
                    {
                        switch (xnl.Attributes[i].Name)
                        {
                            case "IsEnable":
                                // Convert.ToBoolean accepts "True" and "False" in any letter case,
                                // which matches what bool.ToString wrote.
                                pbs.IsEnable = Convert.ToBoolean(xnl.Attributes[i].Value);
                                break;
                            case "Val1":
                                // Surrounding quote marks are stripped because HTuple.ToString can
                                // wrap values in quotes. HTuple.ToString writes a dot, so the
                                // conversion uses the invariant culture.
                                pbs.Val1 = Convert.ToDouble(xnl.Attributes[i].Value.Trim(new char[] { '"' }), CultureInfo.InvariantCulture);
                                break;
                            case "Val2":
                                pbs.Val2 = Convert.ToDouble(xnl.Attributes[i].Value.Trim(new char[] { '"' }), CultureInfo.InvariantCulture);
                                break;
                            case "Operate":
                                pbs.Operate = Convert.ToInt32(xnl.Attributes[i].Value);
                                break;
                            case "Description":
                                pbs.Description = xnl.Attributes[i].Value;
                                break;
                        }
                    }
                    lstQt.Add(pbs);
                }
            }
        }
    }
}
