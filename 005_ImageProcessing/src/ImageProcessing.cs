using System.Drawing;

namespace ImageProcessing
{
    /// <summary>
    /// Pixel packing and whole-image helpers shared by the parts of the suite.
    /// </summary>
    public static class ImageProcessing
    {
        /// <summary>
        /// Packs three bytes into a 24bpp value, the first in the lowest byte; a pixel's B,G,R
        /// bytes give 0xRRGGBB.
        /// </summary>
        public static uint RGB2UInt(byte b0, byte b1, byte b2)
        {
            return (uint)b0 | ((uint)b1 << 8) | ((uint)b2 << 16);
        }

        /// <summary>
        /// Splits a 24bpp value into its three bytes, lowest first, as RGB2UInt takes them.
        /// </summary>
        public static byte[] UInt2RGB(uint p)
        {
            return new byte[] { (byte)(p & 0xff), (byte)((p >> 8) & 0xff), (byte)((p >> 16) & 0xff) };
        }

        // this should handle scales that aren't ints despite the name
        public static Bitmap MakeBigger(LockedBitmap bmp, float bigness) {
            Size size = bmp.Bitmap.Size;
            var newSize = size;
            // Truncation rounds the output size down, e.g. 14 * 2.5 = 35 exactly, but 14 * 1.3 =
            // 18.2 gives 18.
            newSize.Width = (int)(newSize.Width * bigness);
            newSize.Height = (int)(newSize.Height * bigness);
            LockedBitmap lrgbitmap = new LockedBitmap(new Bitmap(newSize.Width, newSize.Height));
            lrgbitmap.LockBitmap();
            bmp.LockBitmap();
            for (int x = 0; x < size.Width; ++x) {
                for (int y = 0; y < size.Height; ++y) {
                    for (int xx = 0; xx < bigness; xx++) {
                        for (int yy = 0; yy < bigness; yy++) {
                            // Each source pixel covers ceil(bigness) offsets per axis, so for a
                            // non-integer scale neighbouring blocks overlap and later x or y
                            // overwrite the shared columns and rows, e.g. bigness 2.5 puts x=1 at
                            // 2.5..5.5, truncated to 2..5.
                            lrgbitmap.SetPixel((int)((x*bigness)+xx), (int)((y*bigness)+yy), bmp.GetPixel(x, y));                            
                        }
                    }
                }
            }
            lrgbitmap.UnlockBitmap();
            bmp.UnlockBitmap();
            return lrgbitmap.Bitmap;
        }
    }
}
