// Stand-in for the Windows Phone 7 SDK: the controls that the pages use, and the phone's frame and page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Canvas : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Items
        {
            get { return Children; }
        }
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Slider : FrameworkElement
    {
        private double minimum, maximum = 10, value;

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; maximum = Math.Max(maximum, value); Value = this.value; }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = Math.Max(minimum, value); Value = this.value; }
        }

        // Kept between Minimum and Maximum; ValueChanged is raised when it changes.
        public double Value
        {
            get { return value; }
            set
            {
                double old = this.value;
                this.value = Math.Min(maximum, Math.Max(minimum, value));
                if (this.value != old && ValueChanged != null)
                    ValueChanged(this, new RoutedPropertyChangedEventArgs<double>());
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> Items
        {
            get { return new[] { Content }; }
        }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // Builds the page whose .xaml the uri names, by that file's x:Class in the app's assembly.
        public bool Navigate(Uri source)
        {
            // Navigation here is synchronous: the page is built and Navigated raised before
            // Navigate returns, and a failure is rethrown after NavigationFailed. On the phone,
            // navigation completes later.
            try
            {
                Assembly app = Application.Current.GetType().Assembly;
                string page = (string)Application.ReadXaml(app, source.OriginalString.TrimStart('/')).Attribute(Application.XamlNamespace + "Class");
                Content = Activator.CreateInstance(app.GetType(page, true));
            }
            catch (Exception exception)
            {
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs(exception));
                throw;
            }
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs());
            return true;
        }

        // The Back key: returns whether the page let the app close.
        internal bool BackKeyPress()
        {
            CancelEventArgs e = new CancelEventArgs();
            ((PhoneApplicationPage)Content).OnBackKeyPress(e);
            return !e.Cancel;
        }
    }
}
