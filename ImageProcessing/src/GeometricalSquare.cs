using System;
using System.Collections.Generic;
using VectorLibrary;
using System.Drawing;

namespace ImageProcessing
{
    /// <summary>
    /// A geometrical square contains 4 points specified by the user.  Points are stored in-order as
    /// clockwise, based upon their origins:
    /// 	0	1
    /// 	3	2
    /// </summary>
    public class GeometricalSquare
    {

        #region Member Variables

        /// <summary>
        /// Grid defined by all points in the square
        /// </summary>
        private GeometricalGrid _grid;

        /// <summary>
        /// Main points of the spot
        /// </summary>
	    private PointF[] _points;

        #endregion

        #region Contructors

        /// <summary>
        /// Setup my square from 4 points and a bitmap of coordinates
        /// </summary>
        /// <param name="points"></param>
        /// <param name="bmp"></param>
        public GeometricalSquare(PointF[] points, Bitmap bmp)
        {
            //check that number of given points
            if(points.Length != 4)
                throw new Exception("I want 4 points damnit!!!, not "+points.Length);
            
            //create my array to store points, copy the points into it
            _points = new PointF[4];
            // The points are copied, so later edits to the caller's array do not move the square.
            points.CopyTo(_points, 0);

            //empty_spot with points colletced
            _grid = new GeometricalGrid(this.CalculateGridPoints(), bmp);
        }

        /// <summary>
        /// Setup my square from 4 points
        /// </summary>
        /// <param name="points"></param>
        public GeometricalSquare(PointF[] points)
        {
            //check that number of given points
            if (points.Length != 4)
                throw new Exception("I want 4 points damnit!!!, not " + points.Length);

            //create my array to store points, copy the points into it
            _points = new PointF[4];
            points.CopyTo(_points, 0);

            //empty_spot with points colletced
            _grid = new GeometricalGrid(this.CalculateGridPoints());
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// Calculates the points in the grid to be used for analysis
        /// </summary>
        /// <returns>4 cell of the position of the grid, in order of this.points</returns>
        private PointF[] CalculateGridPoints()
        {
            // These are the two diagonals, 0 to 2 and 1 to 3, so the order of the corners matters.
            Vector diff1 = (Vector)_points[0] - (Vector)_points[2];
            Vector diff2 = (Vector)_points[1] - (Vector)_points[3];
		    PointF[] points = new PointF[4];
		    // Each inner corner moves this fraction of the full diagonal inward; on a diagonal of
		    // 28 units it moves 5 units.
		    float value = 0.17857143f;
            // The diagonal runs from corner 2 toward corner 0, so adding it moves corner 2 inward.
            points[2] = (Vector)this._points[2] + value * diff1;
            points[3] = (Vector)this._points[3] + value * diff2;

            // Negated, so corner 0 moves toward corner 2, and likewise for corner 1.
            points[0] = (Vector)this._points[0] + value * -diff1;
            points[1] = (Vector)this._points[1] + value * -diff2;

            return points;
        }

        #endregion

        #region Public Functions

        #endregion

        #region Public Properties

        /// <summary>
        /// Absolute (1-4 look above) position of a point, indexed from 0 to 3
        /// </summary>
        /// <param name="p">Position of the gmotrical square</param>
        /// <returns>PointF with all the peachy</returns>
	    public PointF this[int p]
        {
            get
            {
                return _points[p];
            }
            set
            {
                _points[p] = value;

                // The grid is rebuilt after every single corner change, so it always follows the
                // current four points.
                PointF[] points = this.CalculateGridPoints();
                this._grid[0] = points[0];
                this._grid[1] = points[1];
                this._grid[2] = points[2];
                this._grid[3] = points[3];
            }
        }

        /// <summary>
        /// Absolute (1-4 look above) position of a point, indexed from 0 to 3
        /// </summary>
        /// <param name="p">Position of the gmotrical square</param>
        /// <returns>PointF with all the peachy</returns>
        public PointF this[uint p]
        {
            get
            {
                return _points[p];
            }
            set
            {
                _points[p] = value;

                PointF[] points = this.CalculateGridPoints();
                this._grid[0] = points[0];
                this._grid[1] = points[1];
                this._grid[2] = points[2];
                this._grid[3] = points[3];
            }
        }

        /// <summary>
        /// Grid defined by all points in the square
        /// </summary>
        public GeometricalGrid Grid
        {
            get
            {
                return _grid;
            }
            set
            {
                _grid = value;
            }
        }

        #endregion
    }
}
