/*
 * Writes a barcode of the first argument, scaled by the second, as a PNG at the path in the third.
 * The scale is parsed with the invariant culture, so a dot is always its decimal separator.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;

namespace BarcodeGenerator
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono BarcodeGenerator.exe \"TEXT\" SCALE out.png");
                return 1;
            }
            try
            {
                Generator.GenerateBarcode(args[0], float.Parse(args[1], CultureInfo.InvariantCulture)).Save(args[2], ImageFormat.Png);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }
    }
}
