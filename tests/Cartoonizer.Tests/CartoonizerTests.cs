/*
 * Runs the app through Phone.Program.Main with scripted console lines, one input a line, and
 * checks the printed screen, the cartoon's pixels and the files written to Pictures. The last two
 * tests call Cartoonize.Execute and Convolution directly on small bitmaps. Each test draws its own
 * photo and saves it as a JPEG in a fresh temporary folder. Cartoon reads the picture of whichever
 * App was built last, so it belongs to the most recent Run.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using SkiaSharp;
using Xunit;

namespace Cartoonizer.Tests
{
    // One class: the app, the phone's console and the timers are statics, not to be shared across threads.
    public class CartoonizerTests
    {
        /// <summary>
        /// Opaque black, the same int as Gray(0); cartoon pixels are compared against it to find or
        /// count lines.
        /// </summary>
        private const int Black = unchecked((int)0xff000000);
        private readonly string photo;

        public CartoonizerTests()
        {
            // The folder becomes the current directory, so relative paths such as large.jpg and
            // the Pictures folder that MediaLibrary writes land in it.
            string folder = Directory.CreateTempSubdirectory("cartoonizer").FullName;
            Directory.SetCurrentDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);

            // Grey on the left, white on the right, a dark square in the white.
            WriteableBitmap bitmap = new WriteableBitmap(350, 350);
            // i is the row and j the column. Rows 40 to 99 at columns 240 to 299 are level 20; the
            // rest is 128 left of column 176 and 255 from it. The only strong edges are the
            // square's outline and the grey/white border at column 176.
            for (int i = 0; i < 350; i++)
                for (int j = 0; j < 350; j++)
                    bitmap.Pixels[i * 350 + j] = i >= 40 && i < 100 && j >= 240 && j < 300 ? Gray(20) : Gray(j < 176 ? 128 : 255);
            photo = Path.Combine(folder, "photo.jpg");
            using (FileStream file = File.Create(photo))
            {
                bitmap.SaveJpeg(file, 350, 350, 0, 100);
            }
        }

        /// <summary>
        /// Opaque grey with all three channels at level; for example, Gray(128) gives 0xff808080.
        /// </summary>
        private static int Gray(int level)
        {
            return unchecked((int)0xff000000) | level << 16 | level << 8 | level;
        }

        /// <summary>
        /// Each call builds a new App, whose constructor replaces Application.Current. Main must
        /// return 0, so the script has to end, or leave by Back, without an unhandled exception.
        /// </summary>
        private static string Run(string input)
        {
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            Assert.Equal(0, Phone.Program.Main());
            return output.ToString();
        }

        private static int[] Cartoon
        {
            get { return ((WriteableBitmap)((MainPage)((App)Application.Current).RootFrame.Content).Photo.Source).Pixels; }
        }

        [Fact]
        public void StartShowsThePageWithSlidersAt50PanelsHiddenAndTheAdBanner()
        {
            // Collapsed canvases are left out of the screen listing, so the panel names are absent
            // while they are hidden.
            string screen = Run("screen\n");

            Assert.Contains("Slider BlacknessSlider 50\n", screen);
            Assert.Contains("Slider EdgeSlider 50\n", screen);
            Assert.Contains("AdControl adControl\n", screen);
            Assert.DoesNotContain("SaveCanvas", screen);
            Assert.DoesNotContain("InfoCanvas", screen);
        }

        [Fact]
        public void ChosenPhotoBecomesACartoonBlackWhereDarkOrOnAStrongEdge()
        {
            // The line after the tap answers the photo chooser with the photo's path.
            Assert.Contains("Image Photo picture 350 x 350", Run("tap PhotoButton\n" + photo + "\nscreen\n"));

            // Row 70, column 270 lies inside the dark square, and row 200, columns 170 to 179
            // straddle the border at 176. Row 200, column 50 is flat grey and row 300, column 320
            // flat white.
            Assert.Equal(Black, Cartoon[70 * 350 + 270]);
            Assert.Contains(Black, Cartoon.Skip(200 * 350 + 170).Take(10));
            Assert.NotEqual(Black, Cartoon[200 * 350 + 50]);
            Assert.NotEqual(Black, Cartoon[300 * 350 + 320]);

            // A photo larger than 350 x 350 is cartooned at its own size.
            WriteableBitmap large = new WriteableBitmap(0, 0);
            using (FileStream file = File.OpenRead(photo))
            {
                large.LoadJpeg(file);
            }
            using (FileStream file = File.Create("large.jpg"))
            {
                // Scaled to 700 x 525, twice as wide and 1.5 times as tall, so row 105, column 540
                // maps back to row 70, column 270 in the dark square.
                large.SaveJpeg(file, 700, 525, 0, 100);
            }
            Assert.Contains("Image Photo picture 700 x 525", Run("tap PhotoButton\nlarge.jpg\nscreen\n"));
            Assert.Equal(Black, Cartoon[105 * 700 + 540]);
        }

        [Fact]
        public void CancelledChooserAndSaveWithoutAPhotoChangeNothing()
        {
            // The empty second line cancels the photo chooser, which leaves no picture to save.
            string screen = Run("tap PhotoButton\n\ntap SaveButton\nscreen\n");

            Assert.Contains("Image Photo no picture\n", screen);
            Assert.DoesNotContain("SaveCanvas", screen);
        }

        [Fact]
        public void HigherBlacknessGivesMoreBlackAfterTheTimerTicks()
        {
            Run("tap PhotoButton\n" + photo + "\n");
            int before = Cartoon.Count(p => p == Black);

            // Slider.Value clamps 200 to the slider's range. The slide's effect shows because Main
            // runs due timers after each input.
            Run("tap PhotoButton\n" + photo + "\nslide BlacknessSlider 200\n");

            // More than 300 x 150 = 45000 extra black pixels are required, not merely a few.
            Assert.True(Cartoon.Count(p => p == Black) > before + 300 * 150);
        }

        [Fact]
        public void SaveWritesTheTypedNameAtItsQualityAndAnEmptyNameAsCartoonized()
        {
            // In the second save, Split leaves an empty third word, so the name is empty and the
            // file is written as Cartoonized.jpg at quality 100, against Mine.jpg at 10.
            string output = Run("tap PhotoButton\n" + photo + "\n" +
                "tap SaveButton\ntype FilenameTextBox Mine.jpg\nslide QualitySlider 10\ntap SaveSaveButton\n" +
                "tap SaveButton\ntype FilenameTextBox \nslide QualitySlider 100\ntap SaveSaveButton\n" +
                "tap SaveButton\ntap SaveCancelButton\nscreen\n");

            using (SKBitmap saved = SKBitmap.Decode("Pictures/Mine.jpg"))
            {
                Assert.Equal(350, saved.Width);
            }
            // The same picture at the lower quality must give the smaller JPEG.
            Assert.True(new FileInfo("Pictures/Mine.jpg").Length < new FileInfo("Pictures/Cartoonized.jpg").Length);
            Assert.Contains("Message box \"Save\": You picture has been saved!", output);
            // Only the last screen, shown after SaveCancelButton, is checked for the hidden panel.
            Assert.DoesNotContain("SaveCanvas", output.Substring(output.LastIndexOf("MainPage")));
        }

        [Fact]
        public void InfoShowsThePanelWebsiteOpensTheBrowserAndCloseHidesIt()
        {
            string output = Run("tap InfoButton\nscreen\ntap WebsiteButton\nscreen\ntap InfoButton\ntap InfoCancelButton\nscreen\n");
            // Each screen starts with the page's own line, MainPage, so screens[0] is the text
            // before the first screen and screens[1] to screens[3] are the three screens in order.
            string[] screens = output.Split("MainPage\n");

            Assert.Contains("Button WebsiteButton \"Website\"", screens[1]);
            Assert.Contains("Browser opens http://www.photo-studio.example\n", output);
            // After WebsiteButton the panel is hidden as well as the browser being opened.
            Assert.DoesNotContain("InfoCanvas", screens[2] + screens[3]);
        }

        [Fact]
        public void BackClosesAnOpenPanelElseLeavesTheApp()
        {
            // The first Back closes the save panel, the second the info panel, and the third
            // leaves the app, so Main stops reading and the final screen input is never run.
            string[] screens = Run("tap PhotoButton\n" + photo + "\ntap SaveButton\nback\nscreen\n" +
                "tap InfoButton\nback\nscreen\nback\nscreen\n").Split("MainPage\n");

            // Two screens plus the text before the first give three parts.
            Assert.Equal(3, screens.Length);
            Assert.DoesNotContain("SaveCanvas", screens[1]);
            Assert.DoesNotContain("InfoCanvas", screens[2]);
        }

        [Fact]
        public void CartoonizeBlackensDarkAndEdgePixelsBlursLightOnesAndKeepsTheBorder()
        {
            // A light field (200) with a dark block (10), a grey band (60) on the right and a lighter strip (230) below.
            WriteableBitmap source = new WriteableBitmap(12, 12);
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                    source.Pixels[i * 12 + j] = Gray(i >= 2 && i <= 4 && j >= 2 && j <= 4 ? 10 : j >= 8 ? 60 : i >= 8 && j <= 4 ? 230 : 200);
            // A coloured corner pixel shows whether the border is copied unchanged.
            source.Pixels[0] = unchecked((int)0xff102030);
            WriteableBitmap dest = new WriteableBitmap(12, 12);

            Assert.True(Cartoonize.Execute(source, dest, 50, 50));

            Assert.Equal(Black, dest.Pixels[3 * 12 + 3]);
            Assert.Equal(Black, dest.Pixels[6 * 12 + 9]);
            // Around row 7, column 2, rows 6 and 7 are 200 and row 8 is 230: six 200s and three
            // 230s average (1200 + 690) / 9 = 210.
            Assert.Equal(Gray(210), dest.Pixels[7 * 12 + 2]);
            Assert.Equal(unchecked((int)0xff102030), dest.Pixels[0]);
        }

        [Fact]
        public void ConvolutionDividesByANonZeroWeightSumOnlyAndClampsTo0Through255()
        {
            int[][] ones = { new[] { 1, 1, 1 }, new[] { 1, 1, 1 }, new[] { 1, 1, 1 } };
            int[][] edge = { new[] { 1, 1, 1 }, new[] { 1, -8, 1 }, new[] { 1, 1, 1 } };
            // Builds a 3 x 3 grey bitmap with inner at the centre and outer on the other eight,
            // and returns the centre of the result.
            Func<int[][], int, int, int> centre = (kernel, inner, outer) =>
            {
                WriteableBitmap source = new WriteableBitmap(3, 3);
                WriteableBitmap dest = new WriteableBitmap(3, 3);
                for (int k = 0; k < 9; k++)
                    source.Pixels[k] = Gray(k == 4 ? inner : outer);
                new Convolution(kernel).Execute(source, source.Pixels, dest, dest.Pixels);
                return dest.Pixels[4];
            };

            // The ones kernel sums to 9, so 8 x 90 / 9 = 80. The edge kernel sums to 0 and is not
            // divided: 8 x 20 - 8 x 10 = 80, 8 x 0 - 8 x 100 = -800 clamps to 0, and 8 x 100 = 800
            // clamps to 255.
            Assert.Equal(Gray(80), centre(ones, 0, 90));
            Assert.Equal(Gray(80), centre(edge, 10, 20));
            Assert.Equal(Gray(0), centre(edge, 100, 0));
            Assert.Equal(Gray(255), centre(edge, 0, 100));
        }
    }
}
