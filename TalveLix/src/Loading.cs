using Xamarin.Forms;

namespace TalveLix
{
    /// <summary>
    /// Overlay shown while the profile loads: dimmed background, running spinner in the middle.
    /// </summary>
    public class Loading : ContentView
    {
        public Loading()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
