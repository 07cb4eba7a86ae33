/*
 * Counts 2x2 pixel patterns to get an Euler number. The constructor runs a ConvolutionOperator
 * with an all-ones 2x2 mask and this object over the bitmap. Each Convolve call counts how many of
 * the four result cells are zero. One zero counts as a convexity and three as a concavity. The
 * Euler number is convexities minus concavities.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ImageProcessing
{
    public class EulerNumber : ConvolutionFunction
    {
        private int _convexities;
        private int _concavities;
        private int _perimeter;

        public EulerNumber(Bitmap bmp)
        {
            LockedBitmap lb = new LockedBitmap(bmp);
            ConvolutionMask cm = new ConvolutionMask(2, 2, new float[] {1, 1, 1, 1});
            ConvolutionOperator co = new ConvolutionOperator(this, cm, false);
            _convexities = 0;
            _concavities = 0;
            _perimeter = 0;

            co.Convolve(lb);
        }

        public void Convolve(ConvolutionMask result, Point pos)
        {
            int count = 0;

            for (int x = 0; x < 2; x++)
            {
                for (int y = 0; y < 2; y++)
                {
                    // Index x + y*2, so index 3 is cell (1,1), the bottom-right one.
                    if (result.Mask[x + y * 2] == 0.0f)
                    {
                        count++;
                    }
                }
            }

            // For example, cells {0, 255, 255, 255} give count 1, a convexity. Windows with 0, 2
            // or 4 zeros add to neither count.
            if (count == 1)
            {
                _convexities++;
            }
            if (count == 3)
            {
                _concavities++;
            }
            // A perimeter step needs at least one zero in the window and a non-zero bottom-right
            // cell.
            if ((count > 0) && (result.Mask[3] != 0.0f))
            {
                _perimeter++;
            }
        }

        /// <summary>
        /// For example, 5 convexities and 3 concavities give 2.
        /// </summary>
        public static implicit operator int(EulerNumber e)
        {
            return e._convexities - e._concavities;
        }

        public int Convexities
        {
            get
            {
                return _convexities;
            }
        }

        public int Concavities
        {
            get
            {
                return _concavities;
            }
        }

        public int Perimeter
        {
            get
            {
                return _perimeter;
            }
        }

        public int Euler
        {
            get
            {
                return (int)this;
            }
        }
    }
}
