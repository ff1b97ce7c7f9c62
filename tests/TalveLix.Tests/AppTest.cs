/*
 * Drives the app from its Android start as a user would. A loopback HttpListener serves the
 * profile JSON and placeholder pages. Avvia sets the profile's options in statics and starts a new
 * Telefono on that server, and each test taps by ClassId or text and compares the screen's lines.
 * The JSON is rebuilt on each request from those shared statics, and each page's title is its own
 * path, which shows what a web view opened.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using AndroidHost;
using Newtonsoft.Json;
using TalveLix;
using Xamarin.Forms;
using Xunit;

/// <summary>
/// The app started as Android starts it (MainActivity on the host stand-in), against a profile
/// served here: ten links unless a test asks for another number, every third disabled, the 4th with no url.
/// </summary>
public class AppTest
{
    static readonly string Dominio = Server();
    static bool verticale;
    static int voci;

    static string Server()
    {
        TcpListener libera = new TcpListener(IPAddress.Loopback, 0);
        libera.Start();
        string dominio = $"http://127.0.0.1:{((IPEndPoint)libera.LocalEndpoint).Port}/";
        libera.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(dominio);
        server.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext richiesta = await server.GetContextAsync();
                string percorso = richiesta.Request.Url.AbsolutePath;
                // Only the profile path gives JSON, and any path ending in .html gives a page
                // titled with that path, such as /pagine/voce5.html. Anything else, such as
                // img/logo.png, gets a 404 with an empty body.
                string risposta = percorso == "/api/profilo.json" ? Profilo()
                    : percorso.EndsWith(".html") ? $"<html><head><title>{percorso}</title></head></html>" : null;
                richiesta.Response.StatusCode = risposta == null ? 404 : 200;
                await richiesta.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(risposta ?? ""));
                richiesta.Response.Close();
            }
        });
        return dominio;
    }

    /// <summary>
    /// Link n is labelled "Voce n", has an empty url when n is 4 and is disabled when n is a
    /// multiple of 3, so ten links leave 1, 2, 4, 5, 7, 8 and 10 enabled.
    /// </summary>
    static string Profilo() => JsonConvert.SerializeObject(new
    {
        top_menu = new
        {
            profilo = new
            {
                logo = "img/logo.png",
                link = Enumerable.Range(1, voci).Select(n => new
                {
                    label = "Voce " + n,
                    url = n == 4 ? "" : $"pagine/voce{n}.html",
                    enabled = n % 3 != 0,
                    navbar_title = "Titolo " + n
                })
            }
        },
        tessera = new
        {
            nome = "Maria Bianchi", anno = "2026", numero = "N-42", barcode = "img/barcode.png",
            immagine = "img/tessera.png", verticale, data_nascita = "14/03/1990", regione = "Veneto",
            diocesi = "Padova", circolo = "Circolo San Giuseppe"
        }
    });

    static Telefono Avvia(bool tesseraVerticale = false, int numeroVoci = 10)
    {
        verticale = tesseraVerticale;
        voci = numeroVoci;
        return new Telefono(Dominio);
    }

    /// <summary>
    /// Schermo joins lines with Environment.NewLine, so splitting on '\n' and trimming also drops
    /// the '\r' of a Windows line break.
    /// </summary>
    static string[] Righe(string schermo) => schermo.Split('\n').Select(r => r.Trim()).ToArray();

    [Fact]
    public void StartShowsHomeWithNameAndNumber()
    {
        string[] schermo = Righe(Avvia().Schermo());

        Assert.Equal(new[] { "Label: Tessera in uso", "Label: Maria Bianchi", "Label: N-42" }, schermo.Skip(4).Take(3));
        Assert.Contains("Button [btnTessera]: TESSERA VIRTUALE", schermo);
    }

    /// <summary>
    /// With 10 links the test opens VOCE 5; with 4 it opens VOCE 2, since 3 is disabled; with 13 it
    /// opens VOCE 13, which is enabled because 13 % 3 is 1.
    /// </summary>
    [Theory]
    [InlineData(10, 5)]
    [InlineData(4, 2)]
    [InlineData(13, 13)]
    public void MenuShowsEnabledLinksAndOpensThem(int numeroVoci, int aperta)
    {
        Telefono telefono = Avvia(numeroVoci: numeroVoci);

        string[] menu = Righe(telefono.Tap("img_menu"));
        Assert.Contains($"Image: {Dominio}img/logo.png", menu);
        // Enabled links show in order and in upper case, so "Voce 5" appears as "VOCE 5";
        // Substring(7) drops the "Label: " prefix.
        Assert.Equal(Enumerable.Range(1, numeroVoci).Where(n => n % 3 != 0).Select(n => "VOCE " + n),
            menu.Where(r => r.StartsWith("Label: VOCE")).Select(r => r.Substring(7)));

        string[] pagina = Righe(telefono.Tap("VOCE " + aperta));
        Assert.Equal(new[] { "Image: menu", "Label: Titolo " + aperta, "Image: home",
            $"WebView: {Dominio}pagine/voce{aperta}.html \"/pagine/voce{aperta}.html\"" }, pagina);

        telefono.Tap("img_menu");
        // Link 4 has an empty url, so the title becomes Titolo 4 but the web view keeps the page
        // opened before.
        string[] senzaUrl = Righe(telefono.Tap("VOCE 4"));
        Assert.Equal("Label: Titolo 4", senzaUrl[1]);
        Assert.Equal(pagina[3], senzaUrl[3]);

        telefono.Tap("img_menu");
        Assert.DoesNotContain(Righe(telefono.Tap("ContentSilver")), r => r.StartsWith("Label: VOCE"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CardShowsEveryField(bool tesseraVerticale)
    {
        Telefono telefono = Avvia(tesseraVerticale);

        Assert.Equal(new[] { "Label: Maria Bianchi", "Label: Anno tesseramento:", "Label: 2026",
            $"Image: {Dominio}img/barcode.png", "Label: Tessera n°:", "Label: N-42", $"Image: {Dominio}img/tessera.png",
            "Label: DATI TESSERATO", "Label: Data di nascita:", "Label: 14/03/1990", "Label: Regione:", "Label: Veneto",
            "Label: Diocesi:", "Label: Padova", "Label: Circolo San Giuseppe" },
            Righe(telefono.Tap("btnTessera")).Skip(3));
        // The vertical image is read by reflection from the page's private field, because the
        // screen's text lists only visible elements.
        FieldInfo campo = typeof(MainPage).GetField("img_tessera_verticale", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.Equal(tesseraVerticale, ((Image)campo.GetValue(Application.Current.MainPage)).IsVisible);
    }

    [Theory]
    [InlineData("btnProfilo", "PROFILO UTENTE", "pagine/profilo_utente.html")]
    [InlineData("btnStorico", "STORICO TESSERE", "pagine/storico_tessere.html")]
    [InlineData("btnCircoli", "MAPPA CIRCOLI", "pagine/mappa_circoli.html")]
    public void HomeButtonsOpenTheirPage(string bottone, string titolo, string pagina)
    {
        Assert.Equal(new[] { "Image: menu", "Label: " + titolo, "Image: home", $"WebView: {Dominio}{pagina} \"/{pagina}\"" },
            Righe(Avvia().Tap(bottone)));
    }

    [Fact]
    public void HomeIconShowsHomeAgain()
    {
        Telefono telefono = Avvia();
        string home = telefono.Schermo();
        telefono.Tap("btnStorico");

        // The home icon must bring back exactly the text of the first screen.
        Assert.Equal(home, telefono.Tap("img_home"));
    }
}
