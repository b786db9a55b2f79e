using System;
using System.Windows.Forms;
using HSCLASSLIBRARYLib;

namespace BelnoTor.ToolBase
{
    /// <summary>A tool that works on an image and draws markers: its input, its image and pixel/world conversion.</summary>
    public abstract class DvMkBase : DvTsBase
    {
        /// <summary>The input image: a result of another tool holding an ImageKey.</summary>
        public PropertyPath InImage = new PropertyPath();
        /// <summary>A further quoted result, e.g. a calibration.</summary>
        public PropertyPath InQuote = new PropertyPath();
        public ImageKey InImageKey;
        public ImageKey OutImageKey;
        public HSImage hsImage;

        public bool CheckInImageKey { get { return InImageKey != null && hsImage != null; } }

        public float AveragePixelW
        {
            get { return hsImage == null || hsImage.Calibration == null ? 1f : (float)hsImage.Calibration.AveragePixelWidth; }
        }

        public float AveragePixelH
        {
            get { return hsImage == null || hsImage.Calibration == null ? 1f : (float)hsImage.Calibration.AveragePixelHeight; }
        }

        public void ImageToWorld(ref float x, ref float y)
        {
            x *= AveragePixelW;
            y *= AveragePixelH;
        }

        public void WorldToImage(ref float x, ref float y)
        {
            x /= AveragePixelW;
            y /= AveragePixelH;
        }

        /// <summary>Resolves InImage to the image key and HexSight image it names; false where it names none.</summary>
        public bool RefreshInImage()
        {
            InImageKey = InImage.ValueObj(toolInst) as ImageKey;
            hsImage = InImageKey == null ? null : InImageKey.oImage as HSImage;
            return InImageKey != null;
        }

        public void GenToolInImage()
        {
            RefreshInImage();
        }

        /// <summary>Lists "Tool.Result" of every image the other tools publish and selects the current input.</summary>
        public void InitializeInImageList(ComboBox uCbx)
        {
            InitializeToolList(uCbx, InImage.ToString(), ResultsOf<ImageKey>(toolInst, this));
        }

        public void SetToolInImage(string toolResult)
        {
            InImage.Context = toolResult;
        }
    }

    /// <summary>A HexSight image tool with a region of interest: RoiPty references plus RoiOffset give RoiTool.</summary>
    public abstract class DvHsBase : DvMkBase
    {
        public RoiType RoiEY = RoiType.Rectangle;
        /// <summary>Per ROI value: a reference to another tool's result it follows (empty: none).</summary>
        public PropertyPath[] RoiPty;
        /// <summary>Per ROI value: the offset to its reference; the value itself where there is none.</summary>
        public float[] RoiOffset;
        /// <summary>The region in image coordinates: centre X, centre Y, rotation, then the sizes of RoiEY.</summary>
        public float[] RoiTool;
        /// <summary>The reference position the offsets are measured from: X, Y, rotation.</summary>
        public float[] PosTrsf = new float[3];
        public bool IsShowRoi;

        public int RoiLength { get { return RoiEY == RoiType.Ring ? 6 : 5; } }

        public void IniToolRoiData()
        {
            RoiPty = new PropertyPath[RoiLength];
            for (int i = 0; i < RoiLength; i++) { RoiPty[i] = new PropertyPath(); }
            RoiOffset = new float[RoiLength];
            RoiTool = new float[RoiLength];
        }

        /// <summary>Computes RoiTool and PosTrsf from the references and the offsets.</summary>
        public void GetToolRoiBase()
        {
            float[] b = new float[RoiLength];
            for (int i = 0; i < RoiLength; i++)
            {
                object v = RoiPty[i].IsEmpty ? null : RoiPty[i].ValueObj(toolInst);
                b[i] = v is IConvertible ? Convert.ToSingle(v) : 0f;
            }
            PosTrsf = new float[] { b[0], b[1], b[2] };
            float x = 0, y = 0;
            TransformRotated(RoiOffset[0], RoiOffset[1], 0, 0, b[2], ref x, ref y);
            RoiTool = new float[RoiLength];
            RoiTool[0] = b[0] + x;
            RoiTool[1] = b[1] + y;
            for (int i = 2; i < RoiLength; i++) { RoiTool[i] = b[i] + RoiOffset[i]; }
        }

        /// <summary>Takes a region given relative to PosTrsf as the new offsets.</summary>
        public void SetToolRoi(float[] roi)
        {
            Array.Copy(roi, RoiOffset, Math.Min(roi.Length, RoiOffset.Length));
            GetToolRoiBase();
        }
    }

    /// <summary>A HALCON image tool.</summary>
    public abstract class DvHnBase : DvHsBase
    {
    }
}
