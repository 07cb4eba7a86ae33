/*
 * Measures elapsed seconds with the Windows high-resolution performance counter. The frequency is
 * read once in the constructor, Start records the counter, and Elapsed divides the tick difference
 * by the frequency.
 */
using System.Runtime.InteropServices;

namespace ImageProcessing
{
    public class pTimer
    {
        [DllImport("Kernel32.dll")]

        private static extern bool QueryPerformanceCounter(
            out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]

        private static extern bool QueryPerformanceFrequency(
            out long lpFrequency);

        private long lMyFrequency;
        private long lMyStart;
        private long lMyStop;

        public pTimer()
        {
            this.lMyStart = 0;
            this.lMyStop = 0;

            QueryPerformanceFrequency(out this.lMyFrequency);
        }

        public void Start()
        {
            QueryPerformanceCounter(out this.lMyStart);
        }

        public double Elapsed()
        {
            // Returns 0 until Start has been called.
            if (this.lMyStart == 0)
                return 0;

            QueryPerformanceCounter(out this.lMyStop);
            // Example: 5,000,000 ticks at 10,000,000 per second gives 0.5. Start is not reset, so
            // repeated calls measure from the same start.
            return (double)(this.lMyStop - this.lMyStart) / (double)this.lMyFrequency;
        }
    }
}
