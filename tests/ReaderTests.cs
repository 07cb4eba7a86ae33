/*
 * Runs the barcode reader end to end and checks its failure paths and the region helpers it relies
 * on. DriverClass keeps its state in static members that ResetDriver sets. So each photo is read
 * by calling ResetDriver, ApplyMedianFilter, RunRegionImage, GetSquare, CornerDetection,
 * CornerLocator and FindBarcode in that order, then GetBarcodeInfo. Photo imitates a camera shot
 * by drawing a generated barcode, turned by a given angle, on a grey page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using BarcodeGenerator;
using BarcodeParser;
using cs370FinalProject;
using ImageProcessing;
using Xunit;

public class ReaderTests
{
    static Bitmap Photo(string text, float angle)
    {
        Bitmap photo = new Bitmap(400, 300, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(photo))
        {
            g.Clear(Color.FromArgb(220, 220, 220));
            // Translating first and drawing at -84..84 puts the centre of the 168-pixel barcode at
            // (180, 150), so the rotation turns it about its own centre.
            g.TranslateTransform(180, 150);
            g.RotateTransform(angle);
            g.DrawImage(Generator.GenerateBarcode(text, 12), -84, -84, 168, 168);
        }
        return photo;
    }

    [Fact]
    public void ReadsTextOfTurnedBarcodeFromPhoto()
    {
        // Turned upside down, AutoCorrect has to bring the white corner mark round.
        foreach (float angle in new[] { 5f, 185f })
        {
            // Each angle starts over from ResetDriver, so nothing carries over from the previous
            // read.
            DriverClass.ResetDriver(Photo("Barcode 2026", angle));
            DriverClass.ApplyMedianFilter();
            DriverClass.RunRegionImage();
            Assert.NotNull(DriverClass.GetSquare());
            DriverClass.CornerDetection();
            DriverClass.CornerLocator();
            DriverClass.FindBarcode();
            Assert.Equal("Barcode 2026", DriverClass.GetBarcodeInfo());
        }
    }

    [Fact]
    public void PhotoWithoutSquareOrFourCornersStopsBeforeTheGrid()
    {
        // A blank page gives no region, so GetSquare is null and CornerDetection returns null too.
        Bitmap white = new Bitmap(300, 300, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(white))
            g.Clear(Color.White);
        DriverClass.ResetDriver(white);
        DriverClass.ApplyMedianFilter();
        DriverClass.RunRegionImage();
        Assert.Null(DriverClass.GetSquare());
        Assert.Null(DriverClass.CornerDetection());

        // A triangular ring passes as the square but gives three corners.
        Bitmap photo = new Bitmap(300, 300, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(photo))
        {
            g.Clear(Color.White);
            g.FillPolygon(Brushes.Black, new[] { new Point(150, 30), new Point(270, 250), new Point(30, 250) });
            g.FillPolygon(Brushes.White, new[] { new Point(150, 80), new Point(225, 220), new Point(75, 220) });
        }
        DriverClass.ResetDriver(photo);
        DriverClass.ApplyMedianFilter();
        DriverClass.RunRegionImage();
        Assert.NotNull(DriverClass.GetSquare());
        DriverClass.CornerDetection();
        // Assert.Throws matches the exact type, so CornerLocator must throw a plain Exception
        // whose message opens with the corner count.
        Exception e = Assert.Throws<Exception>(() => DriverClass.CornerLocator());
        Assert.StartsWith("3 corners found", e.Message);
    }

    [Fact]
    public void GridWithoutOrientationMarksIsNoBarcode()
    {
        Bitmap grid = new Barcode("HI").GetBitmap();
        // Mirroring moves the orientation marks, and the Barcode constructor then rejects the grid
        // with ArgumentException.
        grid.RotateFlip(RotateFlipType.RotateNoneFlipX);
        Assert.Throws<ArgumentException>(() => new Barcode(grid));
    }

    [Fact]
    public void RegionsAreLabelledInScanOrderWithCentreAndSize()
    {
        Bitmap bmp = new Bitmap(400, 300, PixelFormat.Format24bppRgb);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            // The bar covers x 300..309 and y 200..219, so its centre is (304.5, 209.5), its
            // vertical depth 20 and its horizontal depth 10.
            g.FillRectangle(Brushes.Black, 300, 200, 10, 20);
            // A ring above the bar is met first, and stays one region.
            g.FillRectangle(Brushes.Black, 20, 10, 30, 30);
            // The ring is the 30x30 square at (20,10) less a 10x10 hole: 900 - 100 = 800 pixels,
            // centred at (34.5, 24.5).
            g.FillRectangle(Brushes.White, 30, 20, 10, 10);
        }
        LockedBitmap src = new LockedBitmap(bmp);
        LockedBitmap dst = new LockedBitmap(new Bitmap(400, 300, PixelFormat.Format24bppRgb));
        // FindRegions fills the map and the label list through ref, and its centres are indexed
        // like the labels.
        int[] map = new int[0];
        List<int> labels = new List<int>();

        PointF[] centres = ImageProcessing.ImageProcessing.FindRegions(src, dst, ref map, ref labels);

        Assert.Equal(2, labels.Count);
        Assert.Equal(new PointF(34.5f, 24.5f), centres[0]);
        Assert.Equal(new PointF(304.5f, 209.5f), centres[1]);
        Assert.Equal(800, ImageProcessing.ImageProcessing.FindRegionArea(map, labels[0]));
        Assert.Equal(20, ImageProcessing.ImageProcessing.FindRegionMaxVertDepth(bmp.Size, map, labels[1]));
        Assert.Equal(10, ImageProcessing.ImageProcessing.FindRegionMaxHoriDepth(bmp.Size, map, labels[1]));
        // Turned back into a bitmap, the ring keeps its hole and gives an Euler number of 0, the
        // same as the drawn ring.
        Assert.Equal(0, new EulerNumber(ImageProcessing.ImageProcessing.RegionToBitmap(bmp.Size, map, labels[0])).Euler);
        // The hole pixel is still white in the source after the search.
        Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(35, 25).ToArgb());
    }

    [Fact]
    public void TurnedCornersAreOrderedClockwiseFromTopRight()
    {
        // These are the corners of a square turned a few degrees, in image coordinates where y
        // grows downward.
        PointF tr = new PointF(110, 20), br = new PointF(100, 110), bl = new PointF(10, 100), tl = new PointF(20, 10);

        // The shuffled input must come back starting at the top right and running clockwise.
        PointF[] ordered = ImageProcessing.ImageProcessing.OrderPointsClockwise(new[] { bl, tl, br, tr });

        Assert.Equal(new[] { tr, br, bl, tl }, ordered);
    }
}
