/*
 * Sends an error message tagged with the user's id to the server. Nothing is caught here, so a
 * failed call reaches the caller.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Newtonsoft.Json;
using Refit;
using System;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiErro
    {
        static IErro apiClient => RestService.For<IErro>(httpApiClient.Client, httpApiClient.Settings);

        public static async Task ErroLog(Guid idUsuario, string erro)
        {
            await apiClient.ErroLog(idUsuario, erro);
        }
    }
}
