/*
 * Implements a fading overlay menu: Init fills up to ten fixed slots, blocco_1 to blocco_10, from
 * the enabled links of the model's top menu profile and shows its logo. One tap recognizer is
 * shared by every slot and by ContentSilver. The handler finds the tapped slot by its ClassId and
 * maps it back to the same sorted link list. It then gives pageContent the navbar title and the
 * full URL before hiding the menu. Init must run and pageContent must be set before a slot is
 * tapped, since the handler reads both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalveLix
{
    [ContentProperty("ContainerContent")]
    public partial class MyView : ContentView
    {
        /// <summary>
        /// Receives the SetTitoloNavBar and SetUrl calls made when a slot is tapped.
        /// </summary>
        public MainPage pageContent { get; set; }
        /// <summary>
        /// Model kept by Init so the tap handler can rebuild the same sorted link list.
        /// </summary>
        TalveLix.Models.RootObject oggetto;

        public MyView()
        {
            InitializeComponent();

            // A single recognizer instance serves all eleven targets; the handler tells them apart
            // by sender type and ClassId.
            TapGestureRecognizer gesture = new TapGestureRecognizer();
            gesture.Tapped += TapGesture_Tapped;
            blocco_1.GestureRecognizers.Add(gesture);
            blocco_2.GestureRecognizers.Add(gesture);
            blocco_3.GestureRecognizers.Add(gesture);
            blocco_4.GestureRecognizers.Add(gesture);
            blocco_5.GestureRecognizers.Add(gesture);
            blocco_6.GestureRecognizers.Add(gesture);
            blocco_7.GestureRecognizers.Add(gesture);
            blocco_8.GestureRecognizers.Add(gesture);
            blocco_9.GestureRecognizers.Add(gesture);
            blocco_10.GestureRecognizers.Add(gesture);
            ContentSilver.GestureRecognizers.Add(gesture);
        }

        /// <summary>
        /// Backs the ContentProperty attribute, so content written inside MyView in XAML ends up in
        /// ContentFrame.
        /// </summary>
        public View ContainerContent
        {
            get { return ContentFrame.Content; }
            set { ContentFrame.Content = value; }
        }

        public bool MenuVisible
        {
            get
            {
                // Stays true for the whole fade-out and turns false only when it completes.
                return this.IsVisible;
            }
            set
            {
                // The view is made visible before the fade starts, and hidden once the fade-out
                // ends, unless the menu was opened again meanwhile, which cancels that fade.
                this.IsVisible = true;
                if (value)
                    this.FadeTo(1, 300);
                else
                    this.FadeTo(0, 300).ContinueWith(annullata => { if (!annullata.Result) this.IsVisible = value; }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public void Init(TalveLix.Models.RootObject oggetto)
        {
            this.oggetto = oggetto;

            // The logo is a relative path joined to URL_DOMINIO; a blank logo leaves the image
            // source untouched.
            if (!string.IsNullOrWhiteSpace(oggetto.top_menu.profilo.logo))
            {
                img_logo.Source = TalveLix.Utility.Sistema.URL_DOMINIO + oggetto.top_menu.profilo.logo;
            }

            // Links are sorted by enabled with OrderByDescending, which is a stable sort, so the
            // enabled links come first in their profile order. Slot N always shows the link at
            // position N of this sorted list, when the profile has that many links.
            List<TalveLix.Models.Link> lista_link = oggetto.top_menu.profilo.link.OrderByDescending(x => x.enabled).ToList();
            //Prendo i primi dieci in ordine
            if (lista_link.Count > 0 && lista_link[0].enabled)
            {
                // Example: links A disabled, B enabled, C enabled sort to B, C, A. Slot 1 shows B
                // and slot 2 shows C, while slot 3 is not made visible because A is disabled.
                // Labels are upper-cased with the current culture, and Init only ever makes blocks
                // visible, never hiding one.
                l_menu_1.Text = lista_link[0].label.ToUpper();
                blocco_1.IsVisible = true;
            }

            if (lista_link.Count > 1 && lista_link[1].enabled)
            {
                l_menu_2.Text = lista_link[1].label.ToUpper();
                blocco_2.IsVisible = true;
            }

            if (lista_link.Count > 2 && lista_link[2].enabled)
            {
                l_menu_3.Text = lista_link[2].label.ToUpper();
                blocco_3.IsVisible = true;
            }

            if (lista_link.Count > 3 && lista_link[3].enabled)
            {
                l_menu_4.Text = lista_link[3].label.ToUpper();
                blocco_4.IsVisible = true;
            }

            if (lista_link.Count > 4 && lista_link[4].enabled)
            {
                l_menu_5.Text = lista_link[4].label.ToUpper();
                blocco_5.IsVisible = true;
            }

            if (lista_link.Count > 5 && lista_link[5].enabled)
            {
                l_menu_6.Text = lista_link[5].label.ToUpper();
                blocco_6.IsVisible = true;
            }

            if (lista_link.Count > 6 && lista_link[6].enabled)
            {
                l_menu_7.Text = lista_link[6].label.ToUpper();
                blocco_7.IsVisible = true;
            }

            if (lista_link.Count > 7 && lista_link[7].enabled)
            {
                l_menu_8.Text = lista_link[7].label.ToUpper();
                blocco_8.IsVisible = true;
            }

            if (lista_link.Count > 8 && lista_link[8].enabled)
            {
                l_menu_9.Text = lista_link[8].label.ToUpper();
                blocco_9.IsVisible = true;
            }

            if (lista_link.Count > 9 && lista_link[9].enabled)
            {
                // Links beyond the tenth have no slot and are never shown.
                l_menu_10.Text = lista_link[9].label.ToUpper();
                blocco_10.IsVisible = true;
            }

        }

        void TapGesture_Tapped(object sender, EventArgs e)
        {
            // Compares the exact runtime type name, so only StackLayout and Frame senders are
            // handled and any other sender is ignored.
            var TypeElem = sender.GetType().Name;

            if (TypeElem.Equals("StackLayout"))
            {
                StackLayout box = (StackLayout)sender;
                var nome_blocco = box.ClassId;
                // Rebuilt with the same ordering as in Init, so index N-1 is the link that slot N
                // displays, as long as oggetto has not changed since Init.
                List<TalveLix.Models.Link> lista_link = oggetto.top_menu.profilo.link.OrderByDescending(x => x.enabled).ToList();
                string link = "";

                // Relies on each block's ClassId matching these names. A slot's navbar title is
                // set even when its URL is blank.
                if (nome_blocco.Equals("blocco_1"))
                {
                    link = lista_link[0].url;

                    pageContent.SetTitoloNavBar(lista_link[0].navbar_title);
                }

                if (nome_blocco.Equals("blocco_2"))
                {
                    link = lista_link[1].url;

                    pageContent.SetTitoloNavBar(lista_link[1].navbar_title);
                }

                if (nome_blocco.Equals("blocco_3"))
                {
                    link = lista_link[2].url;

                    pageContent.SetTitoloNavBar(lista_link[2].navbar_title);
                }

                if (nome_blocco.Equals("blocco_4"))
                {
                    link = lista_link[3].url;

                    pageContent.SetTitoloNavBar(lista_link[3].navbar_title);
                }

                if (nome_blocco.Equals("blocco_5"))
                {
                    link = lista_link[4].url;

                    pageContent.SetTitoloNavBar(lista_link[4].navbar_title);
                }

                if (nome_blocco.Equals("blocco_6"))
                {
                    link = lista_link[5].url;

                    pageContent.SetTitoloNavBar(lista_link[5].navbar_title);
                }

                if (nome_blocco.Equals("blocco_7"))
                {
                    link = lista_link[6].url;

                    pageContent.SetTitoloNavBar(lista_link[6].navbar_title);
                }

                if (nome_blocco.Equals("blocco_8"))
                {
                    link = lista_link[7].url;

                    pageContent.SetTitoloNavBar(lista_link[7].navbar_title);
                }

                if (nome_blocco.Equals("blocco_9"))
                {
                    link = lista_link[8].url;

                    pageContent.SetTitoloNavBar(lista_link[8].navbar_title);
                }

                if (nome_blocco.Equals("blocco_10"))
                {
                    link = lista_link[9].url;

                    pageContent.SetTitoloNavBar(lista_link[9].navbar_title);
                }

                // A blank URL leaves the page address as it is, but the title set above still
                // applies and the menu still closes.
                if (!string.IsNullOrWhiteSpace(link))
                {
                    pageContent.SetUrl(TalveLix.Utility.Sistema.URL_DOMINIO + link);
                }

                // Closing goes through the MenuVisible setter, which fades out and then hides the
                // view.
                MenuVisible = false;
            }
            else if(TypeElem.Equals("Frame"))
            {
                Frame box = (Frame)sender;
                // Tapping ContentSilver only closes the menu; a Frame with any other ClassId is
                // ignored.
                if (box.ClassId.Equals("ContentSilver"))
                {
                    MenuVisible = false;
                    
                }
            }


        }
    }
}
