// Stand-in for the Android types and the Xamarin.Forms Android platform that TalveLix.Droid
// calls (called members only), so that its MainActivity starts here as on a phone.
using System;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }

        // What Android does when it starts the activity.
        public void PerformCreate(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        // The host's screen shows Application.Current.MainPage, which new App() has already set.
        protected void LoadApplication(Application application)
        {
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            Device.PlatformServices = new AndroidHost.Piattaforma();
            DependencyService.Register<Internals.ISystemResourcesProvider, AndroidHost.RisorseDiSistema>();
        }
    }
}
