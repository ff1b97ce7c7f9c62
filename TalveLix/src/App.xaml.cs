/*
 * Loads the parts declared in XAML, then makes a new MainPage the first screen.
 */
using Xamarin.Forms;

namespace TalveLix
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }
    }
}
