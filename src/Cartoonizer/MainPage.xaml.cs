/*
 * Lets the user pick or take a photo, shows a cartoon version of it, and saves that version to the
 * phone's picture library. The chosen photo is copied into isolated storage as master.jpg and
 * decoded into sourceBmp. The preview is recomputed into destBmp from the two sliders, with slider
 * changes batched by a short timer. Saving decodes master.jpg again into fresh bitmaps and runs
 * the cartoon filter with the current slider values before writing the JPEG. Two overlay canvases,
 * one for saving and one for info, are shown and hidden by the buttons and by the back key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Threading;
using System.Threading;

namespace Cartoonizer
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        private WriteableBitmap sourceBmp;
        private WriteableBitmap destBmp;
        private Thread thread;
        /// <summary>
        /// Cartoonize.Execute checks this between passes and rows; when it is true a run returns
        /// false and BackgroundWorker leaves the shown image unchanged.
        /// </summary>
        internal static bool stopRunning = false;

        /// <summary>
        /// Slider snapshots passed to Cartoonize.Execute as the darkness and edge thresholds.
        /// </summary>
        private int blacknessValue;
        private int edgeValue;
        
        private PhotoChooserTask task;
        private DispatcherTimer calculateTimer;

        public MainPage()
        {
            InitializeComponent();

            task = new PhotoChooserTask();
            task.ShowCamera = true;
            task.Completed += new EventHandler<PhotoResult>(task_Completed);
        }

        private void PhotoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An InvalidOperationException from Show is ignored, leaving the page as it was.
                task.Show();
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void task_Completed(object sender, PhotoResult e)
        {
            if (e.TaskResult != TaskResult.OK)
                return;

            // The chosen stream is copied in 8192-byte chunks until Read returns 0, so the photo
            // stays available to the save path after this handler ends.
            using (Stream stream = e.ChosenPhoto)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream file = store.CreateFile("master.jpg"))
                    {
                        byte[] data = new byte[8192];
                        int n = stream.Read(data, 0, data.Length);
                        while (n > 0)
                        {
                            file.Write(data, 0, n);
                            n = stream.Read(data, 0, data.Length);
                        }
                    }
                }
            }

            sourceBmp = new WriteableBitmap(350, 350);

            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream file = store.OpenFile("master.jpg", FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    sourceBmp.LoadJpeg(file);
                }
            }
            // destBmp is sized from sourceBmp after the JPEG is decoded, so the two always match
            // for the pixel loops in Cartoonize.
            destBmp = new WriteableBitmap(sourceBmp.PixelWidth, sourceBmp.PixelHeight);

            Recalculate();
        }

        private void Recalculate()
        {
            // Returns without doing anything while the slider is not yet assigned or no photo has
            // been loaded, so slider events before a pick have no effect.
            if (BlacknessSlider == null || sourceBmp == null)
                return;
            blacknessValue = (int)BlacknessSlider.Value;
            edgeValue = (int)EdgeSlider.Value;

            BackgroundWorker();
        }

        private void BackgroundWorker()
        {
            try
            {
                // Runs the filter on the calling thread; the result is shown only when the run
                // finished, and thread is cleared either way.
                if (!Cartoonize.Execute(sourceBmp, destBmp, blacknessValue, edgeValue))
                    return;
                Photo.Source = destBmp;
            }
            finally
            {
                thread = null;
            }
        }

        private void RecalculateAsync()
        {
            // The timer is created once, and it is started only when it is idle, so a burst of
            // slider changes within 50 ms leads to a single Recalculate.
            if (calculateTimer == null)
            {
                calculateTimer = new DispatcherTimer();
                calculateTimer.Interval = new TimeSpan(50 * TimeSpan.TicksPerMillisecond);
                calculateTimer.Tick += new EventHandler(calculateTimer_Tick);
            }

            if (!calculateTimer.IsEnabled)
                calculateTimer.Start();
        }

        private void calculateTimer_Tick(object sender, EventArgs e)
        {
            Recalculate();
            // Stopping after the recalculation makes each tick a one-shot; the next slider change
            // starts the timer again.
            calculateTimer.Stop();
        }

        private void BlacknessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RecalculateAsync();
        }

        private void EdgeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RecalculateAsync();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (BlacknessSlider == null || sourceBmp == null)
                return;

            FilenameTextBox.Text = "Cartoonized.jpg";
            SaveCanvas.Visibility = Visibility.Visible;
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            InfoCanvas.Visibility = Visibility.Visible;
        }

        private void WebsiteButton_Click(object sender, RoutedEventArgs e)
        {
            InfoCanvas.Visibility = Visibility.Collapsed;

            WebBrowserTask task = new WebBrowserTask();
            task.URL = "http://www.photo-studio.example";
            task.Show();
        }

        private void InfoCancelButton_Click(object sender, RoutedEventArgs e)
        {
            InfoCanvas.Visibility = Visibility.Collapsed;
        }

        private void SaveSaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                blacknessValue = (int)BlacknessSlider.Value;
                edgeValue = (int)EdgeSlider.Value;

                int quality = (int)QualitySlider.Value;
                string filename = FilenameTextBox.Text.Trim();
                if (string.IsNullOrEmpty(filename))
                    filename = "Cartoonized.jpg";

                // Decodes master.jpg into new bitmaps instead of reusing the preview's, so saving
                // does not overwrite destBmp; the static blur bitmap in Cartoonize is still
                // shared.
                WriteableBitmap sourceBmp2 = new WriteableBitmap(350, 350);

                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream file = store.OpenFile("master.jpg", FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        sourceBmp2.LoadJpeg(file);
                    }

                    WriteableBitmap destBmp2 = new WriteableBitmap(sourceBmp2.PixelWidth, sourceBmp2.PixelHeight);

                    Cartoonize.Execute(sourceBmp2, destBmp2, blacknessValue, edgeValue);
                    using (IsolatedStorageFileStream file = store.CreateFile("master2.jpg"))
                    {
                        // The image is encoded into a temporary file at the chosen quality, then
                        // reopened for reading, handed to the media library, and deleted
                        // afterwards.
                        destBmp2.SaveJpeg(file, destBmp2.PixelWidth, destBmp2.PixelHeight, 0, quality);
                    }

                    using (IsolatedStorageFileStream file = store.OpenFile("master2.jpg", FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        MediaLibrary library = new MediaLibrary();
                        library.SavePicture(filename, file);
                    }
                    store.DeleteFile("master2.jpg");
                }

                MessageBox.Show("You picture has been saved!", "Save", MessageBoxButton.OK);
            }
            catch (InvalidOperationException)
            {
            }

            // Only InvalidOperationException is swallowed; the overlay closes both after it and
            // after a successful save.
            SaveCanvas.Visibility = Visibility.Collapsed;
        }

        private void SaveCancelButton_Click(object sender, RoutedEventArgs e)
        {
            SaveCanvas.Visibility = Visibility.Collapsed;
        }

        private void adControl_ErrorOccurred(object sender, Microsoft.Advertising.AdErrorEventArgs e)
        {

        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The back key closes an open overlay instead of leaving the page, checking the save
            // overlay before the info overlay.
            if (SaveCanvas.Visibility == Visibility.Visible)
            {
                e.Cancel = true;
                SaveCanvas.Visibility = Visibility.Collapsed;
            }
            else if (InfoCanvas.Visibility == Visibility.Visible)
            {
                e.Cancel = true;
                InfoCanvas.Visibility = Visibility.Collapsed;
            }
            else
                base.OnBackKeyPress(e);
        }
    }
}
