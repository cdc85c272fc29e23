// Stand-in for the Windows Phone 7 SDK: the phone's application service, its tasks, its pictures library and the ad control.
using System;
using System.IO;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        // The phone here has no Start key, so it never deactivates or reactivates the app.
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void OnLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void OnClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        OK,
        Cancel
    }

    public class PhotoResult : EventArgs
    {
        public PhotoResult(TaskResult taskResult, Stream chosenPhoto)
        {
            TaskResult = taskResult;
            ChosenPhoto = chosenPhoto;
        }

        public TaskResult TaskResult { get; private set; }

        public Stream ChosenPhoto { get; private set; }
    }

    public class PhotoChooserTask
    {
        public bool ShowCamera { get; set; }

        public event EventHandler<PhotoResult> Completed;

        // The phone's photo chooser: the person answers with a photo file's path, or an empty line to cancel.
        public void Show()
        {
            Console.WriteLine("Photo chooser: path of a photo (empty line cancels)");
            string path = Console.ReadLine();
            PhotoResult result = string.IsNullOrWhiteSpace(path) || !File.Exists(path.Trim())
                ? new PhotoResult(TaskResult.Cancel, null)
                : new PhotoResult(TaskResult.OK, File.OpenRead(path.Trim()));
            // Completed is raised before Show returns and ShowCamera is ignored; on the phone the
            // chooser runs outside the app and answers later.
            if (Completed != null)
                Completed(this, result);
        }
    }

    public class WebBrowserTask
    {
        public string URL { get; set; }

        // A plain stand-in for the browser: says which address it would open.
        public void Show()
        {
            Console.WriteLine("Browser opens " + URL);
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        // The phone's pictures library: a Pictures folder in the current directory.
        public void SavePicture(string name, Stream source)
        {
            // Returns nothing here, where XNA's SavePicture returns the saved Picture.
            Directory.CreateDirectory("Pictures");
            using (FileStream file = File.Create(Path.Combine("Pictures", name)))
            {
                source.CopyTo(file);
            }
        }
    }
}

namespace Microsoft.Advertising
{
    public class AdErrorEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    // A plain stand-in for the ad service's banner: it shows no ad and so meets no error.
    public class AdControl : FrameworkElement
    {
        public event EventHandler<AdErrorEventArgs> ErrorOccurred;
    }
}
