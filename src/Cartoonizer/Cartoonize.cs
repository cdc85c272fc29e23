/*
 * Turns a bitmap into a cartoon-style image in three passes: a 3x3 box blur of the source, an edge
 * filter on the blurred result, then a per-pixel merge. The merge paints strong edges and dark
 * source pixels black and keeps the blurred colour elsewhere. Both filter passes use one shared
 * Convolution whose kernel is swapped before each run, and the blur goes into a bitmap cached
 * between calls. MainPage.stopRunning is checked after each filter pass and after each row of the
 * merge, so a run can end early with false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Cartoonizer
{
    public static class Cartoonize
    {
        /// <summary>
        /// Reused across calls while the source size stays the same; a new one is made only when
        /// the width or height differs.
        /// </summary>
        static WriteableBitmap blurredBmp = null;
        static Convolution conv = new Convolution(null);
        static int[][] blurKernel = new int[][] {
            new int[] { 1, 1, 1 },
            new int[] { 1, 1, 1 },
            new int[] { 1, 1, 1 } };
        /// <summary>
        /// The weights sum to zero, so Convolution leaves the sum undivided. Eight neighbours of
        /// 100 around a centre of 100 give 800 - 800 = 0, a centre darker than its neighbours gives
        /// a positive value, and a brighter centre gives a negative value that is clamped to 0.
        /// </summary>
        static int[][] edgeKernel = new int[][] {
            new int[] { 1, 1, 1 },
            new int[] { 1, -8, 1 },
            new int[] { 1, 1, 1 } };

        internal static bool Execute(WriteableBitmap sourceBmp, 
            WriteableBitmap destBmp, int darkMaxLevel, int edgeLevel)
        {
            if (blurredBmp == null || sourceBmp.PixelWidth != blurredBmp.PixelWidth ||
                sourceBmp.PixelHeight != blurredBmp.PixelHeight)
                blurredBmp = new WriteableBitmap(
                    sourceBmp.PixelWidth,
                    sourceBmp.PixelHeight);

            int width = sourceBmp.PixelWidth;
            int height = sourceBmp.PixelHeight;

            int[] sourcePixels = sourceBmp.Pixels;
            int[] destPixels = destBmp.Pixels;
            int[] blurredPixels = blurredBmp.Pixels;

            conv.kernel = blurKernel;
            conv.Execute(sourceBmp, sourcePixels, blurredBmp, blurredPixels);
            if (MainPage.stopRunning)
                return false;

            conv.kernel = edgeKernel;
            conv.Execute(blurredBmp, blurredPixels, destBmp, destPixels);
            if (MainPage.stopRunning)
                return false;

            int s = -1;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    s++;
                    // Border pixels keep what the edge pass copied there, which is the blurred
                    // copy's border, itself copied unchanged from the source.
                    if (j == 0 || j == sourceBmp.PixelWidth - 1 ||
                        i == 0 || i == sourceBmp.PixelHeight - 1)
                        continue;

                    int r = 0;
                    int g = 0;
                    int b = 0;

                    int edge = destPixels[s];
                    r = (edge >> 16) & 0xff;
                    g = (edge >> 8) & 0xff;
                    b = edge & 0xff;

                    // A weak edge on all three channels lets the pixel through to the darkness
                    // test: with edgeLevel 20, an edge of (10, 12, 5) passes, but (30, 0, 0) goes
                    // to the else branch and becomes opaque black.
                    if (r < edgeLevel && g < edgeLevel && b < edgeLevel)
                    {
                        int source = sourcePixels[s];
                        r = (source >> 16) & 0xff;
                        g = (source >> 8) & 0xff;
                        b = source & 0xff;

                        if (r < darkMaxLevel && g < darkMaxLevel && b < darkMaxLevel)
                        {
                            destPixels[s] = unchecked((int)0xff000000);
                        }
                        else
                        {
                            destPixels[s] = blurredPixels[s];
                        }
                    }
                    else
                    {
                        destPixels[s] = unchecked((int)0xff000000);
                    }
                }
                if (MainPage.stopRunning)
                    return false;
            }

            return true;
        }
    }
}
