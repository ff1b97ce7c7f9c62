/*
 * Android's launcher activity: on creation it runs the AppCompat base setup, initializes
 * Xamarin.Forms for this activity, then loads a new shared App, whose MainPage becomes the screen.
 */
using Android.App;
using Android.OS;

namespace TalveLix.Droid
{
    [Activity(Label = "TalveLix", Icon = "@drawable/icon", Theme = "@style/Theme.AppCompat.Light.NoActionBar", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
