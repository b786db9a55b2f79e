/*
 * Builds a reference line in world units and publishes the shifted line, its endpoints and a
 * perpendicular foot as named results. The line is taken from two input points, from one point
 * plus the direction of an input line, or from one point plus a fixed angle. It is then moved
 * sideways by a deviation. Inputs are PropertyPath objects resolved against toolInst on each
 * Execute. Execute stores the results, then calls GenDatumLineXld to build the display line in
 * _lineOut, and sets IsRefreshMarker so that AddRstMarkers adds the marker once per run.
 * LoadParameters and DuplicateTool both end with GenToolInImage and InitializeResultData, so every
 * result key exists before the next run.
 */
using System;
using System.Drawing;
using System.Xml;
using HalconDotNet;

using BelnoTor.ToolBase;

namespace BelnoTor.ParticularTool
{
    public partial class DvDatumLine : DvMkBase
    {
        /// <summary>
        /// Starts with empty input paths, LenRate 1 (the drawn line is as long as the computed
        /// segment) and a lime marker colour.
        /// </summary>
        public DvDatumLine(ToolProperty tPy)
            : base()
        {
            ToolPty = tPy;
            Name = tPy.ToolName;

            PtyPnt1 = new PropertyPath();
            PtyPnt2 = new PropertyPath();
            PtyLine = new PropertyPath();
            PtyDevia = new PropertyPath();
            PtyAngle = new PropertyPath();
            _lineOut = new LineF2();
            LenRate = 1;
            eColor = Color.LimeGreen;
        }

        /// <summary>
        /// Resolves PtyDevia anew on every read, so Execute resolves it once for each of the four
        /// endpoint coordinates.
        /// </summary>
        private float _Devia
        { 
            get 
            {
                return PtyDevia.ValueF(toolInst);
            }
        }
        private float _Angle
        { 
            get 
            {
                return PtyAngle.ValueF(toolInst);
            }
        }

