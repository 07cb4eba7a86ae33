using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;


namespace ImageProcessing
{
    /// <summary>
    /// Class for fast locking of bitmaps.
    /// </summary>
    public class LockedBitmap
    {

        #region Member Variable Declarations

        /// <summary>
        /// Myself, the bitmap.  I never should have been real
        /// </summary>
        private Bitmap bmpMySourceImage;

        /// <summary>
        /// Bitmap data for locked bitmap
        /// </summary>
        private BitmapData bdMyBitmapData;

        /// <summary>
        /// bool to indicate whether lockedbitmap is locked or not
        /// </summary>
        private bool Locked;

        /// <summary>
        /// byte array to store locked rgb bytes
        /// </summary>
        private byte[] rgbData;

        /// <summary>
        /// Bool for whether or not the bitmap has been converted to grayscale
        /// </summary>
        private bool Grayscaled;

        /// <summary>
        /// Says if the bitmap has been converted to extended grayscale.  If it has not, it can
        /// be treated as a grayscale image.  If it has, it can be treated as a rgb image
        /// </summary>
        private bool ExtendedGrayscale;

        /// <summary>
        /// Says if the bitmap has been converted to black and white.
        /// </summary>
        private bool BlackAndWhite;

        #endregion

        #region Constructors

        /// <summary>
        /// Dumb default constructor
        /// </summary>
        public LockedBitmap()
        {
            Initialize(null);
        }

        /// <summary>
        /// Standard constructor, you get the bitmap.
        /// </summary>
        public LockedBitmap(Bitmap bmp)
        {
            Initialize(bmp);
        }

        /// <summary>
        /// Don't let the lockedbitmap be locked when you want to copy it.  the world will end.
        /// </summary>
        public LockedBitmap(LockedBitmap bmp)
        {
            // A locked source would still have its pixel data pinned and its flags mid-change, so
            // copying is refused rather than sharing that state.
            if (bmp.isLocked())
                throw new Exception("Please unlock your bitmap before copying.  Otherwise an army of gnomes will eat your mother " +
                    "and kill everyone you know and love");
            // The new instance shares the same Bitmap object rather than a pixel copy, so changes
            // made through either one show up in both.
            Initialize(bmp.Bitmap);
            // Conversion flags are copied after Initialize because Initialize resets them all to
            // false.
            Grayscaled = bmp.Grayscaled;
            ExtendedGrayscale = bmp.ExtendedGrayscale;
            BlackAndWhite = bmp.BlackAndWhite;
        }

        #endregion

        #region Distructor

        /// <summary>
        /// Does final check on whether or not my bitmap is locked
        /// </summary>
        ~LockedBitmap()
        {

            //make sure my bitmap is unlocked
            if (this.Locked == true)
                this.UnlockBitmap();
        }

        #endregion

        #region Private Funcitons

