/*
 * Samples the quadrilateral spanned by four corner points of a source bitmap into a 10x10 grid.
 * The grid is then turned black and white and cached in _processed. The cache is filled lazily by
 * Process, from the Bitmap getter or AutoCorrect. It is set to null whenever a point or the source
 * changes, so the next read resamples. PointLocations names the indexes of the corners.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VectorLibrary;

namespace ImageProcessing
{
    public class GeometricalGrid
    {
        public enum PointLocations
        {
            TOP_RIGHT = 0,
            BOTTOM_RIGHT = 1,
            BOTTOM_LEFT = 2,
            TOP_LEFT = 3
        }

        private PointF[] _points;
        private LockedBitmap _bitmap;
        private LockedBitmap _processed;

        public GeometricalGrid()
        {
            // All four corners start at (0,0) until the indexer sets them.
            this._points = new PointF[4];
            _points.Initialize();
            _bitmap = null;
            _processed = null;
        }

        public GeometricalGrid(PointF [] points)
        {
            // Exactly four corners are required. They are copied, so later changes to the caller's
            // array do not reach the grid.
            if (points.Length != 4)
            {
                throw new Exception("I want 4 points, not " + points.Length + "!!!  You sir are a morawnxx0r3zzzz");
            }

            this._points = new PointF[4];
            points.CopyTo(this._points, 0);

            _bitmap = null;
            _processed = null;
        }

        public GeometricalGrid(Bitmap bmp)
        {
            this._bitmap = new LockedBitmap(bmp);
            _processed = null;
            this._points = new PointF[4];
            _points.Initialize();
        }

        public GeometricalGrid(PointF [] points, Bitmap bmp)
        {
            if (points.Length != 4)
            {
                throw new Exception("I want 4 points, not " + points.Length + "!!!  You sir are a morawnxx0r3zzzz");
            }

            this._points = new PointF[4];
            points.CopyTo(this._points, 0);

            this._bitmap = new LockedBitmap(bmp);
            _processed = null;
        }

        public void Process()
        {
            if (_bitmap == null)
            {
                throw new Exception("I feel it necissary to point out that in order to process a bitmap you need to first give me a bitmap to process.  Also, if your face is turning purple, you're getting dizzy, and there's a pain in your chest I feel that I also need to remind you to breathe.");
            }

            // A fresh 10x10 bitmap is made on each call, replacing any earlier cache.
            _processed = new LockedBitmap(new Bitmap(10, 10));


            Vector leftSide;

            Vector rightSide;

            Vector topSide;

            Vector bottomSide;

            // Both bitmaps stay locked from here through all pixel access and ToBlackAndWhite.
            _bitmap.LockBitmap();
            _processed.LockBitmap();

            leftSide = new Vector(new float[] { _points[0].X - _points[3].X, _points[0].Y - _points[3].Y });
            rightSide = new Vector(new float[] { _points[1].X - _points[2].X, _points[1].Y - _points[2].Y });
            
            topSide = new Vector(new float[] { _points[2].X - _points[3].X, _points[2].Y - _points[3].Y });
            bottomSide = new Vector(new float[] { _points[1].X - _points[0].X, _points[1].Y - _points[0].Y });

            for (int i = 0; i < 10; i++)
            {
                // i/9 makes row 9 land exactly on the far corners (percTall = 1.0).
                float percTall = (float)i / 9.0f;
                Vector beginLine = new Vector(this._points[3]) + topSide * percTall;
                Vector endLine = new Vector(this._points[0]) + bottomSide * percTall;
                Vector lineDir = endLine - beginLine;

                for (int j = 0; j < 10; j++)
                {
                    float percWide = (float)j / 9.0f;
                    // Equals beginLine + lineDir*percWide. With corners p3=(0,0), p0=(90,0),
                    // p2=(0,90) and p1=(90,90), cell (j=9, i=0) samples p0 and cell (0,9) samples
                    // p2.
                    Vector actualPoint = (Vector)this._points[3] + topSide * percTall + lineDir * percWide;

                    // Sample coordinates are cut to int; j is the column and i is the row.
                    _processed.SetPixel(j, i, _bitmap.GetPixel((int)(actualPoint[0]), (int)(actualPoint[1])));
                }
            }

            _processed.ToBlackAndWhite();
            _bitmap.UnlockBitmap();
            _processed.UnlockBitmap();
        }

        /// <summary>
        /// Rotates the corner order so a white corner cell of the grid ends up at column 9, row 0,
        /// then drops the cached grid so the next read resamples.
        /// </summary>
        public void AutoCorrect()
        {
            if (_processed == null)
            {
                Process();
            }

            _processed.LockBitmap();

            // Nothing is rotated when the grid cell at column 9, row 0 is already non-zero.
            if (_processed.GetPixel(9, 0) == 0)
            {
                // When several corners are set, the later checks win. Grid (0,0) has priority over
                // (0,9), and (0,9) over (9,9).
                int shift = 0;

                if (_processed.GetPixel(9, 9) > 0)
                {
                    shift = 1;
                }
                if (_processed.GetPixel(0, 9) > 0)
                {
                    shift = 2;
                }
                if (_processed.GetPixel(0, 0) > 0)
                {
                    shift = 3;
                }

                //this is being paranoid, but I don't want to modify the points in the array while I'm reading from them.
                PointF[] oldPoints = new PointF[4];

                _points.CopyTo(oldPoints, 0);

                for (int i = 0; i < 4; i++)
                {
                    // Example: with only grid (0,0) white, shift is 3, so _points[0] becomes the
                    // old _points[3], and the corner that was sampled at (0,0) is now sampled at
                    // (9,0).
                    _points[i] = oldPoints[(i + shift) % 4];
                }
            }

            _processed.UnlockBitmap();

            // Clearing the cache makes the next Bitmap read resample with the rotated corners.
            _processed = null;
        }

        /// <summary>
        /// A PointLocations value can be cast to uint here. An index above 3 throws, and a set
        /// drops the cache.
        /// </summary>
        public PointF this[uint i]
        {
            get
            {
                return _points[i];
            }
            set
            {
                _points[i] = value;
                _processed = null;
            }
        }

        /// <summary>
        /// The getter returns a new copy, so callers cannot change the cache. The setter keeps the
        /// corners but clears the cache.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (_processed == null)
                {
                    this.Process();
                }
                
                return new Bitmap(this._processed.Bitmap);
            }
            set
            {
                this._processed = null;
                this._bitmap = new LockedBitmap(value);
            }
        }
    }
}
