/*
 * Contract for the detectors and filters: one Convolve method taking a mask and a point.
 */
using System.Drawing;

namespace ImageProcessing
{
    public interface ConvolutionFunction
    {
        void Convolve(ConvolutionMask result, Point pos);
    }
}
