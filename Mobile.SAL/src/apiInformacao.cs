/*
 * Fetches information items from the API through a Refit client. Lookup failures become null: a
 * 404 gives null, any other HTTP error status propagates, and an error without an HTTP status
 * gives null.
 */
using Atendimento.Model;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiInformacao
    {
        /// <summary>
        /// Each read builds a new Refit proxy over a new HttpClient from httpApiClient.Client, so
        /// the auth token is read again on every call.
        /// </summary>
        private static IInformacao apiClient { get { return RestService.For<IInformacao>(httpApiClient.Client, httpApiClient.Settings); } }

        public async static Task<List<Informacao>> GetLista()
        {
            try
            {
                return await apiClient.GetLista();
            }
            catch (ApiException apiException)
            {
                // A 404 means nothing to show, so the caller gets null. Any other HTTP status is
                // rethrown.
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                return null;
            }            
        }

        public async static Task<Informacao> GetConteudo(int id)
        {
            try
            {
                return await apiClient.GetConteudo(id);
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
