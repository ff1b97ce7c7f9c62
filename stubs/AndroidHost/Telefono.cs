// Stand-in for the phone's screen and touch: starts the app as Android does (MainActivity.OnCreate)
// and shows its screen as text, one visible element a line; "tap X" lines on stdin are taps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalveLix.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public class Telefono
    {
        readonly CicloPrincipale ciclo = new CicloPrincipale();

        public Telefono(string dominio)
        {
            TalveLix.Utility.Sistema.URL_DOMINIO = dominio;
            SynchronizationContext.SetSynchronizationContext(ciclo);
            // Android passes a null bundle on a fresh start, and this stub does the same; unlike
            // Android, the activity here is created once per Telefono and no pause, resume or
            // restore ever follows.
            new MainActivity().PerformCreate(null);
        }

        /// <summary>Runs the main loop until no visible spinner or animation runs (10 s at most, as a person waits).</summary>
        void Attendi()
        {
            Stopwatch orologio = Stopwatch.StartNew();
            do
                ciclo.Esegui(TimeSpan.FromMilliseconds(20));
            while ((Visibili().OfType<ActivityIndicator>().Any(a => a.IsRunning) || Ticker.Default is Ticchettio t && t.Attivo)
                && orologio.Elapsed.TotalSeconds < 10);
        }

        /// <summary>What the screen shows once it has settled.</summary>
        public string Schermo()
        {
            Attendi();
            return string.Join(Environment.NewLine, Visibili().Select(Riga).Where(r => r != null));
        }

        /// <summary>Taps the first visible element whose ClassId or text is x, then returns the screen.</summary>
        public string Tap(string x)
        {
            Attendi();
            Element elemento = Visibili().FirstOrDefault(e => e.ClassId == x || Testo(e) == x)
                ?? throw new ArgumentException("nothing visible is " + x);
            // A real touch reaches whatever lies under the finger; here the first visible match by
            // ClassId or text is chosen, even if something covers it. A button gets the click, and
            // any other element passes the tap to the nearest ancestor with tap recognizers,
            // firing each of them, or to nothing.
            if (elemento is Button bottone)
                bottone.SendClicked();
            else
            {
                View vista = elemento as View;
                while (vista != null && !vista.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    vista = vista.Parent as View;
                foreach (TapGestureRecognizer tocco in vista?.GestureRecognizers.OfType<TapGestureRecognizer>() ?? Enumerable.Empty<TapGestureRecognizer>())
                    tocco.SendTapped(vista);
            }
            return Schermo();
        }

        static IEnumerable<Element> Visibili(Element elemento = null)
        {
            elemento = elemento ?? Application.Current.MainPage;
            if (elemento is VisualElement v && !v.IsVisible)
                yield break;
            yield return elemento;
            foreach (Element figlio in ((IElementController)elemento).LogicalChildren)
                foreach (Element e in Visibili(figlio))
                    yield return e;
        }

        static string Testo(Element e) => (e as Label)?.Text ?? (e as Button)?.Text;

        static string Riga(Element e)
        {
            switch (e)
            {
                case Label l when !string.IsNullOrEmpty(l.Text):
                    return "Label: " + l.Text;
                case Button b:
                    return $"Button [{b.ClassId}]: {b.Text}";
                case Image i when i.Source is UriImageSource u:
                    return "Image: " + u.Uri;
                case Image i when i.Source is FileImageSource f && f.File != "":
                    return "Image: " + f.File;
                case WebView w when w.Source is UrlWebViewSource u:
                    // Where a phone renders the page, this shows its URL and a title fetched
                    // separately.
                    return $"WebView: {u.Url} {Titolo(u.Url)}";
            }
            return null;
        }

        /// <summary>The page's title, as the web view would fetch it, or the HTTP error.</summary>
        static string Titolo(string url)
        {
            try
            {
                HttpResponseMessage risposta = Task.Run(() => new HttpClient().GetAsync(url)).Result;
                if (!risposta.IsSuccessStatusCode)
                    return $"(HTTP {(int)risposta.StatusCode})";
                string pagina = risposta.Content.ReadAsStringAsync().Result;
                return "\"" + Regex.Match(pagina, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value + "\"";
            }
            catch (AggregateException errore)
            {
                return $"({errore.InnerException.Message})";
            }
        }

        static void Main(string[] args)
        {
            Telefono telefono = new Telefono(args[0]);
            Console.WriteLine(telefono.Schermo());
            string riga;
            while ((riga = Console.ReadLine()) != null)
            {
                if (!riga.StartsWith("tap "))
                    continue;
                Console.WriteLine(Environment.NewLine + "> " + riga);
                try
                {
                    Console.WriteLine(telefono.Tap(riga.Substring(4)));
                }
                catch (ArgumentException errore)
                {
                    Console.WriteLine(errore.Message);
                }
            }
        }
    }
}
