/*
 * Runs the DriverClass stages in turn on the photo named by the first argument and prints the
 * barcode information found. Each stage's image is saved as a numbered PNG in the output
 * directory, which is the second argument or the current directory. The stages take no arguments,
 * so they rely on the state DriverClass holds from ResetDriver on.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImageProcessing;

namespace cs370FinalProject
{
    static class Program
    {
        static int Main(string[] args)
        {
            // File.Exists is checked first, so a missing photo gives the usage message rather than
            // an exception from Image.FromFile.
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("No such photo: mono cs370FinalProject.exe photo.png [outdir]");
                return 1;
            }
            string outdir = (args.Length > 1) ? args[1] : ".";
            Directory.CreateDirectory(outdir);
            DriverClass.ResetDriver(new Bitmap(Image.FromFile(args[0])));
            try
            {
                Save(outdir, "1_median", DriverClass.ApplyMedianFilter());
                Save(outdir, "2_regions", DriverClass.RunRegionImage());
                // Only the square stage is required. A null from GetSquare throws, which skips the
                // later stages and exits with 1, while a null from any other stage just leaves its
                // file unwritten.
                if (!Save(outdir, "3_square", DriverClass.GetSquare()))
                    throw new Exception("no square region");
                Save(outdir, "4_edgepoints", DriverClass.CornerDetection());
                Save(outdir, "5_corners", DriverClass.CornerLocator());
                Save(outdir, "6_barcode", DriverClass.FindBarcode());
                Console.WriteLine(DriverClass.GetBarcodeInfo());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("No barcode found in " + args[0] + ": " + e.Message);
                return 1;
            }
            return 0;
        }

        static bool Save(string outdir, string name, LockedBitmap stage)
        {
            if (stage == null)
                return false;
            stage.Bitmap.Save(Path.Combine(outdir, name + ".png"), ImageFormat.Png);
            return true;
        }
    }
}
