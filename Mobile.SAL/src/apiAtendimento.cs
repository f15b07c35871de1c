/*
 * Static facade over the IAtendimento Refit interface for Atendimento records and city lookups.
 * Each method forwards one call and turns specific HTTP error statuses into an empty result. A 404
 * becomes null for the reads, and a 400 becomes null or false for the create, release and city
 * calls. Every other exception propagates, so callers must handle both null results and a thrown
 * ApiException.
 */
using Atendimento.Model;
using static Atendimento.Model.Enum.Enuns;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiAtendimento
    {
        /// <summary>
        /// Being expression-bodied, this builds a new Refit client over the shared
        /// httpApiClient.Client for every call below.
        /// </summary>
        static IAtendimento apiClient => RestService.For<IAtendimento>(httpApiClient.Client, httpApiClient.Settings);

        public static async System.Threading.Tasks.Task<Atendimento.Model.Atendimento> GetAtendimento(int id)
        {
            try
            {
                return await apiClient.GetAtendimento(id);
            }
            catch (ApiException ex)
            {
                // A missing record yields null instead of an exception, and any other status
                // rethrows with its original stack.
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<string> GetIdSSOAtendimento(int id)
        {
            try
            {
                var ret = await apiClient.GetIdSSOAtendimento(id);

                // The body arrives as a JSON-encoded string, so deserializing strips the quotes: a
                // body of "abc", quotes included, returns abc.
                return JsonConvert.DeserializeObject<string>(ret);

            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<EnumCancelamentoStatus> Cancelar(Cancelamento cancelamento)
        {
            try
            {
                // Unlike the other calls, no status is treated as a result here, and every failure
                // reaches the caller.
                return await apiClient.Cancelar(cancelamento);

            }
            catch (ApiException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<List<Atendimento.Model.Atendimento>> GetAtendimentos(Guid idUsuario)
        {
            try
            {
                // Reads fail soft only on 404, giving null rather than an empty list.
                return await apiClient.GetAtendimentos(idUsuario);
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<Atendimento.Model.Atendimento> Post(Atendimento.Model.Atendimento atendimento)
        {
            try
            {
                return await apiClient.Post(atendimento);
            }
            catch (ApiException ex)
            {
                // A rejected create (400) returns null rather than throwing, and other statuses
                // rethrow.
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<bool> LiberaNovoAtendimento(Guid idPaciente)
        {
            try
            {
                return await apiClient.LiberaNovoAtendimento(idPaciente);
            }
            catch (ApiException ex)
            {
                // A 400 is read as a refusal and returns false.
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                    return false;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<List<Atendimento.Model.Atendimento>> GetAtendimentosRecebidos(Guid idUsuario)
        {
            try
            {
                return await apiClient.GetAtendimentosRecebidos(idUsuario);
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<Cidade> GetCidade(Cidade cidade)
        {
            try
            {
                // Only the state's UF and the city name are sent. A null Estado throws
                // NullReferenceException, which the general catch rethrows.
                return await apiClient.GetCidade(cidade.Estado.UF, cidade.NmCidade).ConfigureAwait(false);
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                    return null;

                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static async System.Threading.Tasks.Task<List<Cidade>> GetCidades(Cidade[] cidades)
        {
            try
            {
                // Exactly two cities are required, sent as two UF/name pairs in array order. Any
                // other length, such as three cities, returns null without calling the server.
                if (cidades.Length == 2)
                {
                    return await apiClient.GetCidades(cidades[0].Estado.UF, cidades[0].NmCidade, cidades[1].Estado.UF, cidades[1].NmCidade);
                }
                else
                {
                    return null;
                }

            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.BadRequest)
                    return null;

                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
