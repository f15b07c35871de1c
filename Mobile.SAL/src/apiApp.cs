/*
 * Wraps two server calls, a mandatory-update check and a username/password login, behind static
 * methods that catch every exception. Login uses the security HTTP client and the update check
 * uses the general one, with the same serializer settings for both.
 */
using Atendimento.Model.Auxiliares;
using Newtonsoft.Json;
using Refit;
using System;
using System.Net.Http;

namespace Mobile.SAL
{
    public static class apiApp
    {
        /// <summary>
        /// As an expression-bodied property, each access builds a fresh Refit client over the
        /// shared HttpClient.
        /// </summary>
        static IApp apiClient => RestService.For<IApp>(httpApiClient.Client, httpApiClient.Settings);
        static IApp apiSecurityClient => RestService.For<IApp>(httpApiClient.Security, httpApiClient.Settings);

        public static async System.Threading.Tasks.Task<bool> AtualizacaoObrigatoria(string versao)
        {
            try
            {
                return await apiClient.AtualizacaoObrigatoria(versao);
            }
            catch
            {
                // Any failure reads as false, so the app is not forced to update.
                return false;
            }
        }

        public static async System.Threading.Tasks.Task<APIAuthToken> Autenticar(string username, string password)
        {
            try
            {
                var retObject = await apiSecurityClient.Autenticar(new LoginRequest()
                {
                    Username = username,
                    Password = password
                });

                // The endpoint returns the token as raw text, which is parsed here into
                // APIAuthToken.
                return JsonConvert.DeserializeObject<APIAuthToken>(retObject);
            }
            catch (Exception)
            {
                return JsonConvert.DeserializeObject<APIAuthToken>("");
            }
        }

    }
}
