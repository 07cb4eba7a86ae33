using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImageProcessing;
using VectorLibrary;

/// <summary>
/// Calls the vector and image-processing libraries on a picture: mono Example.exe in.png outdir
/// </summary>
static class Example
{
    static string outdir;

    static int Main(string[] args)
    {
        if (args.Length != 2 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("No such picture: mono Example.exe in.png outdir");
            return 1;
        }
        outdir = args[1];
        Directory.CreateDirectory(outdir);
        pTimer timer = new pTimer();
        timer.Start();
        Bitmap picture = new Bitmap(Image.FromFile(args[0]));

        // LockedBitmap conversions, each on its own copy.
        LockedBitmap gray = Copy(picture);
        gray.ToGrayscale();
        Save("grayscale", gray.Bitmap);
        LockedBitmap extended = Copy(picture);
        extended.ToExtendedGrayscale();
        Save("extended_grayscale", extended.Bitmap);

        // Filters through ConvolutionOperator. The mean filter averages whole 24-bit pixel values,
        // so it runs on the extended grayscale picture, whose pixels are one grey level each.
        MeanFilter mean = new MeanFilter(extended.Bitmap);
        new ConvolutionOperator(mean, mean.GenerateMask(new Size(5, 5)), false).Convolve(extended.Bitmap);
        Save("mean_filter_of_extended_grayscale", mean.Bitmap);
        MedianFilter median = new MedianFilter(picture);
        new ConvolutionOperator(median, median.GenerateMask(new Size(3, 3)), false).Convolve(picture);
        Save("median_filter", median.Bitmap);

        // Shares gray's bitmap and keeps its grayscale flag, so the cutoff is a grey level.
        LockedBitmap bw = new LockedBitmap(gray);
        Console.WriteLine("black-and-white cutoff: " + bw.ToBlackAndWhite());
        Save("black_and_white", bw.Bitmap);
        LockedBitmap inverted = Copy(bw.Bitmap);
        inverted.Invert();
        Save("inverted", inverted.Bitmap);

        // Morphological filters with a 3x3 cross.
        StructuringElement cross = new StructuringElement(3, 3, new bool[] { false, true, false, true, true, true, false, true, false });
        Morph(cross, bw.Bitmap, "dilate", f => f.Dilate());
        Morph(cross, bw.Bitmap, "erode", f => f.Erode());
        LockedBitmap opened = Morph(cross, bw.Bitmap, "open", f => f.Open());
        Morph(cross, bw.Bitmap, "close", f => f.Close());
        Save("xor_black_and_white_with_open", (bw ^ opened).Bitmap);

        // Euler number, perimeter and corners of the dark parts, white on black once inverted.
        EulerNumber euler = new EulerNumber(inverted.Bitmap);
        Console.WriteLine("Euler number: " + euler.Euler + ", perimeter: " + euler.Perimeter);
        CornerDetector corners = new CornerDetector(inverted.Bitmap, 3);
        int cornerPoints = 0;
        for (int x = 0; x < picture.Width; x++)
            for (int y = 0; y < picture.Height; y++)
                if (corners[x, y] >= 9)
                    cornerPoints++;
        Console.WriteLine("corner points (score 9 or more): " + cornerPoints);

        // A square on the picture's corners, top-right first, and the 10x10 grid sampled in it.
        GeometricalSquare square = new GeometricalSquare(new PointF[] {
            new PointF(picture.Width - 1, 0), new PointF(picture.Width - 1, picture.Height - 1),
            new PointF(0, picture.Height - 1), new PointF(0, 0) }, picture);
        Save("grid", ImageProcessing.ImageProcessing.MakeBigger(new LockedBitmap(square.Grid.Bitmap), 14));

        Vector a = new Vector(new PointF(3, 4)), b = new Vector(new PointF(1, 2));
        Console.WriteLine("a = (3,4,1), b = (1,2,1)");
        Console.WriteLine("a + b = " + Show(a + b) + ", a - b = " + Show(a - b) + ", 2 * a = " + Show(2 * a));
        Console.WriteLine("a * b = " + (a * b) + ", ~a = " + Show(~a) + ", (PointF)(a + b) = " + (PointF)(a + b));
        Console.WriteLine("seconds: " + timer.Elapsed());
        return 0;
    }

    static LockedBitmap Copy(Bitmap bmp)
    {
        return new LockedBitmap(new Bitmap(bmp));
    }

    static LockedBitmap Morph(StructuringElement element, Bitmap bmp, string name, Action<MorphologicalFiltering> run)
    {
        MorphologicalFiltering filter = new MorphologicalFiltering(element, Copy(bmp));
        run(filter);
        Save(name, filter.Bitmap.Bitmap);
        return filter.Bitmap;
    }

    static void Save(string name, Bitmap bmp)
    {
        bmp.Save(Path.Combine(outdir, name + ".png"), ImageFormat.Png);
    }

    static string Show(Vector v)
    {
        return "(" + v[0] + "," + v[1] + "," + v[2] + ")";
    }
}
