/*
 * Wraps the patient endpoints and turns a 404 into a default result: null for a patient, a list or
 * a reference, and an empty record for a medical record. Any other error propagates to the caller.
 * Each call goes through a Refit proxy built on a newly created authorised HttpClient.
 */
using Atendimento.Model;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiPaciente
    {
        private static IPaciente apiClient
        {
            // The proxy and HttpClient are rebuilt on every read, so a token saved after login
            // applies to the next call.
            get { return RestService.For<IPaciente>(httpApiClient.Client, httpApiClient.Settings); }
        }

        public async static Task<Paciente> GetPaciente(Guid id)
        {
            try
            {
                return await apiClient.GetPaciente(id);
            }
            catch (ApiException apiException)
            {
                // A missing patient comes back as null instead of an exception. Every other HTTP
                // or transport error is rethrown unchanged.
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async static Task<List<Paciente>> GetPacientes(Guid idUsuario)
        {
            try
            {
                return await apiClient.GetPacientes(idUsuario);
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async static Task<List<Paciente>> GetPacientesEndereco(Guid idUsuario)
        {
            try
            {
                // Follows the same 404-to-null rule as GetPacientes; only the endpoint that is
                // called differs.
                return await apiClient.GetPacientesEndereco(idUsuario);
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async static Task<string> GetPacienteReferencia(Guid idPaciente)
        {
            try
            {
                // The endpoint's body is itself a JSON string literal, so it is parsed a second
                // time to strip the quotes and escapes. For example, a body of "\"ABC\"" becomes
                // ABC.
                return JsonConvert.DeserializeObject<string>(await apiClient.GetPacienteReferencia(idPaciente));
            }
            catch (ApiException apiException)
            {
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async static Task<Paciente> Post(Paciente paciente)
        {
            // There is no try block here, so any failure from the create call, including a 404,
            // reaches the caller as an exception.
            return await apiClient.Post(paciente);
        }

        public async static Task<FichaMedica> SalvarFichaMedica(FichaMedica fichaMedica)
        {
            return await apiClient.SalvarFichaMedica(fichaMedica);
        }

        public async static Task<FichaMedica> GetFichaMedica(Guid idPaciente)
        {
            try
            {
                return await apiClient.GetFichaMedica(idPaciente);
            }
            catch (ApiException apiException)
            {
                // A patient without a saved medical record gets a new, empty one tied to its id.
                // Callers can then edit it and pass it to SalvarFichaMedica without a null check.
                if (apiException.StatusCode == HttpStatusCode.NotFound) return new FichaMedica { IdPaciente = idPaciente };
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
