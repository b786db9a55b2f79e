/*
 * Holds a circle's position, radius and score, plus a second copy of position and radius that
 * starts equal to the first.
 */
namespace BelnoTor.DvCircleII
{
    public class CircleBase
	{
        public float X;
        public float Y;
        public float R;
        public float CX;
        public float CY;
        public float CR;
        public float score;

        public CircleBase(float X, float Y, float R, float score)
        {
            // Each C field starts equal to its plain counterpart, but later changes to one do not
            // carry over to the other.
            this.X = CX = X;
            this.Y = CY = Y;
            this.R = CR = R;
            this.score = score;
		}

        public override string ToString()
        {
            // Prints only CR, to three decimals, so a CR of 2.5 gives "R = 2.500".
            return string.Format("R = {0:F3}", CR);
        }
    }
}