        /// <summary>
        /// Registers every result key with an empty default and a true verdict, so readers of the
        /// results find all keys even before the first run; Execute's failure path overrides the
        /// verdict to false.
        /// </summary>
        public override void InitializeResultData()
        {
            ResultDataDictIni();
            
            this.SetResultData(PropertyRst.判定值.ToString(), true);

            this.SetResultData(PropertyRst.基准线.ToString(), new LineF2());
            this.SetResultData(PropertyRst.起点.ToString(), new PointF2());
            this.SetResultData(PropertyRst.末点.ToString(), new PointF2());
            this.SetResultData(PropertyRst.垂足.ToString(), new PointF2());
            this.SetResultData(PropertyRst.垂足X.ToString(), 0.0f);
            this.SetResultData(PropertyRst.垂足Y.ToString(), 0.0f);
            this.SetResultData(PropertyRst.起点X.ToString(), (float)0.0);
            this.SetResultData(PropertyRst.起点Y.ToString(), (float)0.0);
            this.SetResultData(PropertyRst.末点X.ToString(), (float)0.0);
            this.SetResultData(PropertyRst.末点Y.ToString(), (float)0.0);
        }
        /// <summary>
        /// The input names are copied only when RefreshInImage reports true; otherwise they keep
        /// their previous values.
        /// </summary>
        public void RefreshToolInImage()
        {
            if (RefreshInImage())
            {
                InputImage = InImageKey.ImageName;
                InputView = InImageKey.ViewName;
            }
        }
        /// <summary>
        /// Builds the display segment from the shifted endpoints. With IsToEdge the infinite line
        /// is clipped to the image borders; otherwise it starts at the first point and runs LenRate
        /// times the point distance along the angle.
        /// </summary>
        private void GenDatumLineXld(float x1, float y1, float x2, float y2, float angle)
        {
            float x = 0;
            float y = 0;
            float w = 1;
            float h = 1;
            if (IsToEdge)
            {
                HTuple r, c, isOverlapping;
                // The points are in world units, so the image borders are too.
                float wd = hsImage.Width * AveragePixelW;
                float hd = hsImage.Height * AveragePixelH;
                // The four border segments, in row/column order, are top (0,0)-(0,wd), right
                // (0,wd)-(hd,wd), bottom (hd,wd)-(hd,0) and left (hd,0)-(0,0); each one is
                // intersected with the same datum line.
                HMisc.IntersectionLl(
                    new HTuple(new double[] { y1, y1, y1, y1 }),
                    new HTuple(new double[] { x1, x1, x1, x1 }),
                    new HTuple(new double[] { y2, y2, y2, y2 }),
                    new HTuple(new double[] { x2, x2, x2, x2 }),
                    new HTuple(new double[] { 0, 0, hd, hd }),
                    new HTuple(new double[] { 0, wd, wd, 0 }),
                    new HTuple(new double[] { 0, hd, hd, 0 }),
                    new HTuple(new double[] { wd, wd, 0, 0 }),
                    out r, out c, out isOverlapping);                
                // True when the line is steeper than 45 degrees. For example, angle 80 gives
                // |80-90| = 10 and uses the top and bottom borders, while angle 30 gives 60 and
                // uses the left and right borders.
                if (Math.Abs(Math.Abs(angle) - 90) < 45)
                {
                    for (int i = 0; i < r.Length; i++)
                    {
                        // A tolerance of one unit is used because the intersection rows come back
                        // as doubles and rarely hit the border exactly. If no intersection falls
                        // in the band, the defaults 0,0 and 1,1 stay and the drawn line is a short
                        // stub at the origin.
                        if (r[i].F < 1 && r[i].F > -1)
                        {
                            x = c[i].F;
                            y = r[i].F;
                        }
                        if (r[i].F > (hd - 1) && r[i].F < (hd + 1))
                        {
                            w = c[i].F;
                            h = r[i].F;
                        }
                    }
                }
                else
                {
                    // Flatter lines take their start from the left border (column near 0) and
                    // their end from the right border (column near wd).
                    for (int i = 0; i < r.Length; i++)
                    {
                        if (c[i].F < 1 && c[i].F > -1)
                        {
                            x = c[i].F;
                            y = r[i].F;
                        }
                        if (c[i].F > (wd - 1) && c[i].F < (wd + 1))
                        {
                            w = c[i].F;
                            h = r[i].F;
                        }
                    }
                }
            }
            else
            {
                // Example: endpoints (0,0) and (10,0), angle 0 and LenRate 1.5 give d = 15, so the
                // segment ends at (15,0).
                x = x1;
                y = y1;
                float d = (float)HMisc.DistancePp(y1, x1, y2, x2) * LenRate;
                w = (float)(x1 + d * Math.Cos(rad(angle)));
                h = (float)(y1 + d * Math.Sin(rad(angle)));
            }
            // Both endpoints go through WorldToImage before being stored, so _lineOut holds the
            // coordinates that AddRstMarkers passes to the display.
            WorldToImage(ref x, ref y);
            WorldToImage(ref w, ref h);
            _lineOut = new LineF2(x, y, w, h);
        }

