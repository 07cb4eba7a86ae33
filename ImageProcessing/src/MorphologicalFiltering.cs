namespace ImageProcessing
{
    /// <summary>
    /// Class for morphological filtering of locked bitmaps.  Function calls for setting up a
    /// morphological filter mendatory.
    /// </summary>
    public class MorphologicalFiltering
    {
                
        #region Member Variable Declarations

        /// <summary>
        /// creation of a locked bitmap.  It is the greats!
        /// </summary>
        private LockedBitmap lbMyBitmap;

        /// <summary>
        /// Structuring element used to apply filter to image
        /// </summary>
        private StructuringElement seMyStructuringElement;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MorphologicalFiltering()
        {
            // Both the bitmap and the structuring element must be set before any filter runs,
            // because the filters use them without checking.
            Initialize(null, null);
        }

        /// <summary>
        /// Just get your LockedBitmap you want morphologically filtered
        /// </summary>
        /// <param name="lb">LockedBitmap</param>
        public MorphologicalFiltering(LockedBitmap lb)
        {
            Initialize(null, lb);
        }

        /// <summary>
        /// This constructor just calls for the StructuringElement to be read in for you
        /// </summary>
        /// <param name="se">Structuring element</param>
        public MorphologicalFiltering(StructuringElement se)
        {
            Initialize(se, null);
        }

        /// <summary>
        /// calls for both the LockedBitmap and the StructuringElement
        /// </summary>
        /// <param name="se">structuring element</param>
        /// <param name="lb">LockedBitmap</param>
        public MorphologicalFiltering(StructuringElement se, LockedBitmap lb)
        {
            Initialize(se, lb);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Don't you dare try and initialize for me!
        /// </summary>
        /// <param name="se">StructuringElement</param>
        /// <param name="lb">LockedBitmap</param>
        private void Initialize(StructuringElement se, LockedBitmap lb)
        {
            seMyStructuringElement = se;
            lbMyBitmap = lb;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Filters the LockedBitmap with the dilation filter
        /// </summary>
        public void Dilate()
        {

            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            // Locking happens here so that Erode or Dilate called from Open or Close sees the lock
            // and leaves it in place.
            if (this.lbMyBitmap.isLocked() == false)
            {
                this.lbMyBitmap.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            //temporary copy of the pixel array of my locked bitmap
            byte[] rgb = (byte[])lbMyBitmap.Pixels.Clone();

            //CALCULATIONS
            //determine the position of the origin of the structuring element
            //this is useful for iterating through the image, and checking for
            //hits...what this will do is set the origin of the structuring element
            //to the center of the structuring element
            int xOrigin = seMyStructuringElement.Width / 2;
            // Integer half-size; a 3x5 element gives origin (1,2), and the border strip narrower
            // than that is left unchanged.
            int yOrigin = seMyStructuringElement.Height / 2;

            //for every pixel in X 
            for (int x = 0; x < lbMyBitmap.Bitmap.Width; x++)
            {
                //make sure the pixel is within the bitmap
                if ((x >= xOrigin) && x < lbMyBitmap.Bitmap.Width - xOrigin)
                {
                    //for every pixel in Y
                    for (int y = 0; y < lbMyBitmap.Bitmap.Height; y++)
                    {
                        //make sure the pixel is within the bitmap as well
                        if ((y >= yOrigin) && (y < lbMyBitmap.Bitmap.Height - yOrigin))
                        {
                            //make sure the specifies pixel is not on (thus remaining the background)
                            if (rgb[(x + (y * lbMyBitmap.Bitmap.Width)) * 3] != 1)
                            {
                                //set my max and min coordinates for doing searches
                                int miniX = x - xOrigin;
                                // Top-left corner of the element window; the bounds test above
                                // keeps the whole window inside the image.
                                int miniY = y - yOrigin;

                                //flag my find with a bool
                                bool found = false;
                                //itterate over the structuring element
                                for (int i = 0; (i < seMyStructuringElement.Width) && (found == false); i++)
                                {
                                    for (int j = 0; (j < seMyStructuringElement.Height) && (found == false); j++)
                                    {
                                        //k is my index into the source bitmap rgb array
                                        int k = ((miniX + i) + (miniY + j) * lbMyBitmap.Bitmap.Width) * 3;

                                        //this is a hit if this is an active element in the structuring element
                                        //and if the corresponding element of the original bitmap array was on
                                        if (seMyStructuringElement.GetCell(i, j) == true && 
                                            ImageProcessing.RGB2UInt(rgb[k], rgb[k+1], rgb[k+2]) != 0)
                                        {
                                            //set the pixel to 1, because...well this is a struc element with a hit
                                            lbMyBitmap.SetPixel(x, y, (uint)0x00ffffff);
                                            // Reads come from the snapshot in rgb, so pixels set
                                            // in this pass never cause more hits in the same pass.
                                            found = true;
                                        }


                                    }
                                }
                            }
                        }
                    }
                }
            }
            //if the bitmap was originally not locked, unlock it so it is fresh and clean again
            if (UnlockUponCompletion)
                this.lbMyBitmap.UnlockBitmap();
        }

        /// <summary>
        /// Filters the LockedBitmap with the erosion filter
        /// </summary>
        public void Erode()
        {

            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            if (this.lbMyBitmap.isLocked() == false)
            {
                this.lbMyBitmap.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            //temporary copy of the pixel array of my locked bitmap
            byte[] rgb = (byte[])lbMyBitmap.Pixels.Clone();

            //CALCULATIONS
            //determine the position of the origin of the structuring element
            //this is useful for iterating through the image, and checking for
            //hits...what this will do is set the origin of the structuring element
            //to the center of the structuring element
            int xOrigin = seMyStructuringElement.Width / 2;
            // Same centring as in Dilate, so the border strip of the element's half-size is never
            // eroded.
            int yOrigin = seMyStructuringElement.Height / 2;

            //for every pixel in X 
            for (int x = 0; x < lbMyBitmap.Bitmap.Width; x++)
            {
                //make sure the pixel is within the bitmap
                if ((x >= xOrigin) && x < lbMyBitmap.Bitmap.Width - xOrigin)
                {
                    //for every pixel in Y
                    for (int y = 0; y < lbMyBitmap.Bitmap.Height; y++)
                    {
                        //make sure the pixel is within the bitmap as well
                        if ((y >= yOrigin) && (y < lbMyBitmap.Bitmap.Height - yOrigin))
                        {
                            //make sure the specifies pixel is not on (thus remaining the background)
                            if (rgb[(x + (y * lbMyBitmap.Bitmap.Width)) * 3] != 0)
                            {
                                //set my max and min coordinates for doing searches
                                int miniX = x - xOrigin;
                                // The window starts from the snapshot coordinates, so the result
                                // does not depend on scan order.
                                int miniY = y - yOrigin;

                                //flag my find with a bool
                                bool notEverythingFit = false;
                                //itterate over the structuring element
                                for (int i = 0; (i < seMyStructuringElement.Width) && (notEverythingFit == false); i++)
                                {
                                    for (int j = 0; (j < seMyStructuringElement.Height) && (notEverythingFit == false); j++)
                                    {
                                        //k is my index into the source bitmap rgb array
                                        int k = ((miniX + i) + (miniY + j) * lbMyBitmap.Bitmap.Width) * 3;

                                        // One active cell over a black pixel is enough to clear
                                        // this pixel, and the search stops there.
                                        if ((this.seMyStructuringElement.GetCell(i, j) == true) && 
                                            (ImageProcessing.RGB2UInt(
                                            rgb[k], rgb[k+1], rgb[k+2]) == 0))
                                        {
                                            notEverythingFit = true;
                                            lbMyBitmap.SetPixel(x, y, (uint)0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //if the bitmap was originally not locked, unlock it so it is fresh and clean again
            if (UnlockUponCompletion)
                this.lbMyBitmap.UnlockBitmap();
        }

        /// <summary>
        /// Applies a morphological opening filter to the image
        /// </summary>
        public void Open()
        {
            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            if (this.lbMyBitmap.isLocked() == false)
            {
                this.lbMyBitmap.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            // Opening is erosion then dilation; reversing the order gives closing.
            this.Erode();
            this.Dilate();

            //if the bitmap was originally not locked, unlock it so it is fresh and clean again
            if (UnlockUponCompletion)
                this.lbMyBitmap.UnlockBitmap();
        }

        /// <summary>
        /// Applies a morphological closing filter to the image
        /// </summary>
        public void Close()
        {
            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            if (this.lbMyBitmap.isLocked() == false)
            {
                this.lbMyBitmap.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            // Closing is dilation then erosion, the reverse of Open.
            this.Dilate();
            this.Erode();

            //if the bitmap was originally not locked, unlock it so it is fresh and clean again
            if (UnlockUponCompletion)
                this.lbMyBitmap.UnlockBitmap();

            return;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// readwrite property that contains the locked bitmap used to apply the morphological filter
        /// </summary>
        public LockedBitmap Bitmap
        {
            get
            {
                return lbMyBitmap;
            }
            set
            {
                this.lbMyBitmap = value;
            }
        }

        /// <summary>
        /// Structuring element that is used to apply the morphological filter to the bitmap
        /// </summary>
        public StructuringElement StructuringElement
        {
            get
            {
                return seMyStructuringElement;
            }
            set
            {
                this.seMyStructuringElement = value;
            }
        }

        #endregion

    }
}
