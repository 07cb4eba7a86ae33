using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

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

        /// <summary>
        /// Labels the 8-connected dark pixels of src, dark being below the cutoff that
        /// ToBlackAndWhite() picks. regionMap gets one label per pixel at x + y * width (0 = none),
        /// regionList the labels in the order the regions are first met; dst shows the regions, each
        /// in its own colour on white. Returns each region's centre of mass, in regionList order.
        /// </summary>
        public static PointF[] FindRegions(LockedBitmap src, LockedBitmap dst, ref int[] regionMap, ref List<int> regionList)
        {
            LockedBitmap bw = new LockedBitmap(new Bitmap(src.Bitmap));
            bw.ToBlackAndWhite();
            bw.LockBitmap();
            dst.LockBitmap();
            int w = src.Bitmap.Width, h = src.Bitmap.Height;
            regionMap = new int[w * h];
            regionList = new List<int>();
            List<PointF> centres = new List<PointF>();
            Stack<int> todo = new Stack<int>();

            for (int start = 0; start < w * h; start++)
            {
                if (regionMap[start] != 0 || bw.GetPixel(start % w, start / w) != 0)
                    continue;
                int label = regionList.Count + 1;
                regionList.Add(label);
                uint colour = RGB2UInt((byte)(label * 67), (byte)(label * 139), (byte)(label * 29 + 64));
                float sumX = 0, sumY = 0;
                int count = 0;
                regionMap[start] = label;
                todo.Push(start);
                while (todo.Count > 0)
                {
                    int i = todo.Pop();
                    int x = i % w, y = i / w;
                    sumX += x;
                    sumY += y;
                    count++;
                    dst.SetPixel(x, y, colour);
                    for (int ny = Math.Max(y - 1, 0); ny <= Math.Min(y + 1, h - 1); ny++)
                    {
                        for (int nx = Math.Max(x - 1, 0); nx <= Math.Min(x + 1, w - 1); nx++)
                        {
                            if (regionMap[nx + ny * w] == 0 && bw.GetPixel(nx, ny) == 0)
                            {
                                regionMap[nx + ny * w] = label;
                                todo.Push(nx + ny * w);
                            }
                        }
                    }
                }
                centres.Add(new PointF(sumX / count, sumY / count));
            }

            for (int i = 0; i < w * h; i++)
            {
                if (regionMap[i] == 0)
                    dst.SetPixel(i % w, i / w, 0xFFFFFF);
            }
            dst.UnlockBitmap();
            bw.UnlockBitmap();
            return centres.ToArray();
        }

        /// <summary>
        /// The region white on black, as EulerNumber and CornerDetector read a region.
        /// </summary>
        public static Bitmap RegionToBitmap(Size size, int[] regionMap, int label)
        {
            LockedBitmap lb = new LockedBitmap(new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb));
            lb.LockBitmap();
            for (int i = 0; i < size.Width * size.Height; i++)
                lb.SetPixel(i % size.Width, i / size.Width, (regionMap[i] == label) ? 0xFFFFFFu : 0u);
            lb.UnlockBitmap();
            return lb.Bitmap;
        }

        public static int FindRegionArea(int[] regionMap, int label)
        {
            int area = 0;
            foreach (int l in regionMap)
            {
                if (l == label)
                    area++;
            }
            return area;
        }

        /// <summary>
        /// The region's height: the rows from its top pixel to its bottom one.
        /// </summary>
        public static int FindRegionMaxVertDepth(Size size, int[] regionMap, int label)
        {
            return FindRegionExtent(size, regionMap, label, false);
        }

        /// <summary>
        /// The region's width: the columns from its leftmost pixel to its rightmost one.
        /// </summary>
        public static int FindRegionMaxHoriDepth(Size size, int[] regionMap, int label)
        {
            return FindRegionExtent(size, regionMap, label, true);
        }

        private static int FindRegionExtent(Size size, int[] regionMap, int label, bool horizontal)
        {
            int min = int.MaxValue, max = int.MinValue;
            for (int i = 0; i < size.Width * size.Height; i++)
            {
                if (regionMap[i] != label)
                    continue;
                int c = horizontal ? i % size.Width : i / size.Width;
                min = Math.Min(min, c);
                max = Math.Max(max, c);
            }
            return max - min + 1;
        }

        /// <summary>
        /// Orders four points clockwise on screen (y down) around their centre, starting from the
        /// top-right one, as GeometricalGrid.PointLocations names them.
        /// </summary>
        public static PointF[] OrderPointsClockwise(PointF[] four)
        {
            float cx = 0, cy = 0;
            foreach (PointF p in four)
            {
                cx += p.X / four.Length;
                cy += p.Y / four.Length;
            }
            PointF[] ordered = (PointF[])four.Clone();
            // Angles run clockwise on screen; starting them at straight up puts top-right first.
            Array.Sort(ordered, (a, b) => Angle(a, cx, cy).CompareTo(Angle(b, cx, cy)));
            return ordered;
        }

        private static double Angle(PointF p, float cx, float cy)
        {
            double a = Math.Atan2(p.Y - cy, p.X - cx);
            return (a < -Math.PI / 2) ? a + 2 * Math.PI : a;
        }
    }
}
