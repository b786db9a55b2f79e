/*
 * Holds a line segment's endpoints, a second copy of those endpoints, its angle in degrees and a
 * score, and formats them as text.
 */
using System;

namespace BelnoTor.ParticularTool
{
    public class LineBase
    {
        public float X1;
        public float Y1;
        public float X2;
        public float Y2;
        public float A;

        /// <summary>
        /// Both constructors set these equal to X1..Y2.
        /// </summary>
        public float CX1;
        public float CY1;
        public float CX2;
        public float CY2;

        public float score;

        public LineBase()
        {
            X1 = CX1 = 0;
            Y1 = CY1 = 0;
            X2 = CX2 = 0;
            Y2 = CY2 = 0;
            A = 0;
            score = 0;
        }

        public LineBase(float X1, float Y1, float X2, float Y2, float score)
        {
            this.X1 = CX1 = X1;
            this.Y1 = CY1 = Y1;
            this.X2 = CX2 = X2;
            this.Y2 = CY2 = Y2;
            // Atan2 gives -180 to 180 degrees, so (0,0) to (1,1) gives 45 and (0,0) to (-1,0)
            // gives 180.
            this.A = (float)(Math.Atan2(Y2 - Y1, X2 - X1) * 180 / Math.PI);
            this.score = score;
        }

        public override string ToString()
        {
            // Reports the copied start point CX1, CY1, not X1, Y1.
            return string.Format("X = {0:F3} Y = {1:F3} A = {2:F3}", CX1, CY1, A);
        }
    }
}
