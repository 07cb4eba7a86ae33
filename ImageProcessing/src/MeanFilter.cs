/*
 * Writes filtered values into a private copy of the input bitmap. GenerateMask gives every cell
 * 1/(w*h), for example 1/9 in each cell of a 3x3 mask. Convolve adds up the result cells and
 * writes the total at pos, cut to uint. The copy stays locked while the object lives. The Bitmap
 * property unlocks it briefly to copy it out or replace it, and the finalizer unlocks it.
 */
using System.Drawing;

namespace ImageProcessing
{
    public class MeanFilter : ConvolutionFunction
    {
        private LockedBitmap _bitmap;

        public MeanFilter(Bitmap bmp)
        {
            // The input is copied, so the caller's bitmap is never written.
            this._bitmap = new LockedBitmap(new Bitmap(bmp));
            this._bitmap.LockBitmap();
        }

        ~MeanFilter()
        {
            this._bitmap.UnlockBitmap();
        }

        public void Convolve(ConvolutionMask result, Point pos)
        {
            double val = 0;
            foreach (float pix in result.Mask)
            {
                val += pix;
            }
            this._bitmap.SetPixel(pos.X, pos.Y, (uint)val);
        }

        public ConvolutionMask GenerateMask(Size size)
        {
            float val = 1.0f / (size.Width * size.Height);

            float[] mask = new float[size.Width * size.Height];

            for (int i = 0; i < size.Width * size.Height; i++)
            {
                mask[i] = val;
            }

            return new ConvolutionMask(size.Width, size.Height, mask);
        }

        public Bitmap Bitmap
        {
            get
            {
                this._bitmap.UnlockBitmap();
                Bitmap ret = new Bitmap(this._bitmap.Bitmap);
                this._bitmap.LockBitmap();
                return ret;
            }
            set
            {
                this._bitmap.UnlockBitmap();
                // The old copy is disposed before it is replaced.
                this._bitmap.Bitmap.Dispose();
                this._bitmap = new LockedBitmap(new Bitmap(value));
                this._bitmap.LockBitmap();
            }
        }
    }
}
