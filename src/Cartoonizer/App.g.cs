// Stands in for what the Windows Phone SDK's XAML compiler generates from App.xaml.
namespace Cartoonizer
{
    public partial class App : System.Windows.Application
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Cartoonizer;component/App.xaml", System.UriKind.Relative));
        }
    }
}
