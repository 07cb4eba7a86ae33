using System;
using System.Drawing;
using System.Text;
using ImageProcessing;

namespace BarcodeParser
{
    /// <summary>
    /// The 10x10 pattern of a barcode. The corner cells are orientation marks: (0,0), (0,9) and
    /// (9,9) black, (9,0) white. The other 96 cells, in row order, carry the text at 8 bits a
    /// character, most significant bit first, black = 1; cells left over are white.
    /// </summary>
    public class Barcode
    {
        private const int Size = 10;
        private const int Capacity = (Size * Size - 4) / 8;

        private string _text;

        public Barcode(string text)
        {
            if (text.Length > Capacity)
                throw new ArgumentException("The text is " + text.Length + " characters long; a barcode holds " + Capacity + ".");
            _text = text;
        }

        /// <summary>
        /// Reads a 10x10 grid as GeometricalGrid.Bitmap gives it: 0 is black, anything else white.
        /// A grid without the orientation marks is refused.
        /// </summary>
        public Barcode(Bitmap grid)
        {
            LockedBitmap lb = new LockedBitmap(grid);
            lb.LockBitmap();
            StringBuilder text = new StringBuilder();
            int bits = 0, value = 0;
            for (int y = 0; y < Size; y++)
            {
                for (int x = 0; x < Size; x++)
                {
                    bool black = lb.GetPixel(x, y) == 0;
                    if (IsCorner(x, y))
                    {
                        if (black != IsBlackMark(x, y))
                            throw new ArgumentException("The grid's corner cells are not a barcode's orientation marks.");
                        continue;
                    }
                    value = (value << 1) | (black ? 1 : 0);
                    if (++bits % 8 == 0)
                    {
                        // All-white characters are the cells left over after the text.
                        if (value != 0)
                            text.Append((char)value);
                        value = 0;
                    }
                }
            }
            lb.UnlockBitmap();
            _text = text.ToString();
        }

        private static bool IsCorner(int x, int y)
        {
            return (x == 0 || x == Size - 1) && (y == 0 || y == Size - 1);
        }

        private static bool IsBlackMark(int x, int y)
        {
            return !(x == Size - 1 && y == 0);
        }

        /// <summary>
        /// The pattern as a 10x10 bitmap, black cells 0 and white cells 0xFFFFFF.
        /// </summary>
        public Bitmap GetBitmap()
        {
            LockedBitmap lb = new LockedBitmap(new Bitmap(Size, Size));
            lb.LockBitmap();
            int bit = 0;
            for (int y = 0; y < Size; y++)
            {
                for (int x = 0; x < Size; x++)
                {
                    bool black;
                    if (IsCorner(x, y))
                        black = IsBlackMark(x, y);
                    else
                    {
                        int c = bit / 8;
                        black = c < _text.Length && ((_text[c] >> (7 - bit % 8)) & 1) == 1;
                        bit++;
                    }
                    lb.SetPixel(x, y, black ? 0u : 0xFFFFFFu);
                }
            }
            lb.UnlockBitmap();
            return lb.Bitmap;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
