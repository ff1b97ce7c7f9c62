/*
 * Types that the profile JSON deserializes into; the lowercase snake_case property names match the
 * JSON keys, so Json.NET binds them by name without attributes. The root carries the top menu's
 * logo and links and the membership card's fields.
 */
using System.Collections.Generic;

namespace TalveLix.Models
{
    public class Link
    {
        public string label { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Only enabled links appear in the menu, as the tests check.
        /// </summary>
        public bool enabled { get; set; }
        public string navbar_title { get; set; }
    }

    public class Profilo
    {
        public string logo { get; set; }
        public List<Link> link { get; set; }
    }

    public class TopMenu
    {
        public Profilo profilo { get; set; }
    }

    public class Tessera
    {
        public string nome { get; set; }
        public string anno { get; set; }
        public string numero { get; set; }
        public string barcode { get; set; }
        public string immagine { get; set; }
        public bool verticale { get; set; }
        public string data_nascita { get; set; }
        public string regione { get; set; }
        public string diocesi { get; set; }
        public string circolo { get; set; }
    }

    public class RootObject
    {
        public TopMenu top_menu { get; set; }
        public Tessera tessera { get; set; }
    }
}
