/*
 * Checks VectorLibrary's vector arithmetic and the LockedBitmap operations: morphological open and
 * close, grayscale and black-and-white conversion, inversion, XOR, and a mean filter run through
 * ConvolutionOperator. Picture makes a plain 24-bit canvas, and Filtered runs one open or close
 * with a plus-shaped 3x3 element. Tests hand over copies made with new Bitmap(bmp), so each pass
 * starts from the same image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ImageProcessing;
using VectorLibrary;
using Xunit;

public class LibraryTests
{
    static Bitmap Picture(int w, int h, Color background)
    {
        Bitmap bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bmp))
            g.Clear(background);
        return bmp;
    }

    static LockedBitmap Filtered(Bitmap bmp, bool open)
    {
        // Read row by row, the mask sets the centre and its four edge neighbours.
        StructuringElement cross = new StructuringElement(3, 3, new bool[] { false, true, false, true, true, true, false, true, false });
        MorphologicalFiltering filter = new MorphologicalFiltering(cross, new LockedBitmap(bmp));
        if (open)
            filter.Open();
        else
            filter.Close();
        return filter.Bitmap;
    }

    [Fact]
    public void VectorOperatorsOnHomogeneousPoints()
    {
        Vector a = new Vector(new PointF(3, 4)), b = new Vector(new PointF(1, 2));

        // A point becomes (x, y, 1), so the third component adds and scales with the others: 1 + 1
        // = 2 and 2 * 1 = 2.
        Assert.Equal(new float[] { 4, 6, 2 }, new float[] { (a + b)[0], (a + b)[1], (a + b)[2] });
        Assert.Equal(new float[] { 2, 2, 0 }, new float[] { (a - b)[0], (a - b)[1], (a - b)[2] });
        Assert.Equal(new float[] { 6, 8, 2 }, new float[] { (2 * a)[0], (2 * a)[1], (2 * a)[2] });
        // The product is 3*1 + 4*2 = 11, so the third component takes no part in it.
        Assert.Equal(11f, a * b);
        // ~a gives 0.04 in the third component, which is 1/25 for a = (3, 4, 1), checked to five
        // decimals.
        Assert.Equal(0.04f, (~a)[2], 5);
        // The cast keeps x and y as they are instead of dividing them by the third component,
        // which is 2 here.
        Assert.Equal(new PointF(4, 6), (PointF)(a + b));
        // The longer vector's extra components pass through a sum.
        Assert.Equal(7f, (new Vector(new float[] { 1, 1, 1, 7 }) + a)[3]);
    }

    [Fact]
    public void OpenRemovesSpeckAndCloseFillsHole()
    {
        Bitmap bmp = Picture(14, 14, Color.Black);
        using (Graphics g = Graphics.FromImage(bmp))
            g.FillRectangle(Brushes.White, 2, 2, 7, 7);
        // A lone white speck sits outside the 7x7 square at (2,2), and a one-pixel hole sits
        // inside it.
        bmp.SetPixel(11, 11, Color.White);
        bmp.SetPixel(5, 5, Color.Black);

        Bitmap opened = Filtered(new Bitmap(bmp), true).Bitmap;
        Bitmap closed = Filtered(new Bitmap(bmp), false).Bitmap;

        // Opening erases the speck but keeps the square's interior, and closing fills the hole but
        // leaves (10,5), just right of the square, black.
        Assert.Equal(Color.Black.ToArgb(), opened.GetPixel(11, 11).ToArgb());
        Assert.Equal(Color.White.ToArgb(), opened.GetPixel(3, 3).ToArgb());
        Assert.Equal(Color.White.ToArgb(), closed.GetPixel(5, 5).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), closed.GetPixel(10, 5).ToArgb());
    }

    [Fact]
    public void ConversionsCutAtTheMeanAndXorMarksDifferences()
    {
        Bitmap bmp = Picture(4, 2, Color.FromArgb(10, 11, 13));
        for (int y = 0; y < 2; y++)
            for (int x = 2; x < 4; x++)
                bmp.SetPixel(x, y, Color.FromArgb(200, 200, 200));
        LockedBitmap gray = new LockedBitmap(new Bitmap(bmp));
        gray.ToGrayscale();
        // The left half, (10, 11, 13), greys to 11 in every channel, and the right half stays 200.
        Assert.Equal(Color.FromArgb(11, 11, 11).ToArgb(), gray.Bitmap.GetPixel(0, 0).ToArgb());

        LockedBitmap bw = new LockedBitmap(gray);
        // ToBlackAndWhite returns its cut, the mean of four pixels of 11 and four of 200: (11 +
        // 200) / 2 = 105.5.
        Assert.Equal(105.5f, bw.ToBlackAndWhite());
        LockedBitmap extended = new LockedBitmap(new Bitmap(bmp));
        extended.ToExtendedGrayscale();
        // The extended grayscale path must split the image at the same place as the plain one.
        extended.ToBlackAndWhite();
        foreach (LockedBitmap lb in new LockedBitmap[] { bw, extended })
        {
            Assert.Equal(Color.Black.ToArgb(), lb.Bitmap.GetPixel(1, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), lb.Bitmap.GetPixel(2, 0).ToArgb());
        }

        LockedBitmap inverted = new LockedBitmap(new Bitmap(bw.Bitmap));
        inverted.Invert();
        // An image XORed with its inverse is white everywhere, and an image XORed with an equal
        // image is black.
        Bitmap xor = (bw ^ inverted).Bitmap;
        Bitmap same = (bw ^ extended).Bitmap;
        Assert.Equal(Color.White.ToArgb(), inverted.Bitmap.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.White.ToArgb(), xor.GetPixel(3, 1).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), same.GetPixel(3, 1).ToArgb());
    }

    [Fact]
    public void MeanFilterKeepsWhiteAndAveragesExtendedGrey()
    {
        Bitmap bmp = Picture(12, 12, Color.White);
        bmp.SetPixel(4, 4, Color.Black);
        LockedBitmap extended = new LockedBitmap(bmp);
        extended.ToExtendedGrayscale();

        MeanFilter mean = new MeanFilter(extended.Bitmap);
        new ConvolutionOperator(mean, mean.GenerateMask(new Size(5, 5)), false).Convolve(extended.Bitmap);
        // (9,9) is five pixels from the black one, so its 5x5 window holds only white.
        Bitmap result = mean.Bitmap;

        // The sum is truncated, so white may lose its lowest bit, but it must not wrap to black.
        Assert.Equal(255, result.GetPixel(9, 9).R);
        // 24 of 25 cells white: 24/25 of the 24-bit white, whose high byte is red.
        Assert.Equal(245, result.GetPixel(4, 4).R);
    }
}
