namespace ImageProcessing
{
    /// <summary>
    /// A Width x Height grid of weights, stored row by row at x + y * Width.
    /// </summary>
    public class ConvolutionMask
    {
        public int Width;
        public int Height;
        public float[] Mask;

        public ConvolutionMask(int width, int height)
            : this(width, height, new float[width * height])
        {
        }

        public ConvolutionMask(int width, int height, float[] mask)
        {
            Width = width;
            Height = height;
            Mask = mask;
        }
    }
}
