/* Stand-in for the two Kernel32.dll calls that pTimer makes (Windows only): a real monotonic
   counter in nanoseconds and its frequency. Mono loads it through ImageProcessing.dll.config. */
#include <time.h>

int QueryPerformanceCounter(long long *count)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *count = (long long)t.tv_sec * 1000000000LL + t.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(long long *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}
