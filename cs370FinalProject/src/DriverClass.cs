/*
 * Runs a barcode-reading pipeline over one image as static stages that share the fields below and
 * must be called in order: ResetDriver, ApplyMedianFilter, RunRegionImage, GetSquare,
 * CornerDetection, CornerLocator, FindBarcode, then GetBarcodeInfo. The step field records the
 * furthest stage reached, and each stage after filtering returns null while step is below the
 * value it needs. Data moves through the fields: the filtered image feeds region finding, and the
 * region map and list feed the choice of the square region. That region's corner response becomes
 * a point map, the map is grouped into four ordered corners, and the corners map the image onto a
 * grid bitmap that Barcode decodes. ApplyMedianFilter sets step back to 0, so after filtering
 * again the later stages must be rerun in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ImageProcessing;
using BarcodeParser;

namespace cs370FinalProject
{
    class DriverClass
    {
        /// <summary>
        /// Values: -1 after ResetDriver, 0 after filtering, then 1 to 5 as each stage finishes.
        /// Stages raise it with the (step &lt; n) ? n : step pattern, which never lowers it, so
        /// only ResetDriver and ApplyMedianFilter move it back.
        /// </summary>
        private static int step = -1;
        private static PointF[] COM;

        /// <summary>
        /// Working image: ApplyMedianFilter swaps its bitmap for the filtered copy, and every later
        /// stage sizes its output canvas from it.
        /// </summary>
        private static LockedBitmap lb;
        private static int[] RegionMap;
        private static List<int> RegionList;
        private static LockedBitmap SquareRegion;
        private static LockedBitmap CornerMap;
        private static List<Point> EdgePoints;
        private static LockedBitmap EdgePointMap;
        private static PointF[] Corners;
        private static LockedBitmap BarcodeBmp;

        public static void ResetDriver(Bitmap Inbmp)
        {
            step = -1;
            lb = new LockedBitmap(Inbmp);
        }

        public static LockedBitmap RunRegionImage()
        {
            if (step >= 0)
            {
                step = (step < 1) ? 1 : step;
                // These placeholders are passed by ref, so FindRegions can replace or fill them;
                // GetSquare reads both afterwards.
                RegionMap = new int[1];
                RegionList = new List<int>();
                // A fresh blank 24bpp canvas of the same size receives the region drawing, while
                // lb is only read.
                LockedBitmap lb2 = new LockedBitmap(new Bitmap(lb.Bitmap.Width, lb.Bitmap.Height, PixelFormat.Format24bppRgb));
                COM = ImageProcessing.ImageProcessing.FindRegions(lb, lb2, ref RegionMap, ref RegionList);
                return lb2;
            }
            else
                return null;
        }

        /// <summary>
        /// Picks the region with Euler number 0 whose area-to-squared-perimeter value and
        /// vertical-to-horizontal depth ratio lie closest to (0.019, 1). Returns null when no
        /// region qualifies, and the stage then stays at 1, so the later steps return null too.
        /// </summary>
        public static LockedBitmap GetSquare()
        {
            if (step >= 1)
            {
                float[] area1 = new float[RegionList.Count];
                float[] p1 = new float[RegionList.Count];
                float px = .0190f;
                float py =1f;
                // Starts far above any real distance, so the first qualifying region with a finite
                // distance is taken.
                float MinDist = 1e11f;
                LockedBitmap SqReg1 = null;
                for (int i = 0; i < RegionList.Count; i++)
                {
                    Bitmap region = ImageProcessing.ImageProcessing.RegionToBitmap(lb.Bitmap.Size, RegionMap, RegionList[i]);
                    EulerNumber eulerNumber = new EulerNumber(region);
                    area1[i] = ImageProcessing.ImageProcessing.FindRegionArea(RegionMap, RegionList[i]);
                    p1[i] = eulerNumber.Perimeter;
                    float euler = eulerNumber.Euler;
                    // Example: area 100 and perimeter 40 give 100 / 1600 = 0.0625; with a depth
                    // ratio of 1 its distance from the target is 0.0625 - 0.019 = 0.0435.
                    float extent = area1[i] / (p1[i] * p1[i]);
                    float maxVertDepth = ImageProcessing.ImageProcessing.FindRegionMaxVertDepth(lb.Bitmap.Size, RegionMap, RegionList[i]);
                    float maxHoriDepth = ImageProcessing.ImageProcessing.FindRegionMaxHoriDepth(lb.Bitmap.Size, RegionMap, RegionList[i]);
                    // If the horizontal depth is 0, float division gives infinity or NaN; a NaN
                    // distance fails the < test below, so that region is never picked.
                    float ratio = maxVertDepth / maxHoriDepth;
                    if (euler == 0)
                    {
                        float dist = (float)Math.Sqrt(Math.Pow(extent - px, 2) + Math.Pow(ratio - py, 2));
                        if (dist < MinDist)
                        {
                            MinDist = dist;
                            SqReg1 = new LockedBitmap(region);
                        }
                    }
                }
                SquareRegion = SqReg1;
                // The stage advances only when some region qualified.
                if (SqReg1 != null)
                    step = (step < 2) ? 2 : step;
                return SqReg1;
            }
            else
                return null;
        }

        public static LockedBitmap CornerDetection()
        {
            if (step >= 2)
            {
                step = (step < 3) ? 3 : step;
                // The square's bitmap was built by RegionToBitmap at the full image size, so the
                // loops below can scan it with lb's width and height.
                CornerDetector cd = new CornerDetector(SquareRegion.Bitmap, 3);
                EdgePoints = new List<Point>();

                LockedBitmap lb2 = new LockedBitmap(new Bitmap(lb.Bitmap.Width, lb.Bitmap.Height, PixelFormat.Format24bppRgb));
                for (int i = 0; i < lb.Bitmap.Size.Width; i++)
                {
                    for (int j = 0; j < lb.Bitmap.Size.Height; j++)
                    {
                        // A pixel counts as an edge point when its detector response is 9 or more.
                        if (cd[i, j] >= 9)
                        {
                            EdgePoints.Add(new Point(i, j));
                        }
                    }
                }

                // EdgePointMap copies the still-blank canvas and is painted white; each edge point
                // is then set black on it and red on lb2. CornerLocator groups the points by
                // running FindRegions on this map.
                EdgePointMap = new LockedBitmap(new Bitmap(lb2.Bitmap));
                byte[] ppoint = EdgePointMap.LockBitmap();
                for (int i = 0; i < EdgePointMap.Bitmap.Size.Width; i++)
                {
                    for (int j = 0; j < EdgePointMap.Bitmap.Size.Height; j++)
                    {
                        // Pixels are 3 bytes in blue, green, red order at (x + y * width) * 3; for
                        // example, pixel (2,1) at width 10 starts at byte 36, and its red byte is
                        // 38.
                        ppoint[(i + j * lb2.Bitmap.Width) * 3 + 2] = 255;
                        ppoint[(i + j * lb2.Bitmap.Width) * 3 + 1] = 255;
                        ppoint[(i + j * lb2.Bitmap.Width) * 3 + 0] = 255;
                    }
                }
                byte[] ppoint1 = lb2.LockBitmap();
                for (int i1 = 0; i1 < EdgePoints.Count; i1++)
                {
                    ppoint1[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 2] = 255;
                    ppoint1[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 1] = 0;
                    ppoint1[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 0] = 0;
                    ppoint[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 2] = 0;
                    ppoint[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 1] = 0;
                    ppoint[(EdgePoints[i1].X + EdgePoints[i1].Y * lb2.Bitmap.Width) * 3 + 0] = 0;
                }
                lb2.UnlockBitmap();
                EdgePointMap.UnlockBitmap();

                return lb2;
            }
            return null;
        }

        public static LockedBitmap CornerLocator()
        {
            if (step >= 3)
            {
                step = (step < 4) ? 4 : step;
                LockedBitmap lb2 = new LockedBitmap(new Bitmap(lb.Bitmap.Width, lb.Bitmap.Height, PixelFormat.Format24bppRgb));
                int[] CornerRegionMap = new int[0];
                List<int> CornerRegionList = new List<int>();
                // Corners first holds one point per region, matching CornerRegionList by index;
                // the selection below relies on this by using j1 for both.
                Corners = ImageProcessing.ImageProcessing.FindRegions(EdgePointMap, lb2, ref CornerRegionMap, ref CornerRegionList);
                List<int> areas = new List<int>();
                for (int i = 0; i < CornerRegionList.Count; i++)
                {
                    areas.Add(ImageProcessing.ImageProcessing.FindRegionArea(CornerRegionMap, CornerRegionList[i]));
                }

                // Keeps the four largest corner regions. SmallestKept always points at the
                // smallest of the four kept areas, so a larger region replaces it.
                int[] KeptRegions = new int[4];
                int[] KeptAreas = new int[4];
                PointF[] FourCorners = new PointF[4];
                int SmallestKept = 0;
                for (int slot = 0; slot < 4; slot++)
                {
                    KeptAreas[slot] = KeptRegions[slot] = -1;
                }

                // Example with areas 5, 3, 8, 2, 7: the first four fill the -1 slots, leaving the
                // smallest index on the 2. Area 7 then replaces it, the rescan moves it to the 3,
                // and the kept areas are 5, 3, 8, 7.
                for (int j1 = 0; j1 < CornerRegionList.Count; j1++)
                {
                    int CurrArea = ImageProcessing.ImageProcessing.FindRegionArea(CornerRegionMap, CornerRegionList[j1]);
                    if (CurrArea > KeptAreas[SmallestKept])
                    {
                        KeptAreas[SmallestKept] = CurrArea;
                        KeptRegions[SmallestKept] = CornerRegionList[j1];
                        FourCorners[SmallestKept] = Corners[j1];
                        for (int j2 = 0; j2 < 4; j2++)
                        {
                            // The rescan compares against the current pick as it changes, so the
                            // last index left is a minimum of the four.
                            if (KeptAreas[SmallestKept] > KeptAreas[j2])
                            {
                                SmallestKept = j2;
                            }
                        }
                    }
                }
                Corners = FourCorners;
                byte[] cornpoint = lb2.LockBitmap();
                // Marks each kept corner black on the region image, truncating its coordinates to
                // a whole pixel.
                for (int i1 = 0; i1 < Corners.Length; i1++)
                {
                    cornpoint[((int)Corners[i1].X + (int)Corners[i1].Y * lb2.Bitmap.Size.Width) * 3 + 2] = 0;
                    cornpoint[((int)Corners[i1].X + (int)Corners[i1].Y * lb2.Bitmap.Size.Width) * 3 + 1] = 0;
                    cornpoint[((int)Corners[i1].X + (int)Corners[i1].Y * lb2.Bitmap.Size.Width) * 3 + 0] = 0;
                }
                lb2.UnlockBitmap();

                // The check comes after drawing; with fewer than four regions, the unfilled slots
                // still hold the PointF default (0,0).
                if (CornerRegionList.Count < 4)
                {
                    throw new Exception(CornerRegionList.Count + " corners found, 4 expected");
                }
                // GeometricalSquare in FindBarcode receives the corners in the order
                // OrderPointsClockwise returns.
                Corners = ImageProcessing.ImageProcessing.OrderPointsClockwise(Corners);
                return lb2;
            }
            else
                return null;
        }

        public static LockedBitmap FindBarcode()
        {
            if (step >= 4)
            {
                step = (step < 5) ? 5 : step;
                LockedBitmap lb2 = new LockedBitmap(new Bitmap(lb.Bitmap.Width, lb.Bitmap.Height, PixelFormat.Format24bppRgb));
                // Built from the four ordered corners and the filtered image; AutoCorrect runs on
                // the grid before its bitmap is taken.
                GeometricalSquare Square = new GeometricalSquare(Corners, lb.Bitmap);
                Square.Grid.AutoCorrect();
                // BarcodeBmp keeps the unscaled grid that GetBarcodeInfo decodes; only the
                // returned copy is enlarged, by a factor of 10.
                BarcodeBmp = new LockedBitmap(Square.Grid.Bitmap);
                return new LockedBitmap(ImageProcessing.ImageProcessing.MakeBigger(BarcodeBmp, 10));
            }
            else
                return null;
        }

        public static string GetBarcodeInfo()
        {
            if (step >= 5)
            {
                // The step is left unchanged, so this can be called repeatedly on the same grid.
                Barcode FinalBarcode = new Barcode(BarcodeBmp.Bitmap);
                return FinalBarcode.ToString();
            }
            else
                return null;
        }

        public static LockedBitmap ApplyMedianFilter()
        {
            if (lb != null)
            {
                if (step >= -1)
                {
                    // Resetting to 0 makes GetSquare and the later stages return null until
                    // RunRegionImage has run again on the new image.
                    step = 0;
                    MedianFilter mFilter = new MedianFilter(lb.Bitmap);
                    // A 3 by 3 mask, so each output pixel depends on its eight neighbours and
                    // itself.
                    ConvolutionOperator co = new ConvolutionOperator(mFilter, mFilter.GenerateMask(new Size(3, 3)), false);
                    // The filter writes into its own copy, which then replaces lb.Bitmap, so the
                    // later steps read the smoothed image, and running this again smooths it again.
                    co.Convolve(lb.Bitmap);
                    lb.Bitmap = mFilter.Bitmap;
                    return new LockedBitmap(mFilter.Bitmap);
                }
                else
                    return null;
            }
            else
                return null;
        }
    }
}
