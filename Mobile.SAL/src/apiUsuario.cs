/*
 * Wraps the user endpoints: lookup by id, email or Facebook id, account changes, the city list,
 * login and password recovery. Lookups and login turn a 404 into null, and the password-check
 * methods turn a 404 into false. Usage logging swallows every error. Everything else lets the
 * error reach the caller. Each call builds a new Refit proxy over httpApiClient.Client, so the
 * stored token is read on every request.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiUsuario
    {
        private static IUsuario apiClient
        {
            // A new proxy is built on every read, so calls made before and after login use
            // different auth headers.
            get { return RestService.For<IUsuario>(httpApiClient.Client, httpApiClient.Settings); }
        }

        public async static Task<Usuario> GetUsuario(Guid id)
        {
            try
            {
                return await apiClient.GetUsuario(id);
            }
            catch (ApiException apiException)
            {
                // An unknown user id comes back as null. Any other failure is rethrown.
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        public async static Task LogUtilizacao(Guid idUsuario, string versao, string plataforma)
        {
            try
            {
                await apiClient.LogUtilizacao(idUsuario, versao, plataforma);
            }
            catch (Exception) { }
        }

        public async static Task Put(Guid id, Usuario usuario)
        {
            try
            {
                await apiClient.Put(id, usuario);
            }
            catch (ApiException)
            {
                throw;
            }
        }

        public async static Task Verificado(Guid id)
        {
            // There is no error handling here, so any HTTP or network failure propagates.
            await apiClient.Verificado(id);
        }

        public async static Task<Usuario> Post(Usuario usuario)
        {
            try
            {
                return await apiClient.Post(usuario);
            }
            catch (ApiException)
            {
                throw;
            }
        }

        public async static Task<Usuario> GetUsuarioPorFacebookId(string facebookId)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run off the captured context,
                // so callers must not assume they are back on the UI thread. A 404 below becomes
                // null, meaning no account is linked to this Facebook id.
                return await apiClient.GetUsuarioPorFacebookId(facebookId).ConfigureAwait(false);
            }
            catch (ApiException e)
            {
                if (e.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
        }

        public async static Task<Usuario> GetUsuarioPorEmail(string email)
        {
            try
            {
                // Here null, from a 404, means no account uses this email.
                return await apiClient.GetUsuarioPorEmail(email).ConfigureAwait(false);
            }
            catch (ApiException e)
            {
                if (e.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
        }

        public async static Task<List<Cidade>> GetCidades(int idEstado)
        {
            try
            {
                return await apiClient.GetCidades(idEstado);
            }
            catch (ApiException apiException)
            {
                // A state with no cities found gives null, not an empty list, so callers must
                // check for null.
                if (apiException.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
        }

        /// <summary>
        /// Null means 404 (wrong credentials); a lost connection and other HTTP errors propagate.
        /// </summary>
        public async static Task<Usuario> LoginPorEmailSenha(string email, string senha)
        {
            try
            {
                // The email and password are sent together in one ContaUsuarioModel body.
                return await apiClient.LoginPorEmailSenha(new ContaUsuarioModel { Email = email, Senha = senha });
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound) return null;
                else throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async static Task EnviarEmailRecuperacaoSenha(string email)
        {
            try
            {
                await apiClient.EnviarEmailRecuperacaoSenha(new ContaUsuarioModel { Email = email });
            }
            catch (ApiException e)
            {
                // A 404 returns normally, so the caller cannot tell an unknown email from a sent
                // message.
                if (e.StatusCode == HttpStatusCode.NotFound) return;
                else throw;
            }
        }

        public async static Task<bool> ValidarCodigoAlteracaoSenha(string email, string codigo)
        {
            try
            {
                return await apiClient.ValidarCodigoAlteracaoSenha(new ContaUsuarioModel { Email = email, Codigo = codigo });
            }
            catch (ApiException ex)
            {
                // A 404 is read as an invalid code, giving false. Other HTTP errors still throw.
                if (ex.StatusCode == HttpStatusCode.NotFound) return false;
                else throw;
            }
        }

        public async static Task<bool> AlterarSenha(string email, string senha, string novaSenha)
        {
            try
            {
                // The current and new passwords go in one body. A 404 returns false, for example
                // when the current password does not match.
                return await apiClient.AlterarSenha(new ContaUsuarioModel { Email = email, Senha = senha, NovaSenha = novaSenha });
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound) return false;
                else throw;
            }
        }

        public async static Task<bool> AlterarSenhaCodigo(string email, string codigo, string senha)
        {
            try
            {
                // The reset code replaces the current password. The new password goes in
                // NovaSenha, and the Senha field is left unset.
                return await apiClient.AlterarSenhaCodigo(new ContaUsuarioModel { Email = email, Codigo = codigo, NovaSenha = senha });
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound) return false;
                else throw;
            }
        }
    }
}
