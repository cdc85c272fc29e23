// Stand-in for the Windows Phone 7 SDK: System.Windows, with the XAML reader behind Application.LoadComponent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Returns whether a handler marked the exception handled; else the phone ends the app.
        internal bool OnUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }

        internal static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        // Reads the .xaml that the uri "/Assembly;component/File.xaml" names into the component, its root.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            Fill(component, component, ReadXaml(Assembly.Load(parts[0]), parts[1]));
        }

        internal static XElement ReadXaml(Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name) ?? throw new FileNotFoundException(name))
            {
                return XDocument.Load(stream).Root;
            }
        }

        private static void Fill(object component, object target, XElement element)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.Namespace == XamlNamespace)
                {
                    if (name == "Name")
                        ((FrameworkElement)target).Name = attribute.Value;
                    continue;
                }
                // Namespace declarations, attached properties and resources only lay out or colour the page.
                if (attribute.IsNamespaceDeclaration || name.Contains('.') || attribute.Value.StartsWith("{"))
                    continue;

                EventInfo handler = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                if (handler != null)
                {
                    MethodInfo method = component.GetType().GetMethod(attribute.Value,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new MissingMethodException(component.GetType().FullName, attribute.Value);
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
                }
                else if (property != null && property.CanWrite)
                {
                    // Values go only through Enum.Parse or Convert.ChangeType, where Silverlight's
                    // XAML parser uses type converters.
                    property.SetValue(target, property.PropertyType.IsEnum
                        ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }

            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    // A property element such as Application.ApplicationLifetimeObjects: a list to fill.
                    foreach (XElement item in child.Elements())
                        ((IList)type.GetProperty(child.Name.LocalName.Split('.')[1]).GetValue(target)).Add(Create(component, item));
                }
                else if (type.GetProperty("Children")?.GetValue(target) is IList children)
                    children.Add(Create(component, child));
                else
                    type.GetProperty("Content").SetValue(target, Create(component, child));
            }
        }

        private static object Create(object component, XElement element)
        {
            string space = element.Name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            // Each element type is looked up in this assembly only, and any assembly part of a
            // clr-namespace is dropped. Real XAML loads the type from the assembly that the
            // namespace names.
            object created = Activator.CreateInstance(typeof(Application).Assembly.GetType(space + "." + element.Name.LocalName, true));
            Fill(component, created, element);
            return created;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }

        public object FindName(string name)
        {
            return Descendants(false).FirstOrDefault(e => e.Name == name);
        }

        // This element and those inside it; with visibleOnly, none inside a collapsed one.
        internal IEnumerable<FrameworkElement> Descendants(bool visibleOnly)
        {
            if (visibleOnly && Visibility == Visibility.Collapsed)
                yield break;
            yield return this;
            foreach (FrameworkElement child in Items)
                foreach (FrameworkElement e in child.Descendants(visibleOnly))
                    yield return e;
        }

        internal virtual IEnumerable<UIElement> Items
        {
            get { return Enumerable.Empty<UIElement>(); }
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public enum MessageBoxButton
    {
        OK
    }

    public enum MessageBoxResult
    {
        OK
    }

    public static class MessageBox
    {
        // The phone's message box: shown on the console, and the person taps OK.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // This returns OK at once, where the phone's MessageBox.Show blocks until the person
            // dismisses the box.
            Console.WriteLine("Message box \"" + caption + "\": " + messageBoxText + " [OK]");
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private static readonly List<DispatcherTimer> running = new List<DispatcherTimer>();
        private DateTime due;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.UtcNow + Interval;
            if (!IsEnabled)
                running.Add(this);
            IsEnabled = true;
        }

        public void Stop()
        {
            running.Remove(this);
            IsEnabled = false;
        }

        // The phone's UI thread: raises each timer's Tick once its Interval has passed, until none runs.
        internal static void RunDue()
        {
            // Unlike the phone's dispatcher, this returns only once every timer has been stopped,
            // sleeping until each one is due, so no input is read while any timer runs.
            while (running.Count > 0)
            {
                DispatcherTimer timer = running.OrderBy(t => t.due).First();
                TimeSpan wait = timer.due - DateTime.UtcNow;
                if (wait > TimeSpan.Zero)
                    System.Threading.Thread.Sleep(wait);
                timer.due = DateTime.UtcNow + timer.Interval;
                if (timer.Tick != null)
                    timer.Tick(timer, EventArgs.Empty);
            }
        }
    }
}
