// Stand-in for Managed DirectX's Sprite, Font and Texture: only the members the project calls,
// drawing with System.Drawing into the device's frame.
using System;
using System.Drawing;

namespace Microsoft.DirectX.Direct3D
{
    [Flags]
    public enum SpriteFlags { AlphaBlend = 0x10, SortTexture = 0x40 }

    public class Texture
    {
        internal Bitmap Bitmap;

        public static Texture FromBitmap(Device device, Bitmap image, Usage usage, Pool pool)
        {
            return new Texture { Bitmap = new Bitmap(image) };
        }
    }

    public class Sprite
    {
        private Device _device;

        public Sprite(Device device)
        {
            _device = device;
        }

        public void Begin(SpriteFlags flags)
        {
        }

        public void End()
        {
        }

        /// <summary>
        /// Draws the source rectangle of the texture (all of it when empty) into the destination
        /// rectangle moved by position.
        /// </summary>
        public void Draw2D(Texture srcTexture, Rectangle srcRectangle, Rectangle destinationRectangle, Point position, Color color)
        {
            if (srcRectangle.IsEmpty)
                srcRectangle = new Rectangle(Point.Empty, srcTexture.Bitmap.Size);
            destinationRectangle.Offset(position);
            _device.Graphics.DrawImage(srcTexture.Bitmap, destinationRectangle, srcRectangle, GraphicsUnit.Pixel);
        }

        public void Dispose()
        {
        }
    }

    public class Font
    {
        private Device _device;
        private System.Drawing.Font _font;

        public Font(Device device, System.Drawing.Font font)
        {
            _device = device;
            _font = font;
        }

        public void DrawText(Sprite sprite, string text, Point pos, Color color)
        {
            using (Brush brush = new SolidBrush(color))
                _device.Graphics.DrawString(text, _font, brush, pos);
        }

        public void Dispose()
        {
            _font.Dispose();
        }
    }
}
