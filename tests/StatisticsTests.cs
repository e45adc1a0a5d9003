/*
 * xUnit tests that fix how Statistics behaves. They cover filling with AddElement versus ring
 * buffering, per-pixel average and deviation over the whole frame or a centred ROI, and what
 * happens when frame sizes don't match. They also cover Reset and shrinking MaxSize.
 */
using System.Collections.Generic;
using Xunit;

namespace GalriRa.Tests
{
    public class StatisticsTests
    {
        /// <summary>
        /// Each value becomes its own 1x1 frame, so the buffer receives one frame per value, oldest
        /// first.
        /// </summary>
        static Statistics RingBuffered(int size, params double[] pixels)
        {
            Statistics stat = new Statistics(size);
            foreach (double p in pixels)
            {
                stat.AddElementRingBuffering(new List<double> { p }, 1, 1);
            }
            return stat;
        }

        [Fact]
        public void AddElementStopsAtMaxSizeAndRefusesOversizedFrames()
        {
            Statistics stat = new Statistics(2);
            // Three values don't fit a 1x2 frame, so the test expects the frame to be refused and
            // FillSize to stay 0.
            stat.AddElement(new List<double> { 1, 2, 3 }, 1, 2);
            Assert.Equal(0, stat.FillSize);

            stat.AddElement(new List<double> { 1, 2 }, 1, 2);
            stat.AddElement(new List<uint> { 3, 4 }, 1, 2);
            // The buffer is already full at two frames, so this frame is expected to be dropped.
            // The average stays that of {1,2} and {3,4}, which is {2,3}.
            stat.AddElement(new List<double> { 100, 100 }, 1, 2);
            Assert.Equal(2, stat.FillSize);
            Assert.Equal(new List<double> { 2, 3 }, stat.GetAverage());
        }

        [Fact]
        public void AddElementRingBufferingKeepsNewestFrames()
        {
            Statistics stat = new Statistics(2);
            stat.AddElementRingBuffering(new List<double> { 1, 2 }, 1, 2);
            stat.AddElementRingBuffering(new List<uint> { 3, 4 }, 1, 2);
            // This third frame is expected to push out {1,2}, leaving {3,4} and {5,6} with average
            // {4,5}.
            stat.AddElementRingBuffering(new List<double> { 5, 6 }, 1, 2);
            Assert.Equal(2, stat.FillSize);
            Assert.Equal(new List<double> { 4, 5 }, stat.GetAverage());
        }

        [Fact]
        public void WholeFrameAverageAndDeviationPerPixel()
        {
            Statistics stat = new Statistics(3);
            stat.AddElement(new List<double> { 1, 2 }, 2, 1);
            stat.AddElement(new List<double> { 3, 6 }, 2, 1);
            List<double> avg = stat.GetAverage();
            Assert.Equal(new List<double> { 2, 4 }, avg);
            // Pixel 0 holds 1 and 3, mean 2, each off by 1, giving 1. Pixel 1 holds 2 and 6, mean
            // 4, giving 2. This matches dividing by the frame count, not count minus one.
            Assert.Equal(new List<double> { 1, 2 }, stat.GetStdDeviation(avg));

            // The length of this frame doesn't match 2x1, and the test expects both results to
            // come back empty afterwards.
            stat.AddElement(new List<double> { 1 }, 2, 1);
            Assert.Empty(stat.GetAverage());
            Assert.Empty(stat.GetStdDeviation(avg));
        }

        [Fact]
        public void RoiStatisticsUseCentredWindow()
        {
            List<double> frame = new List<double>();
            List<double> tripled = new List<double>();
            for (int i = 0; i < 16; i++)
            {
                frame.Add(i);
                tripled.Add(3 * i);
            }

            Statistics stat = new Statistics(3);
            stat.XresRoi = 2;
            stat.YresRoi = 2;
            stat.AddElement(frame, 4, 4);
            stat.AddElement(tripled, 4, 4);

            // centred 2x2 window of a 4x4 frame holds pixels 5, 6, 9, 10; returned column by column
            List<double> avg = stat.GetAverage();
            // Pixel 5 and 15 average to 10, pixel 9 and 27 to 18, pixel 6 and 18 to 12, and pixel
            // 10 and 30 to 20. Each deviation is half the gap, for example (15-5)/2 = 5.
            Assert.Equal(new List<double> { 10, 18, 12, 20 }, avg);
            Assert.Equal(new List<double> { 5, 9, 6, 10 }, stat.GetStdDeviation(avg));

            // A 2x1 frame mixed with the 4x4 frames is expected to empty both results.
            stat.AddElement(new List<double> { 1, 2 }, 2, 1);
            Assert.Empty(stat.GetAverage());
            Assert.Empty(stat.GetStdDeviation(avg));
        }

        [Fact]
        public void ResetEmptiesBuffer()
        {
            Statistics stat = RingBuffered(3, 1, 2);
            stat.Reset();
            Assert.Equal(0, stat.FillSize);
            Assert.Empty(stat.GetAverage());
        }

        [Fact]
        public void ShrinkingMaxSizeKeepsNewestFrames()
        {
            // Setting MaxSize to its current value is expected to keep all five frames.
            Statistics stat = RingBuffered(5, 1, 2, 3, 4, 5);
            stat.MaxSize = 5;
            Assert.Equal(5, stat.FillSize);

            // Shrinking to 3 is expected to keep the newest frames 3, 4 and 5, whose average is 4.
            stat.MaxSize = 3;
            Assert.Equal(3, stat.FillSize);
            Assert.Equal(new List<double> { 4 }, stat.GetAverage());
        }
    }
}