        /// <summary>
        /// Resets every lock and conversion flag, so a newly set bitmap is always treated as
        /// unconverted colour data.
        /// </summary>
        private void Initialize(Bitmap bmp)
        {
            //initialize these variables to their defaults
            Locked = false;
            bdMyBitmapData = null;
            rgbData = null;
            Grayscaled = false;
            ExtendedGrayscale = false;
            BlackAndWhite = false;

            bmpMySourceImage = bmp;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Sets the internal bitmap to use for your locked bitmap.
        /// </summary>
        /// <param name="bmp">The bitmap to be looked at. You broke it, now ****ing fix it.</param>
        public void SetBitmap(Bitmap bmp)
        {
            // Swapping the bitmap while locked would leave bdMyBitmapData pointing at the old
            // image, so the call is ignored in that state.
            if (this.Locked == false)
                this.Initialize(bmp);
        }

        /// <summary>
        /// Returns the rgb bytes of the Locked bitmap.
        /// </summary>
        public byte[] LockBitmap()
        {

            //trying to lock a bitmap that is already locked
            if (this.Locked == true)
                return null;

            //lock all hell and lock some bits while your at it!
            bdMyBitmapData = this.bmpMySourceImage.LockBits(
                new Rectangle(0, 0, this.bmpMySourceImage.Width, this.bmpMySourceImage.Height), 
                ImageLockMode.ReadWrite, 
                PixelFormat.Format24bppRgb);

            //lock the shit out of that bitmap
            this.Locked = true;

            //size of the rgb array is width*height*3
            int size = this.bmpMySourceImage.Width * this.bmpMySourceImage.Height * 3;

            //create my 24bpp rgb data array to Access the bits
            rgbData = new byte[size];

            //if the stride of my bitmap data isnt width*3, the poo hits the proverbial fan.
            if (bdMyBitmapData.Stride != this.bmpMySourceImage.Width * 3)
            {
                //system.drawing bullsh*t that needs to be dealt with
                byte[] tempByteArray = new byte[bdMyBitmapData.Stride * bdMyBitmapData.Height];
                // The locked buffer keeps row padding, so rows are copied stride by stride and
                // then packed into rgbData with no gaps.
                Marshal.Copy(bdMyBitmapData.Scan0, tempByteArray, 0, (bdMyBitmapData.Stride * bdMyBitmapData.Height));
                for (int x = 0; x < bdMyBitmapData.Width; x++)
                {
                    for (int y = 0; y < bdMyBitmapData.Height; y++)
                    {
                        // Packed index with no padding; at width 5, pixel (2,1) lands at (2 + 5) *
                        // 3 = 21.
                        int OutDex = (x + (y * bdMyBitmapData.Width)) * 3;
                        // Padded source index; with width 5 the stride is 16, so pixel (2,1) reads
                        // from 6 + 16 = 22.
                        int InDex = (x * 3) + (y * bdMyBitmapData.Stride);

                        rgbData[OutDex] = tempByteArray[InDex];
                        rgbData[OutDex + 1] = tempByteArray[InDex + 1];
                        rgbData[OutDex + 2] = tempByteArray[InDex + 2];
                    }
                }
            }
            else
                Marshal.Copy(bdMyBitmapData.Scan0, rgbData, 0, size);

            // The caller gets the live array, and its edits are written back to the bitmap only by
            // UnlockBitmap.
            return rgbData;
        }

        /// <summary>
        /// Unlocks the bitmap.  It will no longer be Locked without giving the correct combination
        /// </summary>
        public void UnlockBitmap()
        {
            // Failures while writing back are caught and only logged, so a failed unlock does not
            // throw to the caller.
            try
            {

                if (this.Locked == false)
                    return;
                // The flag is cleared before the write-back, so even after a failure a later
                // unlock returns early and does not retry.
                this.Locked = false;

                // This reverses the packing done in LockBitmap, putting each row back at its
                // stride offset before the data is copied to the image.
                if (bdMyBitmapData.Stride != this.bmpMySourceImage.Width * 3)
                {
                    //this is why the lockbits function is bastard
                    byte[] tempByteArray = new byte[bdMyBitmapData.Stride * bdMyBitmapData.Height];
                    for (int x = 0; x < bdMyBitmapData.Width; x++)
                    {
                        for (int y = 0; y < bdMyBitmapData.Height; y++)
                        {
                            // Packed source index; at width 5, pixel (2,1) is read from 21 and
                            // written to padded offset 22 when the stride is 16.
                            int InDex = (x + (y * bdMyBitmapData.Width)) * 3;
                            int OutDex = (x * 3) + (y * bdMyBitmapData.Stride);

                            tempByteArray[OutDex] = rgbData[InDex];
                            tempByteArray[OutDex + 1] = rgbData[InDex+1];
                            tempByteArray[OutDex + 2] = rgbData[InDex+2];
                        }
                    }
                    Marshal.Copy(tempByteArray, 0, bdMyBitmapData.Scan0, tempByteArray.Length);
                }
                else
                    Marshal.Copy(rgbData, 0, bdMyBitmapData.Scan0, rgbData.Length);

                //pretty straight forward.  Unlock the bits, because your bitmap doesnt feel very secure.
                bmpMySourceImage.UnlockBits(bdMyBitmapData);
            }
            catch (Exception)
            {
                Console.WriteLine("Locked Bitmap diedx0r3d");
            } 
        }

        /// <summary>
        /// Converts bitmap data to grayscale data.
        /// </summary>
        public void ToGrayscale()
        {
            // Plain grayscale stores one value repeated in all three bytes, and the other routines
            // rely on these flags to read pixels correctly.
            Grayscaled = true;
            ExtendedGrayscale = false;
            BlackAndWhite = false;

            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            // The image is locked only if the caller had not already locked it, so the caller's
            // lock state is the same afterwards.
            if (this.Locked == false)
            {
                this.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            //loop through rgbData array and grayscale them up thar pixels!
            for (int i = 0; i < rgbData.Length; i += 3)
            {
                //just average the three colours gross as that is
                //to make pixels into beautiful grayscale.
                float gray = (float)((rgbData[i] + rgbData[i + 1] + rgbData[i + 2])/3);
                // Integer division happens before the float cast, so the average is truncated; (10
                // + 11 + 13) / 3 gives 11.
                rgbData[i] = rgbData[i + 1] = rgbData[i + 2] = (byte)gray;
            }


            //if the bmp was originally unlocked, unlock it again
            if (UnlockUponCompletion == true)
                this.UnlockBitmap();
        }

        /// <summary>
        /// Converts bitmap data to an extended grayscale format.
        /// RGB is still the methodology for this type of grayscale.
        /// </summary>
        public void ToExtendedGrayscale()
        {
            // Extended grayscale spreads one grey value over all 24 bits, so later code must read
            // the pixel as a whole RGB value rather than one byte.
            Grayscaled = true;
            ExtendedGrayscale = true;
            BlackAndWhite = false;

            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            if (this.Locked == false)
            {
                this.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            
            for (int i = 0; i < rgbData.Length; i += 3)
            {
                // The sum of the three bytes runs from 0 to 765.
                uint temp = ((uint)rgbData[i] + (uint)rgbData[i+1] + (uint)rgbData[i+2]); //add all these pixels for my average!

                // 765 * 21931 = 16,777,215 = 0xFFFFFF, so the full 0..765 range maps onto
                // 0..0xFFFFFF without overflowing 24 bits.
                temp = temp * 21931;

                // Lowest byte goes first, matching the byte order that RGB2UInt reads back in
                // GetPixel.
                rgbData[i] = (byte)(temp & 0x000000ff);
                rgbData[i + 1] = (byte)((temp & 0x0000ff00) >> 8);
                rgbData[i + 2] = (byte)((temp & 0x00ff0000) >> 16);
            }


            //if the bmp was originally unlocked, unlock it again
            if (UnlockUponCompletion == true)
                this.UnlockBitmap();
        }

        /// <summary>
        /// Converts the bitmap that you have contructed to one hundred percent black and white.
        /// it takes the average of all the pixels in your locked bitmap and uses that as the cut
        /// off point for your black and white bitmap.
        /// </summary>
        public float ToBlackAndWhite()
        {
            
            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            // Locks only if needed; the one-argument overload called below sees the lock and does
            // not unlock in between.
            if (this.Locked == false)
            {
                this.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            //Graysclae black and white bitmap array
            double fAvg = 0;
            // Each term is divided by the pixel count, so the running sum stays equal to the mean
            // and never grows to the raw total.
            for (int i= 0; i < rgbData.Length; i+=3)
            {
                // The same flag test as in ToBlackAndWhite(uint) keeps the mean on the same scale
                // as the cutoff it becomes.
                if (!ExtendedGrayscale && Grayscaled)
                    fAvg += (float)rgbData[i] / (float)(bmpMySourceImage.Width * bmpMySourceImage.Height);
                else
                    fAvg += ((float)ImageProcessing.RGB2UInt(rgbData[i], rgbData[i + 1], rgbData[i + 2])) /
                        (float)(bmpMySourceImage.Width * bmpMySourceImage.Height);
            }
            // The mean is truncated to a whole number, and a pixel exactly at the cutoff turns
            // white.
            ToBlackAndWhite((uint)fAvg);


            //if the bmp was originally unlocked, unlock it again
            if (UnlockUponCompletion == true)
                this.UnlockBitmap();

            // The mean is returned so callers can reuse the threshold that was applied.
            return (float)fAvg;
        }

        /// <summary>
        /// Converts your bitmap to black and white pixels using the specified
        /// cutoff parameter
        /// </summary>
        /// <param name="cutoff">The cutoff specifies the value of pixels that will be black.
        /// pixels above the specified cutoff will be white, while values below the cutoff
        /// include black.</param>
        public void ToBlackAndWhite(uint cutoff)
        {
            
            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            if (this.Locked == false)
            {
                this.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            // BlackAndWhite is set here, but the grey flags are cleared only at the end, because
            // the branch below still has to read them.
            BlackAndWhite = true;

            //we have an either grayscale or extended grayscale bitmap
            if (!ExtendedGrayscale && Grayscaled)
            {
                // Plain grayscale holds the same value in all three bytes, so thresholding each
                // byte on its own gives the same result for every channel.
                for (int i = 0; i < rgbData.Length; i ++)
                {
                    // The cutoff is compared against a single 0..255 byte here, not against a
                    // 24-bit value.
                    rgbData[i] = (rgbData[i] < cutoff) ? (byte)0x00 : (byte)0xff;
                }
            }
            //we have an extedned grayscale bitmap
            else
            {
                // In extended or colour data the whole 24-bit value is compared against the
                // cutoff.
                for (int i = 0; i < rgbData.Length; i+=3)
                {
                    //determine my pixel
                    uint pixel = ImageProcessing.RGB2UInt(rgbData[i], rgbData[i+1], rgbData[i+2]);
                    // The result is always 0x000000 or 0xFFFFFF, which is what the morphological
                    // filters test against zero.
                    if (pixel < cutoff)
                        rgbData[i] = rgbData[i + 1] = rgbData[i + 2] = (byte)0x00;
                    else
                        rgbData[i] = rgbData[i + 1] = rgbData[i + 2] = (byte)0xff;
                }
            }

            //if the bmp was originally unlocked, unlock it again
            if (UnlockUponCompletion == true)
                this.UnlockBitmap();

            // After this the image counts as plain colour data, and a later ToBlackAndWhite()
            // takes the 24-bit path.
            Grayscaled = ExtendedGrayscale = false;
            return;
        }

        /// <summary>
        /// Inverts the pixels contained in the locked region.
        /// </summary>
        public void Invert()
        {
            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool UnlockUponCompletion;
            // Locks only if the caller had not, and unlocks again afterwards only in that case.
            if (this.Locked == false)
            {
                this.LockBitmap();
                UnlockUponCompletion = true;
            }
            else
                UnlockUponCompletion = false;

            //for every byte in the locked bitmap, invert the pixel value from range 0-255
            for (int i = 0; i < this.bmpMySourceImage.Width * this.bmpMySourceImage.Height*3; i++)
                rgbData[i] = (byte)(255 - rgbData[i]);

            //if the bmp was originally unlocked, unlock it again
            if (UnlockUponCompletion == true)
                this.UnlockBitmap();

        }

        /// <summary>
        /// XOR operator that returns a locked bitmap XOR'ing two locked bitmaps together.
        /// </summary>
        /// <param name="lhs">left hand side of XOR operator</param>
        /// <param name="rhs">right hand side of XOR operator</param>
        /// <returns>LockedBitmap, result of the XOR operator</returns>
        public static LockedBitmap operator ^ (LockedBitmap lhs, LockedBitmap rhs)
        {
            //test the size of both bitmaps, if they arent same size, abort!
            if (lhs.Bitmap.Size != rhs.Bitmap.Size)
                throw new Exception("you sir are an idiot!!! only like minded bitmaps here");

            //if the bmp is not locked, dude, you need to lock the bmp.  Lets' please not argue 'bout it.
            bool LockLhsUponCompletion = (lhs.isLocked() == false);
            // Each operand is locked and unlocked only if the caller had not already locked it, so
            // its lock state is the same afterwards.
            bool LockRhsUponCompletion = (rhs.isLocked() == false);

            //lock everything up all good and tight
            byte[] lhsPixels;
            byte[] rhsPixels;
            Size size = lhs.Bitmap.Size;
            // The result is a new bitmap of the same size, and the operands are never changed.
            LockedBitmap bmp = new LockedBitmap(new Bitmap(size.Width, lhs.Bitmap.Size.Height));
            // The result is locked first so its buffer can be filled byte by byte.
            byte[] pixels = bmp.LockBitmap();
            if (LockLhsUponCompletion)
                lhsPixels = lhs.LockBitmap();
            else
                lhsPixels = lhs.rgbData;

            // An operand that is already locked supplies its live rgbData, including any edits not
            // yet written back.
            if (LockRhsUponCompletion)
                rhsPixels = rhs.LockBitmap();
            else
                rhsPixels = rhs.rgbData;

            //do the dang ol logical operator thing
            for (int i = 0; i < lhs.Bitmap.Size.Width * 
                lhs.Bitmap.Size.Height * 3; i++)
            {
                // Each byte is binarised at 127, so the XOR runs per channel; values of 127 and
                // above count as on.
                bool left = (lhsPixels[i] >= 127);
                bool right = (rhsPixels[i] >= 127);
                byte xor = ((left ^ right) == true) ? (byte)0xff : (byte)0x00;
                pixels[i] = xor;                                                                        
            }

            //if the bmp was originally unlocked, unlock it again
            if (LockLhsUponCompletion == true)
                lhs.UnlockBitmap();

            if (LockRhsUponCompletion == true)
                rhs.UnlockBitmap();

            //pixels are editted, so unlock the bitmap like it should be
            bmp.UnlockBitmap();
            // The returned bitmap is unlocked, so its pixels are already written back.
            return bmp;

        }

        /// <summary>
        /// Tests if a LockedBitmap is Locked or unlocked
        /// </summary>
        /// <returns>true if locked false otherwize</returns>
        public bool isLocked()
        {
            return Locked;
        }

        /// <summary>
        /// Returns a byte in the locked rgb byte array at a specified index
        /// </summary>
        /// <param name="x">x coordinte</param>
        /// <param name="y">y coordinate</param>
        /// <param name="c">color index for red, green, or blue</param>
        /// <returns></returns>
        public byte GetByte(int x, int y, int c)
        {
            // Only valid while locked. Index = (x + y * width) * 3 + c; at width 4, (1,2,c=0)
            // gives 27.
            return rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + c];
        }

        /// <summary>
        /// Gets the pixel value at the specified x and y.  The returned value is a 24bpp
        /// RGB value.  for example, 0xf58bf5 returns B (f5 is blue), 8b (green), f5 (red)
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <returns>24bpp RGB value</returns>
        public uint GetPixel(int x, int y)
        {
            // Reads the three bytes from low to high, in the same order SetPixel writes them.
            return ImageProcessing.RGB2UInt(rgbData[(x + y * this.bmpMySourceImage.Width) * 3],
                rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + 1], 
                rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + 2]);
        }

        /// <summary>
        /// Sets the value of a byte in the locked array.
        /// </summary>
        /// <param name="x">x coordinte</param>
        /// <param name="y">y coordinate</param>
        /// <param name="c">Color index for red, green blue</param>
        /// <param name="b">new byte value</param>
        public void SetByte(int x, int y, int c, byte b)
        {
            // No bounds check is done, and a wrong x can spill over into the next row.
            rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + c] = b;
        }

        /// <summary>
        /// Sets a pixel for the locked bitmap.
        /// </summary>
        /// <param name="x">x coordinate</param>
        /// <param name="y">y coordinate</param>
        /// <param name="p">Pixel to set the value as</param>
        public void SetPixel(int x, int y, uint p)
        {
            // The byte order from UInt2RGB must match what RGB2UInt in GetPixel expects.
            byte[] bytes = ImageProcessing.UInt2RGB(p);
            rgbData[(x + y * this.bmpMySourceImage.Width) * 3] = bytes[0];
            rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + 1] = bytes[1];
            rgbData[(x + y * this.bmpMySourceImage.Width) * 3 + 2] = bytes[2];
        }

