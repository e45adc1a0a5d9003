/*
 * Fills a three-frame statistics buffer with 4x3 frames, two given as double lists and one as
 * uint, and prints the per-pixel average and standard deviation. It prints them once for the whole
 * frame and again after narrowing the region of interest to 2 by 1.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            // three 4x3 distance frames
            Statistics stat = new Statistics(3);
            stat.AddElementRingBuffering(new List<double> { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21 }, 4, 3);
            stat.AddElementRingBuffering(new List<double> { 12, 11, 14, 13, 16, 15, 18, 17, 20, 19, 22, 21 }, 4, 3);
            stat.AddElementRingBuffering(new List<uint> { 11, 14, 13, 16, 15, 18, 17, 20, 19, 22, 21, 24 }, 4, 3);

            List<double> avg = stat.GetAverage();
            Console.WriteLine("full frame average:   " + string.Join(" ", avg));
            // The deviation is computed from the average just taken from the same buffer, so the
            // two lists line up pixel by pixel.
            Console.WriteLine("full frame deviation: " + string.Join(" ", stat.GetStdDeviation(avg)));

            stat.XresRoi = 2;
            stat.YresRoi = 1;
            // The average is taken again after changing the ROI, because the deviation below needs
            // an average over the same window.
            avg = stat.GetAverage();
            Console.WriteLine("2x1 ROI average:      " + string.Join(" ", avg));
            Console.WriteLine("2x1 ROI deviation:    " + string.Join(" ", stat.GetStdDeviation(avg)));
        }
    }
}
