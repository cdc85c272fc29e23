/*
 * Applies a 3x3 kernel to a pixel array packed as alpha, red, green, blue and laid out row by row,
 * writing opaque results to a second array. The kernel is flattened once into nine weights that
 * line up with nine index offsets around the current pixel. The sum of the weights is used as the
 * divisor unless it is zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Cartoonizer
{
    public class Convolution
    {
        internal int[][] kernel;

        internal Convolution(int[][] kernel)
        {
            this.kernel = kernel;
        }

        internal void Execute(WriteableBitmap sourceBmp, int[] sourcePixels, 
            WriteableBitmap destBmp, int[] destPixels)
        {
            int width = sourceBmp.PixelWidth;
            int height = sourceBmp.PixelHeight;
            // The divisor is 9 for an all-ones kernel, which makes the result the average of the
            // 3x3 block, and 0 for a kernel that sums to zero.
            int weights = 0;
            for (int i = -1; i <= 1; i++)
                for (int j = -1; j <= 1; j++)
                    weights += kernel[i + 1][j + 1];

            // These are offsets into the flat array for the neighbours, in the same row-major
            // order as kern; -width is the pixel above and +width the one below.
            int[] toTest = new int[] { -width - 1, -width, -width + 1, -1, 0, 1, width - 1, width, width + 1 };
            int[] kern = new int[] {
                kernel[0][0], kernel[0][1], kernel[0][2],
                kernel[1][0], kernel[1][1], kernel[1][2],
                kernel[2][0], kernel[2][1], kernel[2][2] };

            int s = -1;
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    s++;
                    int sourcePixel = sourcePixels[s];

                    // ignore pixels along the edge since they aren't
                    // surrounded all the way around
                    if (j == 0 || j == sourceBmp.PixelWidth - 1 ||
                        i == 0 || i == sourceBmp.PixelHeight - 1)
                    {
                        destPixels[s] = sourcePixel;
                        continue;
                    }

                    int r = 0, g = 0, b = 0;
                    for (int k = 0; k < 9; k++)
                    {
                        int pixel = sourcePixels[s + toTest[k]];
                        int n = kern[k];
                        r += ((pixel >> 16) & 0xFF) * n;
                        g += ((pixel >> 8) & 0xFF) * n;
                        b += (pixel & 0xFF) * n;
                    }
                    if (weights != 0)
                    {
                        r /= weights;
                        g /= weights;
                        b /= weights;
                    }

                    // Sums can fall outside 0..255 when weights are negative or not normalised, so
                    // each channel is clamped before it is repacked with alpha 0xff; the input
                    // alpha is dropped.
                    r = Math.Max(0, Math.Min(255, r));
                    g = Math.Max(0, Math.Min(255, g));
                    b = Math.Max(0, Math.Min(255, b));
                    
                    destPixels[s] = (int)(
                        0xff000000 +
                        (r << 16) +
                        (g << 8) +
                        (b));
                }
            }
        }
    }
}