        public byte[] GetRGBData()
        {
            // The array is handed out only while locked, so edits to it are still written back at
            // unlock.
            if (this.Locked == true)
                return rgbData;

            return null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the bitmap that is contained in the LockedBitmap class.
        /// Setting the bitmap(s) virgin until you access the LockedBits and unlock it.
        /// Also, you can set the bitmap using this property in your LockedBitmap.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                return bmpMySourceImage;
            }
            set
            {
                // Setting is ignored while the bitmap is locked, as SetBitmap does.
                SetBitmap(value);
            }
        }

        /// <summary>
        /// readonly property for returning a pointer to the RGB bytes of the locked bitmap
        /// </summary>
        public byte[] Pixels
        {
            get
            {
                // Unlike GetRGBData, this returns the array even when unlocked, and edits made
                // then are not written back.
                return this.rgbData;
            }
        }

        /// <summary>
        /// Says if your bitmap that you're dealing with is grayscale, or if it is fullscale
        /// color
        /// </summary>
        /// <returns>true if grayscaled, false if not</returns>
        public bool isGrayscale()
        {
            return Grayscaled;
        }

        /// <summary>
        /// Checks to see if your locked bitmap has been converted to extended grayscale
        /// </summary>
        /// <returns>true if extended grayscaled, false if not</returns>
        public bool isExtendedGrayscale()
        {
            return ExtendedGrayscale;
        }

        /// <summary>
        /// Checks weather or not your bitmap has been converted to black and white mode
        /// </summary>
        /// <returns>ture if bitmap is black and white, false if not</returns>
        public bool isBlackAndWhite()
        {
            return BlackAndWhite;
        }

        #endregion

    }
}
