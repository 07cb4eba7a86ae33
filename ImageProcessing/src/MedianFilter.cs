/*
 * Median filtering into a private copy of the input bitmap. GenerateMask gives all-ones weights.
 * Convolve sorts the result cells and writes the middle one at pos, cut to uint. The copy is
 * locked in the constructor and unlocked by the finalizer. The Bitmap property unlocks it around
 * copying out or replacing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ImageProcessing
{
    public class MedianFilter : ConvolutionFunction
    {
        private LockedBitmap _bitmap;

        public MedianFilter(Bitmap bmp)
        {
            // Copying keeps the caller's bitmap untouched.
            this._bitmap = new LockedBitmap(new Bitmap(bmp));
            this._bitmap.LockBitmap();
        }

        ~MedianFilter()
        {
            this._bitmap.UnlockBitmap();
        }

        public void Convolve(ConvolutionMask result, Point pos)
        {
            List<float> vals = new List<float>();

            foreach (float pix in result.Mask)
            {
                vals.Add(pix);
            }

            // The sort is ascending. Index Length/2 is the middle of nine values (index 4). For an
            // even count such as 4 it picks index 2, the upper of the two middle values.
            vals.Sort();

            this._bitmap.SetPixel(pos.X, pos.Y, (uint)vals[result.Mask.Length / 2]);
        }

        public ConvolutionMask GenerateMask(Size size)
        {
            float[] mask = new float[size.Width * size.Height];

            for (int i = 0; i < size.Width * size.Height; i++)
            {
                mask[i] = 1.0f;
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
                // The previous copy is disposed before the new one is wrapped and locked.
                this._bitmap.Bitmap.Dispose();
                this._bitmap = new LockedBitmap(new Bitmap(value));
                this._bitmap.LockBitmap();
            }
        }
    }
}
