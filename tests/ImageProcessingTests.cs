/*
 * Exercises the image-processing classes on small drawn bitmaps: median filtering through
 * ConvolutionOperator, the Euler number and perimeter of a region, corner scoring, and the pTimer
 * stopwatch. Each test makes its own bitmaps, so no test depends on another.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using ImageProcessing;
using Xunit;

public class ImageProcessingTests
{
    // White (non-zero) region on black, as EulerNumber and CornerDetector read it.
    static Bitmap Region(int size, Rectangle outer, Rectangle hole)
    {
        Bitmap bmp = new Bitmap(size, size, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.Black);
            g.FillRectangle(Brushes.White, outer);
            g.FillRectangle(Brushes.Black, hole);
        }
        return bmp;
    }

    [Fact]
    public void MedianFilterRemovesLoneNoisePixel()
    {
        Bitmap bmp = new Bitmap(8, 8, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bmp))
            g.Clear(Color.White);
        bmp.SetPixel(4, 4, Color.Black);

        // As DriverClass.ApplyMedianFilter joins them.
        MedianFilter mFilter = new MedianFilter(bmp);
        // The filter object is both the callback the operator runs and the holder of the output,
        // which is why the result is read from mFilter.Bitmap.
        ConvolutionOperator co = new ConvolutionOperator(mFilter, mFilter.GenerateMask(new Size(3, 3)), false);
        co.Convolve(bmp);
        Bitmap result = mFilter.Bitmap;

        // Eight of the nine pixels in the 3x3 window round (4,4) are white, so the median is
        // white, while the source bitmap keeps its black pixel.
        Assert.Equal(Color.White.ToArgb(), result.GetPixel(4, 4).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(4, 4).ToArgb());
    }

    [Fact]
    public void EulerNumberOfRingAndFilledSquare()
    {
        // The ring is a 12x12 square with a 4x4 hole at its centre, leaving walls 4 pixels wide.
        EulerNumber ring = new EulerNumber(Region(20, new Rectangle(4, 4, 12, 12), new Rectangle(8, 8, 4, 4)));
        EulerNumber square = new EulerNumber(Region(20, new Rectangle(4, 4, 12, 12), Rectangle.Empty));

        Assert.Equal(0, ring.Euler);
        Assert.Equal(-4, square.Euler);
        Assert.True(square.Perimeter > 0);
    }

    [Fact]
    public void CornerDetectorScoresOuterCornerOnly()
    {
        CornerDetector cd = new CornerDetector(Region(30, new Rectangle(8, 8, 14, 14), Rectangle.Empty), 3);

        // (8,8) is the square's top-left corner, (15,8) the middle of its top edge, and (2,2)
        // background six pixels outside it.
        Assert.True(cd[8, 8] >= 9);
        Assert.True(cd[15, 8] < 9);
        Assert.Equal(0, cd[2, 2]);
    }

    [Fact]
    public void PTimerMeasuresElapsedTime()
    {
        pTimer t = new pTimer();
        Assert.Equal(0, t.Elapsed());
        t.Start();
        Thread.Sleep(50);
        double elapsed = t.Elapsed();
        // Elapsed reads in seconds, so a 50 ms sleep gives about 0.05, and the wide upper bound
        // allows for slow scheduling.
        Assert.InRange(elapsed, 0.04, 5.0);
    }
}
