/*
 * Marks corner candidates in a bitmap. The constructor builds a circle-outline mask, hands it and
 * this object to a ConvolutionOperator, and runs it over the bitmap, so all work is done before
 * the indexer is read. Convolve ignores positions whose result centre is below 100. Otherwise it
 * stores in _map how many outline cells of the result are zero, and the indexer reads that back
 * per pixel.
 */
using System.Drawing;

namespace ImageProcessing
{
    public class CornerDetector : ConvolutionFunction
    {
        private ConvolutionMask _mask;
        private Bitmap _bitmap;
        private int[,] _map;

        public CornerDetector(Bitmap bmp, int radius)
        {
            _bitmap = bmp;

            // The mask has to exist before the operator is built, because Convolve compares the
            // result against it cell by cell, so both need the same Width*Height.
            _mask = CircleMask(radius);

            // _map is indexed [x, y] and sized to the bitmap, so every pos given to Convolve must
            // fall inside it.
            _map = new int[bmp.Width, bmp.Height];
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    _map[i, j] = 0;
                }
            }

            ConvolutionOperator op = new ConvolutionOperator(this, _mask, false);
            op.Convolve(_bitmap);
        }

        public void Convolve(ConvolutionMask result, Point pos)
        {
            // Centre cell of the window: a radius 2 mask is 5x5, so the centre is (2,2), at index
            // 2 + 2*5 = 12.
            int xPos = result.Width / 2;
            int yPos = result.Height / 2;

            if (result.Mask[xPos + yPos * result.Width] < 100.0f)
            {
                return;
            }

            int count = 0;

            for (int i = 0; i < (result.Width * result.Height); i++)
            {
                // Only cells on the circle outline count, and only where the result there is
                // exactly zero.
                if ((result.Mask[i] == 0) && (_mask.Mask[i] != 0))
                {
                    count++;
                }
            }

            _map[pos.X, pos.Y] = count;
        }

        /// <summary>
        /// Draws a one-pixel circle outline using the midpoint method with eight-way symmetry.
        /// Radius 1 gives a 3x3 mask: the first pass marks (0,1), (2,1), (1,0) and (1,2). The test
        /// at the end of that pass gives 0.25 + 1 - 1 = 0.25 &gt;= 0, so sidea drops to 0 and the
        /// loop ends, leaving a plus shape.
        /// </summary>
        public static ConvolutionMask CircleMask(int radius)
        {
            ConvolutionMask ret = new ConvolutionMask(radius * 2 + 1, radius * 2 + 1);

            for (int i = 0; i < ret.Width * ret.Height; i++)
            {
                ret.Mask[i] = 0f;
            }

            int sidea = radius;
            int sideb = 0;
            
            int cx = radius;
            int cy = radius;

            while (sideb <= sidea)
            {
                ret.Mask[-sidea + cx + (sideb+cy) * ret.Width] = 1f;
                ret.Mask[-sidea + cx + (-sideb + cy) * ret.Width] = 1f;
                ret.Mask[sidea + cx + (-sideb + cy) * ret.Width] = 1f;
                ret.Mask[sidea + cx + (sideb + cy) * ret.Width] = 1f;

                // Same four points with the two offsets swapped, which covers the other octants.
                // This relies on cx equalling cy.
                ret.Mask[-sideb + cy + (sidea + cx) * ret.Width] = 1f;
                ret.Mask[-sideb + cy + (-sidea + cx) * ret.Width] = 1f;
                ret.Mask[sideb + cy + (-sidea + cx) * ret.Width] = 1f;
                ret.Mask[sideb + cy + (sidea + cx) * ret.Width] = 1f;

                sideb++;

                float newSide = sidea - 0.5f;

                // Steps inward when the midpoint (sidea - 0.5, sideb) lies on or outside the
                // circle.
                if ((newSide * newSide + sideb * sideb - radius * radius) >= 0)
                {
                    sidea--;
                }
            }

            // The centre is marked too, but it never adds to the count, because a centre that
            // passes the 100 test cannot be zero.
            ret.Mask[cx + cy * ret.Width] = 1f;

            return ret;
        }

        /// <summary>
        /// Gives 0 for any pixel that was never reached or whose centre was below 100.
        /// </summary>
        public int this[int x, int y]
        {
            get
            {
                return _map[x, y];
            }
        }
    }
}
