using System.Drawing;

using ImageProcessing;
using BarcodeParser;

namespace BarcodeGenerator
{
    class Generator
    {
        /// <summary>
        /// Builds a 14x14 image with a one-pixel black border, a one-pixel white ring inside it,
        /// and a 10x10 middle taken from the barcode bitmap, then scales the result by scale.
        /// </summary>
        public static Bitmap GenerateBarcode(string str, float scale) {
            LockedBitmap renderTarget = new LockedBitmap(new Bitmap(14, 14));
            Barcode barcodeData = new Barcode(str);
            LockedBitmap barcode = new LockedBitmap(barcodeData.GetBitmap());
            renderTarget.LockBitmap();
            barcode.LockBitmap();
            // loop over the rows in the final image
            for (int y = 0; y < renderTarget.Bitmap.Height; y++) {
                // loop over the columns as well
                for (int x = 0; x < renderTarget.Bitmap.Width; x++) {
                    // The outermost ring is tested first, so corners such as (0,1) turn black
                    // before the white-ring test is reached.
                    if (x == 0 || x == renderTarget.Bitmap.Width - 1 || y == 0 || y == renderTarget.Bitmap.Height - 1) {
                                      renderTarget.SetPixel(x, y, ImageProcessing.ImageProcessing.RGB2UInt(0, 0, 0));
                    } else if (x == 1 || x == renderTarget.Bitmap.Width - 2 || y == 1 || y == renderTarget.Bitmap.Height - 2) 
                    {
                                      renderTarget.SetPixel(x, y, ImageProcessing.ImageProcessing.RGB2UInt(255, 255, 255));
                    } else {
                        // Middle pixels at x,y from 2 to 11 read barcode pixels 0 to 9; for
                        // example, (2,11) reads (0,9). The barcode bitmap must therefore be at
                        // least 10x10.
                        renderTarget.SetPixel(x, y, barcode.GetPixel(x - 2, y - 2));
                    }
                }
            }
            renderTarget.UnlockBitmap();
            barcode.UnlockBitmap();
            // Both source bitmaps are disposed only after MakeBigger has read renderTarget, and
            // only the scaled bitmap is returned.
            Bitmap bigger = ImageProcessing.ImageProcessing.MakeBigger(renderTarget, scale);
            renderTarget.Bitmap.Dispose();
            barcode.Bitmap.Dispose();
            return bigger;
        }
    }
}
