/*
 * Base class for regions of interest that a controller draws, hit-tests and drags. Every virtual
 * member is a no-op or returns 0 or null until a subclass overrides it. Shared state is the handle
 * count, the active handle index, and a positive or negative flag that picks the line style.
 */
using HalconDotNet;
using System.Drawing.Drawing2D;

namespace BelnoTor.HDisplayROI
{
    public class ROI
    {
        /// <summary>
        /// Define the ROI types supported by this class
        /// </summary>
        public enum RoiType
        {
            Line,
            Circle,
            CircleArc,
            Rectancle1,
            Rectancle2
        }

        /// <summary>
        /// Integer type codes matching the RoiType members by name.
        /// </summary>
        public const int ROI_TYPE_LINE = 10;
        public const int ROI_TYPE_CIRCLE = 11;
        public const int ROI_TYPE_CIRCLEARC = 12;
        public const int ROI_TYPE_RECTANCLE1 = 13;
        public const int ROI_TYPE_RECTANGLE2 = 14;

        public const int POSITIVE_FLAG = 21;
        public const int NEGATIVE_FLAG = 22;
        protected HTuple hvOperationPos = new HTuple();
        /// <summary>
        /// HALCON line styles: the empty tuple draws solid lines, and {2, 2} a dash pattern of two
        /// pixels drawn, two skipped.
        /// </summary>
        protected HTuple hvOperationNeg = new HTuple(new int[] { 2, 2 });
        public HTuple hvFlagLineStyle;

        protected int iNumHandle;
        protected int iActiveIdx;//被激活的ROI

        protected int OperatorFlag;

        public ROI(){}
        public virtual void CreateROI(double midX,double midY){ }
        public virtual void CreateROI(double row1, double col1,double row2, double col2) { }
        public virtual void RePaints(HWindow window) { }
        public virtual double DistToClosestHandle(double x, double y) { return 0.0; }
        public virtual void DisplayActive(HWindow window) { }
        public virtual void MoveByHandle(double x, double y) { }
        public virtual HRegion GetRegion() { return null; }
        public virtual double GetDistanceFromStartPoint(double row, double col) { return 0.0; }
        public virtual HTuple GetModelData() { return null; }
        public int NumHandles
        {
            get { return iNumHandle; }
        }
        public int ActHandleIdx
        {
            get { return iActiveIdx; }
        }

        public int GetOperatorFlag()
        {
            return OperatorFlag;
        }
        /// <summary>
        /// Any value other than NEGATIVE_FLAG gets the solid style, but OperatorFlag keeps the
        /// value as given.
        /// </summary>
        public void SetOperatorFlag(int flag)
        {
            OperatorFlag = flag;
            switch (OperatorFlag)
            {
                case POSITIVE_FLAG:
                    hvFlagLineStyle = hvOperationPos;
                    break;
                case NEGATIVE_FLAG:
                    hvFlagLineStyle = hvOperationNeg;
                    break;
                default:
                    hvFlagLineStyle = hvOperationPos;
                    break;
            }
        }
    }
}
