// Stand-in for the Windows Phone 7 SDK: bitmaps and JPEG, handed to SkiaSharp.
using System;
using System.IO;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace System.Windows.Media
{
    public class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class WriteableBitmap : ImageSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public int PixelWidth { get; internal set; }

        public int PixelHeight { get; internal set; }

        // One 0xAARRGGBB int a pixel, row by row.
        public int[] Pixels { get; internal set; }

        internal static SKImageInfo Info(int width, int height)
        {
            return new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Premul);
        }

        internal void Encode(Stream stream, int width, int height, SKEncodedImageFormat format, int quality)
        {
            using (SKBitmap bitmap = new SKBitmap(Info(PixelWidth, PixelHeight)))
            {
                Marshal.Copy(Pixels, 0, bitmap.GetPixels(), Pixels.Length);
                using (SKBitmap sized = bitmap.Resize(Info(width, height), new SKSamplingOptions(SKFilterMode.Linear)))
                {
                    sized.Encode(stream, format, quality);
                }
            }
        }
    }

    public static class Extensions
    {
        // Decodes the JPEG into the bitmap, which takes the JPEG's size, as on the phone.
        public static void LoadJpeg(this WriteableBitmap bitmap, Stream source)
        {
            using (SKBitmap decoded = SKBitmap.Decode(source) ?? throw new ArgumentException("not a picture", "source"))
            using (SKBitmap sized = decoded.Copy(SKColorType.Bgra8888))
            {
                bitmap.PixelWidth = sized.Width;
                bitmap.PixelHeight = sized.Height;
                bitmap.Pixels = new int[sized.Width * sized.Height];
                Marshal.Copy(sized.GetPixels(), bitmap.Pixels, 0, bitmap.Pixels.Length);
            }
        }

        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            bitmap.Encode(targetStream, targetWidth, targetHeight, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}

// Only named by the app's using lines; a namespace reaches another assembly through a type in it.
namespace System.Windows.Ink
{
    internal class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    internal class Storyboard
    {
    }
}
