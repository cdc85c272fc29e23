// Stands in for what the Windows Phone SDK's XAML compiler generates from MainPage.xaml.
namespace Cartoonizer
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        internal System.Windows.Controls.Canvas LayoutRoot;
        internal System.Windows.Controls.Button PhotoButton;
        internal System.Windows.Controls.Image Photo;
        internal System.Windows.Controls.Slider BlacknessSlider;
        internal System.Windows.Controls.Slider EdgeSlider;
        internal System.Windows.Controls.Button InfoButton;
        internal System.Windows.Controls.Button SaveButton;
        internal Microsoft.Advertising.Mobile.UI.AdControl adControl;
        internal System.Windows.Controls.Canvas SaveCanvas;
        internal System.Windows.Controls.TextBox FilenameTextBox;
        internal System.Windows.Controls.Slider QualitySlider;
        internal System.Windows.Controls.Button SaveSaveButton;
        internal System.Windows.Controls.Button SaveCancelButton;
        internal System.Windows.Controls.Canvas InfoCanvas;
        internal System.Windows.Controls.Button WebsiteButton;
        internal System.Windows.Controls.Button InfoCancelButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Cartoonizer;component/MainPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = (System.Windows.Controls.Canvas)this.FindName("LayoutRoot");
            this.PhotoButton = (System.Windows.Controls.Button)this.FindName("PhotoButton");
            this.Photo = (System.Windows.Controls.Image)this.FindName("Photo");
            this.BlacknessSlider = (System.Windows.Controls.Slider)this.FindName("BlacknessSlider");
            this.EdgeSlider = (System.Windows.Controls.Slider)this.FindName("EdgeSlider");
            this.InfoButton = (System.Windows.Controls.Button)this.FindName("InfoButton");
            this.SaveButton = (System.Windows.Controls.Button)this.FindName("SaveButton");
            this.adControl = (Microsoft.Advertising.Mobile.UI.AdControl)this.FindName("adControl");
            this.SaveCanvas = (System.Windows.Controls.Canvas)this.FindName("SaveCanvas");
            this.FilenameTextBox = (System.Windows.Controls.TextBox)this.FindName("FilenameTextBox");
            this.QualitySlider = (System.Windows.Controls.Slider)this.FindName("QualitySlider");
            this.SaveSaveButton = (System.Windows.Controls.Button)this.FindName("SaveSaveButton");
            this.SaveCancelButton = (System.Windows.Controls.Button)this.FindName("SaveCancelButton");
            this.InfoCanvas = (System.Windows.Controls.Canvas)this.FindName("InfoCanvas");
            this.WebsiteButton = (System.Windows.Controls.Button)this.FindName("WebsiteButton");
            this.InfoCancelButton = (System.Windows.Controls.Button)this.FindName("InfoCancelButton");
        }
    }
}
