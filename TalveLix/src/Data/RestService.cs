/*
 * Downloads the profile JSON from URL_DOMINIO plus the profile path, with the domain read at each
 * call, and deserializes it into a RootObject using one reused HttpClient.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalveLix.Models;
using TalveLix.Utility;

namespace TalveLix.Data
{
    public class RestService
    {
        HttpClient client = new HttpClient();

        public async Task<RootObject> GetProfilo()
        {
            string json = await client.GetStringAsync(Sistema.URL_DOMINIO + Sistema.URL_PROFILO);
            return JsonConvert.DeserializeObject<RootObject>(json);
        }
    }
}
