// Stands in for the phone: it starts Cartoonizer and passes a person's taps, slides, text and Back key to it,
// one input a line from standard input, and shows the screen on the console.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Cartoonizer;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Phone
{
    public static class Program
    {
        public static int Main()
        {
            App app = new App();
            PhoneApplicationService.Current.OnLaunching();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!Input(line.Split(' ', 3)))
                        break;
                    // Back leaves the app whenever the page does not cancel it: this frame keeps
                    // no back stack, unlike the phone, where Back first returns to an earlier
                    // page.
                    DispatcherTimer.RunDue();
                }
                catch (Exception exception)
                {
                    if (!app.OnUnhandledException(exception))
                    {
                        Console.WriteLine("The app stopped: " + exception);
                        return 1;
                    }
                }
            }
            PhoneApplicationService.Current.OnClosing();
            return 0;
        }

        private static PhoneApplicationFrame Frame
        {
            get { return (PhoneApplicationFrame)Application.Current.RootVisual; }
        }

        // Returns false when the input leaves the app.
        private static bool Input(string[] words)
        {
            switch (words[0])
            {
                case "tap":
                    Visible<Button>(words)?.OnClick();
                    break;
                case "slide":
                    Slider slider = Visible<Slider>(words);
                    double value;
                    if (slider != null && words.Length > 2 && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        slider.Value = value;
                    else if (slider != null)
                        Console.WriteLine("Not a number: " + string.Join(" ", words.Skip(2)));
                    break;
                case "type":
                    TextBox box = Visible<TextBox>(words);
                    if (box != null)
                        box.Text = words.Length > 2 ? words[2] : "";
                    break;
                case "back":
                    return !Frame.BackKeyPress();
                case "screen":
                    foreach (FrameworkElement element in ((FrameworkElement)Frame.Content).Descendants(true))
                        Console.WriteLine(Show(element));
                    break;
                default:
                    Console.WriteLine("Unknown input: " + string.Join(" ", words));
                    break;
            }
            return true;
        }

        private static T Visible<T>(string[] words) where T : FrameworkElement
        {
            string name = words.Length > 1 ? words[1] : "";
            T element = ((FrameworkElement)Frame.Content).Descendants(true).OfType<T>().FirstOrDefault(e => e.Name == name);
            if (element == null)
                Console.WriteLine("No " + typeof(T).Name + " named '" + name + "' on the screen");
            return element;
        }

        // One line for an element; an Image's picture is written as NAME.png for a person to look at.
        private static string Show(FrameworkElement element)
        {
            string text = element.GetType().Name + (element.Name == null ? "" : " " + element.Name);
            if (element is Button)
                return text + " \"" + ((Button)element).Content + "\"";
            if (element is TextBlock)
                return text + " \"" + ((TextBlock)element).Text + "\"";
            if (element is TextBox)
                return text + " \"" + ((TextBox)element).Text + "\"";
            if (element is Slider)
                return text + " " + ((Slider)element).Value.ToString(CultureInfo.InvariantCulture);
            if (!(element is Image))
                return text;
            WriteableBitmap picture = ((Image)element).Source as WriteableBitmap;
            if (picture == null)
                return text + " no picture";
            using (FileStream file = File.Create(element.Name + ".png"))
            {
                picture.Encode(file, picture.PixelWidth, picture.PixelHeight, SkiaSharp.SKEncodedImageFormat.Png, 100);
            }
            return text + " picture " + picture.PixelWidth + " x " + picture.PixelHeight + ", written to " + element.Name + ".png";
        }
    }
}
