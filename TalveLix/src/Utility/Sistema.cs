namespace TalveLix.Utility
{
    public static class Sistema
    {
        // The server's root, ending in '/'; the start points it at the real server.
        public static string URL_DOMINIO = "https://example.org/";

        // Paths relative to URL_DOMINIO.
        public const string URL_PROFILO = "api/profilo.json";
        public const string URL_PROFILO_UTENTE = "pagine/profilo_utente.html";
        public const string URL_STORICO_TESSERE = "pagine/storico_tessere.html";
        public const string URL_MAPPA_CIRCOLI = "pagine/mappa_circoli.html";
    }
}
