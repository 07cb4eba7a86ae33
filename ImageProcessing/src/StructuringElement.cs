using System;

namespace ImageProcessing
{
    /// <summary>
    /// Structuring element for applying morphological filtering to a bitmap
    /// </summary>
    public class StructuringElement
    {
        
        #region Private Variables

        /// <summary>
        /// Specified width of the structuring element
        /// </summary>
        private int myWidth;

        /// <summary>
        /// Specified height of the structuring element
        /// </summary>
        private int myHeight;

        /// <summary>
        /// a boolean array that specifies if hits occur or not at an element in 
        /// the structuring (myStructuringElements[x+y*Width] = 0/1)
        /// </summary>
        private bool[] myStructuringElements;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor, nothing specified for world to evolve, stand still you fool...
        /// </summary>
        public StructuringElement()
        {
            Initialize(0, 0, null);            
        }

        /// <summary>
        /// Specify the width and height of your structuring element
        /// </summary>
        /// <param name="w">the width of your structuring element</param>
        /// <param name="h">structuring element height</param>
        public StructuringElement(int w, int h)
        {
            Initialize(w, h, null);
        }

        /// <summary>
        /// Specify width, height, and an array of bools for your structuring element
        /// </summary>
        /// <param name="w">width of structuring element</param>
        /// <param name="h">height of structuring element</param>
        /// <param name="elmnts">array of bools specifying of structuring element (true or false)</param>
        public StructuringElement(int w, int h, bool[] elmnts)
        {
            Initialize(w, h, elmnts);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Initalizes Data from the constructor of the class
        /// </summary>
        /// <param name="w">Contructor specified width</param>
        /// <param name="h">Contructor specified height</param>
        /// <param name="elmnts">Array of bools describing the structuring element</param>
        private void Initialize(int w, int h, bool[] elmnts)
        {
            //set main data
            myWidth = w;
            // No checks are made here, so negative sizes make the array allocation throw.
            myHeight = h;

            //create new array for the structuring elements
            myStructuringElements = new bool[w * h];

            //data transfer
            if (elmnts != null)
            {
                // elmnts must hold at least w*h entries, laid out row by row as x + y*w.
                for (int i = 0; i < w * h; i++)
                {
                    myStructuringElements[i] = elmnts[i];
                }
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Sets the structuring element
        /// </summary>
        /// <param name="w">Structuring element width</param>
        /// <param name="h">Structuring element height</param>
        /// <param name="elmnts">Array of bools describing structuring element</param>
        public void Set(int w, int h, bool[] elmnts)
        {
            Initialize(w, h, elmnts);
        }

        /// <summary>
        /// Specifies the value in the structuring element at a given set of x and y coordinates
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>True if the structuring element has a hit, false otherwise</returns>
        public bool GetCell(int x, int y)
        {
            // Row-major lookup; in a 3-wide element, cell (2,1) is index 5.
            return myStructuringElements[x + y*myWidth];
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Width of the structuring element
        /// </summary>
        public int Width
        {
            get
            {
                return myWidth;
            }
        }
        
        /// <summary>
        /// Height of the structuring element
        /// </summary>
        public int Height
        {
            get
            {
                return myHeight;
            }
        }

        #endregion

    }
}
