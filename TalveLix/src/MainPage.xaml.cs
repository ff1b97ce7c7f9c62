/*
 * Builds a membership-card page in code and fills it from a profile fetched from the server. The
 * constructor builds the header and body, wires the menu and home taps and the four home buttons,
 * then starts the profile load without waiting for it. The web view, the card scroll and the home
 * scroll share one body cell, and Mostra keeps exactly one of them visible. Every button except
 * the card button loads a server page into the web view and puts the button's text in the header
 * title.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalveLix.Data;
using TalveLix.Models;
using TalveLix.Utility;

namespace TalveLix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private static readonly Color TextBlue = Color.FromHex("#083076");
        private static readonly Color AccentOrange = Color.FromHex("#FC4F00");
        private static readonly Color ButtonBlue = Color.FromHex("#0972CE");

        private Image img_menu;
        private Label l_titolo;
        private Image img_home;
        private MyWebView web_view;
        private ScrollView scrollTessera;
        private Label l_nome_tessera;
        private Label l_annoTesseramento;
        private Image img_barcode;
        private Label l_numeroTessera;
        private Image img_tessera_verticale;
        private Image img_tessera_orizzontale;
        private Label l_dataNascita;
        private Label l_regione;
        private Label l_diocesi;
        private Label l_circolo;
        private ScrollView scrollHome;
        private Label l_nome_home;
        private Label l_numeroTessera_home;
        private Button btnProfilo;
        private Button btnTessera;
        private Button btnStorico;
        private Button btnCircoli;
        private MyView view_menu;
        private Loading loading;
        private string titolo_home;

        public MainPage()
        {
            // Every control field is assigned here, so this must run before any of them is used
            // below.
            InitializeComponent();

            view_menu.pageContent = this;
            // Keeps the header text set at build time so the home tap can restore it after a
            // button has replaced the title.
            titolo_home = l_titolo.Text;

            TapGestureRecognizer tapMenu = new TapGestureRecognizer();
            tapMenu.Tapped += ImgMenu_Tapped;
            img_menu.GestureRecognizers.Add(tapMenu);
            TapGestureRecognizer tapHome = new TapGestureRecognizer();
            tapHome.Tapped += ImgHome_Tapped;
            img_home.GestureRecognizers.Add(tapHome);
            btnProfilo.Clicked += Button_Clicked;
            btnTessera.Clicked += Button_Clicked;
            btnStorico.Clicked += Button_Clicked;
            btnCircoli.Clicked += Button_Clicked;

            // The constructor does not wait for this call; the home and card views stay hidden
            // until it finishes.
            CaricaProfilo();
        }

        /// <summary>
        /// Loads the profile from the server; the loading overlay stays until the page is filled.
        /// </summary>
        private async void CaricaProfilo()
        {
            loading.IsVisible = true;
            RootObject profilo = await new RestService().GetProfilo();

            view_menu.Init(profilo);
            Tessera tessera = profilo.tessera;
            l_nome_tessera.Text = tessera.nome;
            l_annoTesseramento.Text = tessera.anno;
            // The server gives a relative path, so the domain is prefixed to make a full image
            // URL.
            img_barcode.Source = Sistema.URL_DOMINIO + tessera.barcode;
            l_numeroTessera.Text = tessera.numero;
            // Both card images start hidden, so only the one matching the card's orientation is
            // ever shown.
            Image img_tessera = tessera.verticale ? img_tessera_verticale : img_tessera_orizzontale;
            img_tessera.Source = Sistema.URL_DOMINIO + tessera.immagine;
            img_tessera.IsVisible = true;
            l_dataNascita.Text = tessera.data_nascita;
            l_regione.Text = tessera.regione;
            l_diocesi.Text = tessera.diocesi;
            l_circolo.Text = tessera.circolo;
            l_nome_home.Text = tessera.nome;
            l_numeroTessera_home.Text = tessera.numero;

            // Home becomes visible only here, once every label has been filled.
            Mostra(scrollHome);
            loading.IsVisible = false;
        }

        void ImgMenu_Tapped(object sender, EventArgs e)
        {
            view_menu.MenuVisible = true;
        }

        void ImgHome_Tapped(object sender, EventArgs e)
        {
            SetTitoloNavBar(titolo_home);
            Mostra(scrollHome);
        }

        /// <summary>
        /// Shared by the four home buttons, told apart by their ClassId.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            Button bottone = (Button)sender;
            string pagina;
            // ClassId comes from CreateHomeButton; the default case covers "btnCircoli" and any
            // other id.
            switch (bottone.ClassId)
            {
                case "btnTessera":
                    // The card is local content, so it returns early and neither the title nor the
                    // web view changes.
                    Mostra(scrollTessera);
                    return;
                case "btnProfilo":
                    pagina = Sistema.URL_PROFILO_UTENTE;
                    break;
                case "btnStorico":
                    pagina = Sistema.URL_STORICO_TESSERE;
                    break;
                default:
                    pagina = Sistema.URL_MAPPA_CIRCOLI;
                    break;
            }

            // The button's own caption becomes the title, for example "STORICO TESSERE".
            SetTitoloNavBar(bottone.Text);
            SetUrl(Sistema.URL_DOMINIO + pagina);
        }

        public void SetTitoloNavBar(string titolo)
        {
            l_titolo.Text = titolo;
        }

        public void SetUrl(string url)
        {
            web_view.Source = url;
            Mostra(web_view);
        }

        /// <summary>
        /// Shows one of the body views (web view, card or home) and hides the other two.
        /// </summary>
        private void Mostra(View vista)
        {
            // Any view other than these three leaves all of them hidden.
            web_view.IsVisible = vista == web_view;
            scrollTessera.IsVisible = vista == scrollTessera;
            scrollHome.IsVisible = vista == scrollHome;
        }

        private static string Font(string key)
        {
            // Reads a named font from the application resources and casts it to string, so the
            // resource must hold a string.
            return (string)Application.Current.Resources[key];
        }

        /// <summary>
        /// All body children share cell (0,0) and later children draw on top, so the loading
        /// overlay covers the menu, and the menu covers the three content views.
        /// </summary>
        private void InitializeComponent()
        {
            // Header bar
            var header = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = Color.White,
                HeightRequest = 43,
                Padding = new Thickness(3, 0, 5, 0)
            };
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(43) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(27) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });

            img_menu = new Image
            {
                ClassId = "img_menu",
                BackgroundColor = Color.Transparent,
                Source = "menu",
                Margin = new Thickness(3, 0, 0, 0)
            };
            header.Children.Add(img_menu, 0, 0);

            l_titolo = new Label
            {
                BackgroundColor = Color.Transparent,
                Text = "| NOI App |",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 17,
                TextColor = TextBlue
            };
            header.Children.Add(l_titolo, 1, 0);

            img_home = new Image
            {
                IsVisible = true,
                ClassId = "img_home",
                BackgroundColor = Color.Transparent,
                Source = "home",
                Margin = new Thickness(0, 0, 3, 0)
            };
            header.Children.Add(img_home, 2, 0);

            // Body
            var body = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            body.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            web_view = new MyWebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            body.Children.Add(web_view, 0, 0);

            // Membership card view
            var cardStack = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            l_nome_tessera = new Label
            {
                Text = "",
                FontSize = 20,
                TextColor = TextBlue,
                Margin = new Thickness(0, 12, 0, 0),
                FontFamily = Font("BoldFont"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            cardStack.Children.Add(l_nome_tessera);

            var yearRow = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 20, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            yearRow.Children.Add(new Label
            {
                Text = "Anno tesseramento:",
                FontSize = 20,
                TextColor = TextBlue,
                FontFamily = Font("NormalFont")
            });
            l_annoTesseramento = new Label
            {
                Text = "",
                FontSize = 20,
                TextColor = TextBlue,
                Margin = new Thickness(3, 0, 0, 0),
                FontFamily = Font("BoldFont")
            };
            yearRow.Children.Add(l_annoTesseramento);
            cardStack.Children.Add(yearRow);

            img_barcode = new Image
            {
                Source = "",
                HeightRequest = 90,
                Margin = new Thickness(0, 18, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill
            };
            cardStack.Children.Add(img_barcode);

            var numberRow = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            numberRow.Children.Add(new Label
            {
                Text = "Tessera n°:",
                FontSize = 20,
                TextColor = TextBlue,
                FontFamily = Font("NormalFont")
            });
            l_numeroTessera = new Label
            {
                Text = "",
                FontSize = 20,
                TextColor = TextBlue,
                Margin = new Thickness(3, 0, 0, 0),
                FontFamily = Font("BoldFont")
            };
            numberRow.Children.Add(l_numeroTessera);
            cardStack.Children.Add(numberRow);

            img_tessera_verticale = new Image
            {
                Source = "",
                WidthRequest = 200,
                Margin = new Thickness(0, 18, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            cardStack.Children.Add(img_tessera_verticale);

            img_tessera_orizzontale = new Image
            {
                Source = "",
                HeightRequest = 200,
                Margin = new Thickness(0, 18, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                IsVisible = false
            };
            cardStack.Children.Add(img_tessera_orizzontale);

            cardStack.Children.Add(new Label
            {
                Text = "DATI TESSERATO",
                FontSize = 19,
                TextColor = TextBlue,
                Margin = new Thickness(13, 25, 0, 0),
                FontFamily = Font("BoldFont")
            });

            cardStack.Children.Add(new StackLayout
            {
                HeightRequest = 2,
                BackgroundColor = AccentOrange,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(13, 8, 13, 0)
            });

            l_dataNascita = new Label
            {
                Text = "",
                FontSize = 19,
                TextColor = TextBlue,
                Margin = new Thickness(3, 0, 0, 0),
                FontFamily = Font("BoldFont")
            };
            cardStack.Children.Add(CreateDataRow("Data di nascita:", l_dataNascita));

            l_regione = new Label
            {
                Text = "",
                FontSize = 19,
                TextColor = TextBlue,
                Margin = new Thickness(3, 0, 0, 0),
                FontFamily = Font("BoldFont")
            };
            cardStack.Children.Add(CreateDataRow("Regione:", l_regione));

            l_diocesi = new Label
            {
                Text = "",
                FontSize = 19,
                TextColor = TextBlue,
                Margin = new Thickness(3, 0, 0, 0),
                FontFamily = Font("BoldFont")
            };
            cardStack.Children.Add(CreateDataRow("Diocesi:", l_diocesi));

            l_circolo = new Label
            {
                Text = "",
                FontSize = 19,
                TextColor = TextBlue,
                Margin = new Thickness(13, 20, 0, 40),
                FontFamily = Font("BoldFont")
            };
            cardStack.Children.Add(l_circolo);

            scrollTessera = new ScrollView
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Content = cardStack
            };
            body.Children.Add(scrollTessera, 0, 0);

            // Home view
            var homeStack = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            homeStack.Children.Add(new Image
            {
                Source = "logo_splash",
                HeightRequest = 82,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            var cardFrame = new StackLayout
            {
                BackgroundColor = AccentOrange,
                HeightRequest = 120,
                Margin = new Thickness(80, 20, 80, 20),
                Spacing = 0
            };
            var cardInner = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Spacing = 0,
                Margin = new Thickness(1, 1, 1, 1)
            };
            cardInner.Children.Add(new Label
            {
                Text = "Tessera in uso",
                FontSize = 19,
                TextColor = AccentOrange,
                Margin = new Thickness(0, 12, 0, 0),
                FontFamily = Font("BoldFont"),
                HorizontalTextAlignment = TextAlignment.Center
            });
            l_nome_home = new Label
            {
                Text = "",
                FontSize = 18,
                TextColor = TextBlue,
                Margin = new Thickness(0, 20, 0, 0),
                FontFamily = Font("BoldFont"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            cardInner.Children.Add(l_nome_home);
            l_numeroTessera_home = new Label
            {
                Text = "",
                FontSize = 18,
                TextColor = TextBlue,
                Margin = new Thickness(0, 10, 0, 0),
                FontFamily = Font("BoldFont"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            cardInner.Children.Add(l_numeroTessera_home);
            cardFrame.Children.Add(cardInner);
            homeStack.Children.Add(cardFrame);

            btnProfilo = CreateHomeButton("btnProfilo", "PROFILO UTENTE");
            homeStack.Children.Add(btnProfilo);
            btnTessera = CreateHomeButton("btnTessera", "TESSERA VIRTUALE");
            homeStack.Children.Add(btnTessera);
            btnStorico = CreateHomeButton("btnStorico", "STORICO TESSERE");
            homeStack.Children.Add(btnStorico);
            btnCircoli = CreateHomeButton("btnCircoli", "MAPPA CIRCOLI");
            homeStack.Children.Add(btnCircoli);

            scrollHome = new ScrollView
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Content = homeStack
            };
            body.Children.Add(scrollHome, 0, 0);

            view_menu = new MyView();
            body.Children.Add(view_menu, 0, 0);

            loading = new Loading
            {
                IsVisible = false
            };
            body.Children.Add(loading, 0, 0);

            var root = new StackLayout
            {
                BackgroundColor = Color.White
            };
            root.Children.Add(header);
            root.Children.Add(body);

            Content = root;
        }

        /// <summary>
        /// Builds a caption-and-value row: the caption uses the normal font and the supplied value
        /// label follows it directly, with no spacing between them.
        /// </summary>
        private static StackLayout CreateDataRow(string caption, Label valueLabel)
        {
            var row = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(13, 20, 0, 0),
                Spacing = 0
            };
            row.Children.Add(new Label
            {
                Text = caption,
                FontSize = 19,
                TextColor = TextBlue,
                FontFamily = Font("NormalFont")
            });
            row.Children.Add(valueLabel);
            return row;
        }

        /// <summary>
        /// The classId given here is the value Button_Clicked switches on to choose the page.
        /// </summary>
        private static Button CreateHomeButton(string classId, string text)
        {
            return new Button
            {
                ClassId = classId,
                CornerRadius = 0,
                BackgroundColor = ButtonBlue,
                FontSize = 22,
                Text = text,
                TextColor = Color.White,
                FontFamily = Font("NormalFont"),
                HeightRequest = 53,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 20, 20, 0)
            };
        }
    }
}
