/*
 * Fetches the profile of the access token's owner from the Facebook Graph API and maps the JSON
 * onto FacebookProfile. Unlike the static API wrappers, this is an instance class with its own
 * short-lived HttpClient.
 */
using System;

using Atendimento.Model;
using Refit;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using Atendimento.Model.Auxiliares;

namespace Mobile.SAL
{
    public class apiFacebook
    {
        public async Task<FacebookProfile> GetFacebookProfileAsync(string accessToken)
        {
            
            // The field list in the query string decides which FacebookProfile properties can be
            // filled.
            var requestUrl = Constantes.FacebookGraphUrl + "/me/?fields=name,email,friends,religion,location,gender,birthday&access_token=" +
                accessToken;

            // A new HttpClient is created on every call and disposed when it returns.
            using var httpClient = new HttpClient();

            try
            {
                var userJson = await httpClient.GetStringAsync(requestUrl);

                return JsonConvert.DeserializeObject<FacebookProfile>(userJson);

            }
            catch (Exception)
            {
                // Any failure yields a new, empty profile rather than null or an exception.
                return new FacebookProfile();
            }
        }
    }
}
