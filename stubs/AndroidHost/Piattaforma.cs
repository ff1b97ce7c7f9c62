// Stand-in for the Xamarin.Forms Android platform services: a main-thread loop, a ticker for the
// animations, named font sizes, and a folder under the temp folder for UriImageSource's cache.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    /// <summary>The main thread's message loop: whatever is posted runs when the host pumps it.</summary>
    public class CicloPrincipale : SynchronizationContext
    {
        readonly BlockingCollection<Action> coda = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state) => coda.Add(() => d(state));

        /// <summary>Runs what is queued, waiting at most attesa for the first item.</summary>
        public void Esegui(TimeSpan attesa)
        {
            while (coda.TryTake(out Action azione, attesa))
            {
                azione();
                attesa = TimeSpan.Zero;
            }
        }
    }

    public class Piattaforma : IPlatformServices
    {
        readonly SynchronizationContext ciclo = SynchronizationContext.Current;

        public bool IsInvokeRequired => SynchronizationContext.Current != ciclo;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ciclo.Post(_ => action(), null);
        public Ticker CreateTicker() => new Ticchettio();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        // Android's text sizes in sp, as the Forms Android platform maps them.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size == NamedSize.Micro ? 10 : size == NamedSize.Small ? 14 : size == NamedSize.Large ? 22 : 18;

        public IIsolatedStorageFile GetUserStoreForApplication() => new Archivio();

        // Not called by this app: no renderer, browser or timer runs here.
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }

    /// <summary>Ticks the animations about 60 times a second on the main thread.</summary>
    class Ticchettio : Ticker
    {
        Timer timer;

        /// <summary>Whether an animation runs.</summary>
        public bool Attivo => timer != null;

        protected override void EnableTimer() =>
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class RisorseDiSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The app's file store, in a folder under the temp folder.</summary>
    class Archivio : IIsolatedStorageFile
    {
        static readonly string radice = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TalveLix")).FullName;

        static string Percorso(string path) => Path.Combine(radice, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Percorso(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Percorso(path)));

        // Not called by this app: nothing here writes the image cache.
        public Task<bool> GetFileExistsAsync(string path) => throw new NotSupportedException();
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
    }
}