        /// <summary>
        /// Value is written with its ToString text, which LoadPropertyPath parses back according to
        /// the type code its caller gives.
        /// </summary>
        private void SavePropertyPath(XmlElement xAt, PropertyPath pty)
        {
            xAt.SetAttribute("TlName", pty.ToolName);
            xAt.SetAttribute("RstName", pty.ResultName);
            xAt.SetAttribute("InstTxt", pty.InstanceTxt);
            xAt.SetAttribute("Value", pty.Value.ToString());
        }
        /// <summary>
        /// The type code selects how Value is parsed: 0 reads a float, 2 reads "x,y" into a PointF2
        /// and 4 reads "x1,y1,x2,y2" into a LineF2. A malformed point or line becomes an empty one,
        /// while float.Parse throws on bad text. Any other code leaves Value unchanged.
        /// </summary>
        private void LoadPropertyPath(XmlNode xn, PropertyPath pty,int _type = 0)
        {            
            int nlen = xn.Attributes.Count;
            for (int i = 0; i < nlen; i++)
            {
                switch (xn.Attributes[i].Name)
                {
                    case "TlName":
                        pty.ToolName = xn.Attributes[i].Value;
                        break;
                    case "RstName":
                        pty.ResultName = xn.Attributes[i].Value;
                        break;
                    case "InstTxt":
                        pty.InstanceTxt = xn.Attributes[i].Value;
                        break; 
                    case "Value":
                        switch (_type)
                        {
                            case 0:
                                pty.Value = float.Parse(xn.Attributes[i].Value);
                                break;
                            case 2:
                                string[] ps = xn.Attributes[i].Value.Split(',');
                                float x2, y2;
                                if (ps.Length == 2 && float.TryParse(ps[0], out x2) && float.TryParse(ps[1], out y2))
                                    pty.Value = new PointF2(x2, y2);
                                else
                                    pty.Value = new PointF2();
                                break;
                            case 4:
                                string[] ls = xn.Attributes[i].Value.Split(',');
                                float x1, y1, x3, y3;
                                if (ls.Length == 4 &&
                                    float.TryParse(ls[0], out x1) && float.TryParse(ls[1], out y1) &&
                                    float.TryParse(ls[2], out x3) && float.TryParse(ls[3], out y3))
                                    pty.Value = new LineF2(x1, y1, x3, y3);
                                else
                                    pty.Value = new LineF2();
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The refresh flag is consumed before the display and image checks, so a call with no
        /// display or no image still uses up the pending marker.
        /// </summary>
        public override void AddRstMarkers(object oDisplay)
        {            
            if (IsRefreshMarker)
                IsRefreshMarker = false;
            else
                return;

            // The explicit cast throws for an object of another type; only a null reference
            // reaches the null check below.
            HSDISPLAYLib.HSDisplay hsDisplayEx = (HSDISPLAYLib.HSDisplay)oDisplay;
            if (hsDisplayEx == null) return;
            if (hsImage == null) return;           

            hsDisplayEx.AddLineMarker(Name, _lineOut.X1, _lineOut.Y1, _lineOut.X2, _lineOut.Y2, true);
            hsDisplayEx.set_MarkerColor(Name, (HSDISPLAYLib.hsColor)ColorTranslator.ToOle(eColor));
        }


        public override void Release()
        {

        }
        /// <summary>
        /// These are the same enum names used as keys in SetResultData, so callers can list every
        /// result this tool publishes.
        /// </summary>
        public static string[] PropertyNames
        {
            get
            {
                return Enum.GetNames(typeof(PropertyRst));
            }
        }

        /// <summary>
        /// Resets each input path that refers to the removed tool, so Execute does not resolve a
        /// name that no longer exists.
        /// </summary>
        public override void UpdateInVarName(string RmName)
        {
            if (PtyPnt1.ToolName == RmName) PtyPnt1.Initialize();
            if (PtyPnt2.ToolName == RmName) PtyPnt2.Initialize();
            if (PtyLine.ToolName == RmName) PtyLine.Initialize();
            if (PtyDevia.ToolName == RmName) PtyDevia.Initialize();
            if (PtyAngle.ToolName == RmName) PtyAngle.Initialize();
        }

        public override string ShowText
        {
            get
            {
                return string.Format("基准线:{0:F3}", GetResultData(PropertyRst.基准线.ToString()));
            }
        }

        /// <summary>
        /// Requires both a loaded image and a non-zero raw pointer; Execute stops early when this
        /// is false.
        /// </summary>
        public bool IsValid
        { 
            get
            {
                return hsImage != null && hsImage.RawImagePointer != 0;
            }
        }

        /// <summary>
        /// Times the whole run with swh. The failure branch returns before the timer is stopped, so
        /// EspTime stays 0 on that path.
        /// </summary>
        public override void Execute()
        {
            EspTime = 0;
            swh.Reset();
            swh.Start();

            RstIsValid = true;
            RefreshInImage();
            if (!IsValid)
            {
                ToolPty.ToolState = false;
                RstIsValid = false;
                // On a missing image the line results go back to their empty values and the
                // verdict is false, as the tool state.
                this.InitializeResultData();
                this.SetResultData(PropertyRst.判定值.ToString(), false);
                return;
            }

            _lineOut = new LineF2();
            PointF2 pR;
            float px1, py1, px2, py2;
            float pax, pay, pnx, pny;
            float angle;
            double nx;
            double ny;
            // Two-point mode takes the direction from point 1 to point 2. AngleLx gets row/column
            // arguments and its result is negated, so x + d·cos and y + d·sin step from point 1
            // toward point 2. Offset is not added in this mode.
            if (IsByTwoPnt)
            {
                PointF2 pP = (PointF2)PtyPnt1.ValueObj(toolInst);
                pR = (PointF2)PtyPnt2.ValueObj(toolInst);
                px1 = pP.X;
                py1 = pP.Y;
                px2 = pR.X;
                py2 = pR.Y;
                angle = (float)-deg(HMisc.AngleLx(py1, px1, py2, px2));
            }
            else
            {
                // Line mode uses the direction from the input line's first endpoint to its second;
                // otherwise the fixed angle from PtyAngle is used.
                if (IsByLine)
                {
                    LineF2 pL = (LineF2)PtyLine.ValueObj(toolInst);
                    angle = (float)-deg(HMisc.AngleLx(pL.Y1, pL.X1, pL.Y2, pL.X2));
                }
                else
                {
                    angle = _Angle;
                }
                angle += Offset;

                PointF2 pP = (PointF2)PtyPnt1.ValueObj(toolInst); 
                px1 = pP.X;
                py1 = pP.Y;
                // The second point is placed 200 image rows' worth of world distance away. For
                // example, AveragePixelH 0.05 gives 10 units along the angle.
                float lenSt = 200 * AveragePixelH;
                px2 = (float)(px1 + lenSt * Math.Cos(rad(angle)));
                py2 = (float)(py1 + lenSt * Math.Sin(rad(angle)));
            }
            // Both endpoints move by _Devia along the normal (angle + 90). With angle 0 and
            // deviation 5, (10,20) becomes (10,25); a negative deviation moves the line to the
            // other side.
            pax = (float)(px1 + _Devia * Math.Cos(rad(angle + 90)));
            pay = (float)(py1 + _Devia * Math.Sin(rad(angle + 90)));
            pnx = (float)(px2 + _Devia * Math.Cos(rad(angle + 90)));
            pny = (float)(py2 + _Devia * Math.Sin(rad(angle + 90)));
            // Projects point 1 onto the shifted line, with HALCON's row-first argument order and
            // outputs. Because the shift is perpendicular to the line, the foot equals (pax, pay)
            // up to rounding; in the example above it is (10,25).
            HMisc.ProjectionPl(py1, px1, pay, pax, pny, pnx, out ny, out nx);

            ToolPty.ToolState = true;
            
            this.SetResultData(PropertyRst.基准线.ToString(), new LineF2(pax, pay, pnx, pny));
            this.SetResultData(PropertyRst.判定值.ToString(), ToolPty.ToolState);            
            this.SetResultData(PropertyRst.起点.ToString(), new PointF2(pax, pay));
            this.SetResultData(PropertyRst.末点.ToString(), new PointF2(pnx, pny));
            this.SetResultData(PropertyRst.起点X.ToString(), pax);
            this.SetResultData(PropertyRst.起点Y.ToString(), pay);
            this.SetResultData(PropertyRst.末点X.ToString(), pnx);
            this.SetResultData(PropertyRst.末点Y.ToString(), pny);
            this.SetResultData(PropertyRst.垂足.ToString(), new PointF2((float)nx, (float)ny));
            this.SetResultData(PropertyRst.垂足X.ToString(), (float)nx);
            this.SetResultData(PropertyRst.垂足Y.ToString(), (float)ny);

            // Receives the shifted endpoints, not the raw input points, so the marker shows the
            // line that was published.
            GenDatumLineXld(pax, pay, pnx, pny, angle);

            swh.Stop();
            EspTime = (float)swh.ElapsedMilliseconds;
            // Set only at the end of a successful run, so no marker is added after the
            // invalid-image return.
            IsRefreshMarker = true;
        }

        /// <summary>
        /// Copies the inputs and options of another DvDatumLine, with the input paths cloned. If
        /// the name is missing or the tool is of another type, nothing is copied, but the image
        /// source is still regenerated and the results are still reset.
        /// </summary>
        public override void DuplicateTool(string sltName)
        {
            if (toolInst.ContainsKey(sltName))
            {
                DvDatumLine sTP = toolInst[sltName] as DvDatumLine;
                if (sTP != null)
                {
                    PtyPnt1 = sTP.PtyPnt1.Clone();
                    PtyPnt2 = sTP.PtyPnt2.Clone();
                    PtyLine = sTP.PtyLine.Clone();
                    PtyDevia = sTP.PtyDevia.Clone();
                    PtyAngle = sTP.PtyAngle.Clone();

                    Offset = sTP.Offset;
                    IsByLine = sTP.IsByLine;
                    IsToEdge = sTP.IsToEdge;
                    IsByTwoPnt = sTP.IsByTwoPnt;
                    InImage = sTP.InImage.Clone();
                    LenRate = sTP.LenRate;
                    eColor = sTP.eColor;
                }
                sTP = null;
            }

            GenToolInImage();

            InitializeResultData();
        }        
        /// <summary>
        /// Writes one "Datum" element for the image source and the options, then one element per
        /// input path. The colour is stored as its ARGB integer.
        /// </summary>
        public override void SaveParameters(XmlElement xEl)
        {
            XmlElement xAt = xEl.OwnerDocument.CreateElement("Datum");
            xEl.AppendChild(xAt);
            xAt.SetAttribute("TlName", InImage.ToolName);
            xAt.SetAttribute("RstName", InImage.ResultName);
            xAt.SetAttribute("InstTxt", InImage.InstanceTxt);
            xAt.SetAttribute("Offset", Offset.ToString());
            xAt.SetAttribute("LenRate", LenRate.ToString());
            xAt.SetAttribute("IsByLine", IsByLine.ToString());
            xAt.SetAttribute("IsByTwoPnt", IsByTwoPnt.ToString());
            xAt.SetAttribute("IsToEdge", IsToEdge.ToString());
            xAt.SetAttribute("eColor", eColor.ToArgb().ToString());

            xAt = xEl.OwnerDocument.CreateElement("PtyPnt1");
            xEl.AppendChild(xAt);
            SavePropertyPath(xAt, PtyPnt1);

            xAt = xEl.OwnerDocument.CreateElement("PtyPnt2");
            xEl.AppendChild(xAt);
            SavePropertyPath(xAt, PtyPnt2);

            xAt = xEl.OwnerDocument.CreateElement("PtyLine");
            xEl.AppendChild(xAt);
            SavePropertyPath(xAt, PtyLine);

            xAt = xEl.OwnerDocument.CreateElement("PtyAngle");
            xEl.AppendChild(xAt);
            SavePropertyPath(xAt, PtyAngle);

            xAt = xEl.OwnerDocument.CreateElement("PtyDevia");
            xEl.AppendChild(xAt);
            SavePropertyPath(xAt, PtyDevia);
        }
        /// <summary>
        /// Element names are matched by prefix, and attributes that are absent keep their current
        /// values. Convert.ToSingle, Convert.ToBoolean and Convert.ToInt32 throw on malformed text.
        /// </summary>
        public override void LoadParameters(XmlNode xNode)
        {
            foreach (XmlNode xn in xNode.ChildNodes)
            {
                if (xn.Name.StartsWith("Datum"))
                {                    
                    int nlen = xn.Attributes.Count;
                    for (int i = 0; i < nlen; i++)
                    {
                        switch (xn.Attributes[i].Name)
                        {
                            case "TlName":
                                InImage.ToolName = xn.Attributes[i].Value;
                                break;
                            case "RstName":
                                InImage.ResultName = xn.Attributes[i].Value;
                                break;
                            case "InstTxt":
                                InImage.InstanceTxt = xn.Attributes[i].Value;
                                break;
                            case "Offset":
                                Offset = Convert.ToSingle(xn.Attributes[i].Value);
                                break;
                            case "LenRate":
                                LenRate = Convert.ToSingle(xn.Attributes[i].Value);
                                break;
                            case "IsByLine":
                                IsByLine = Convert.ToBoolean(xn.Attributes[i].Value);
                                break;
                            case "IsByTwoPnt":
                                IsByTwoPnt = Convert.ToBoolean(xn.Attributes[i].Value);
                                break;
                            case "IsToEdge":
                                IsToEdge = Convert.ToBoolean(xn.Attributes[i].Value);
                                break;
                            case "eColor":
                                eColor = Color.FromArgb(Convert.ToInt32(xn.Attributes[i].Value));
                                break;
                        }
                    }
                }
                // Points are read with type code 2 and the line with 4; the angle and the
                // deviation use the default float parsing.
                if (xn.Name.StartsWith("PtyPnt1")) LoadPropertyPath(xn, PtyPnt1, 2);
                if (xn.Name.StartsWith("PtyPnt2")) LoadPropertyPath(xn, PtyPnt2, 2);
                if (xn.Name.StartsWith("PtyLine")) LoadPropertyPath(xn, PtyLine, 4);
                if (xn.Name.StartsWith("PtyAngle")) LoadPropertyPath(xn, PtyAngle);
                if (xn.Name.StartsWith("PtyDevia")) LoadPropertyPath(xn, PtyDevia);
            }
            GenToolInImage();

            InitializeResultData();
        }
        /// <summary>
        /// The dialog is modal and is disposed after it closes; the result is true only when it
        /// closes with OK.
        /// </summary>
        public override bool ShowPropertyDlg(string frmText)
        {
            FormText = frmText;

            FrmLnUser dlg = new FrmLnUser(this);
            bool r = dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            dlg.Dispose();

            return r;
        }
        /// <summary>
        /// A newly added tool only needs its result keys and defaults registered.
        /// </summary>
        public override void InitializeAddTool()
        {
            InitializeResultData();
        }

    }
}
