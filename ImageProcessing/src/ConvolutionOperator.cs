using System.Drawing;

namespace ImageProcessing
{
    /// <summary>
    /// Slides a mask, centred at (Width / 2, Height / 2), over every pixel and hands the function
    /// each weight times the pixel value under it.
    /// </summary>
    public class ConvolutionOperator
    {
        private ConvolutionFunction _function;
        private ConvolutionMask _mask;
        private bool _wrap;

        /// <summary>
        /// With wrap, cells off the image are read from the opposite side; without it they are 0.
        /// </summary>
        public ConvolutionOperator(ConvolutionFunction f, ConvolutionMask mask, bool wrap)
        {
            _function = f;
            _mask = mask;
            _wrap = wrap;
        }

        public void Convolve(Bitmap bmp)
        {
            Convolve(new LockedBitmap(bmp));
        }

        public void Convolve(LockedBitmap lb)
        {
            bool unlock = !lb.isLocked();
            lb.LockBitmap();
            int w = lb.Bitmap.Width, h = lb.Bitmap.Height;
            int cx = _mask.Width / 2, cy = _mask.Height / 2;

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    ConvolutionMask result = new ConvolutionMask(_mask.Width, _mask.Height);
                    for (int j = 0; j < _mask.Height; j++)
                    {
                        for (int i = 0; i < _mask.Width; i++)
                        {
                            int px = x + i - cx, py = y + j - cy;
                            if (_wrap)
                            {
                                px = (px % w + w) % w;
                                py = (py % h + h) % h;
                            }
                            else if (px < 0 || py < 0 || px >= w || py >= h)
                                continue;
                            result.Mask[i + j * _mask.Width] = _mask.Mask[i + j * _mask.Width] * lb.GetPixel(px, py);
                        }
                    }
                    _function.Convolve(result, new Point(x, y));
                }
            }

            if (unlock)
                lb.UnlockBitmap();
        }
    }
}
