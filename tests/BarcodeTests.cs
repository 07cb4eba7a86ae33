/*
 * Checks that a generated barcode image reads back to its text and that text longer than a barcode
 * holds is refused.
 */
using System;
using System.Drawing;
using System.IO;
using BarcodeGenerator;
using BarcodeParser;
using Xunit;

public class BarcodeTests
{
    [Fact]
    public void GeneratedImageReadsBackToText()
    {
        string path = Path.Combine(Path.GetTempPath(), "barcode-test.png");
        Generator.GenerateBarcode("HELLO", 20).Save(path);

        Bitmap saved = new Bitmap(path);
        Assert.Equal(new Size(280, 280), saved.Size);
        // Column 5 lies in the outer black ring and column 25 in the white one inside it, both on
        // the middle row 140; the cells start 40 pixels in, so 50 + 20x hits each cell's centre.
        Assert.Equal(Color.Black.ToArgb(), saved.GetPixel(5, 140).ToArgb());
        Assert.Equal(Color.White.ToArgb(), saved.GetPixel(25, 140).ToArgb());

        // The 10x10 pattern sits inside the two rings, one cell every 20 pixels.
        Bitmap cells = new Bitmap(10, 10);
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++)
                cells.SetPixel(x, y, saved.GetPixel(50 + 20 * x, 50 + 20 * y));
        Assert.Equal("HELLO", new Barcode(cells).ToString());
        // The orientation marks that GeometricalGrid.AutoCorrect reads.
        Assert.Equal(Color.White.ToArgb(), cells.GetPixel(9, 0).ToArgb());
        Assert.Equal(Color.Black.ToArgb(), cells.GetPixel(0, 0).ToArgb());
    }

    [Fact]
    public void TextThatDoesNotFitIsRefused()
    {
        ArgumentException e = Assert.Throws<ArgumentException>(() => new Barcode("THIRTEEN CHRS"));
        // Capacity is (10 * 10 - 4) / 8 = 12 characters, so the 13 characters here fail and the
        // message names 12.
        Assert.Contains("12", e.Message);
    }
}
