/*
 * Checks the sign-in screen and app start-up: what a new install shows, sign-in by e-mail and
 * password, the phone check for unverified users, behaviour with the network or the back end down,
 * the bearer token, and the saved user in Configuracoes. Screen tests go through the shared
 * Ambiente. API tests call apiUsuario and Configuracoes through Aparelho.Invocar and await their
 * tasks. Tests that stop the server or the network restore them before ending.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Atendimento.Model;
using Mobile.SAL;
using Stubs;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Build, start and sign in with e-mail and password.</summary>
    [Collection("app")]
    public class EntrarTests
    {
        readonly Ambiente a;
        public EntrarTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void SemUsuarioSalvoMostraOLogin()
        {
            // With no saved user, the login screen must list every entry checked below.
            var tela = a.Novo().Esperar("Acessar");
            Assert.Contains("E-mail:", tela);
            Assert.Contains("Senha:", tela);
            Assert.Contains("Criar Conta", tela);
            Assert.Contains("facebook", tela);
            Assert.Contains("esqueceu a senha?", tela);
            Assert.Contains("Termo de Uso (EULA)", tela);
        }

        [Fact]
        public void EntrarAbreAInicialERegistraOUsoComAVersaoDoManifesto()
        {
            var t = a.Entrar("maria@exemplo.com", "segredo1");
            var tela = t.Esperar("Monitoramento");
            Assert.Contains("(mapa", tela);
            t.Comando("menu");
            Assert.Contains("Hospitais Próximos", t.Esperar("Meus Dados"));
            // The server must have logged the sign-in with " 1.0 Android", the version the test
            // name ties to the manifest.
            a.EsperarServidor(" 1.0 Android");

            // The server and the app started again: the saved user, kept by both, goes straight home.
            a.ReiniciarServidor();
            t.Reiniciar(apagarDados: false);
            Assert.DoesNotContain("Acessar", t.Esperar("Monitoramento"));

            // Started while the back end is down: the no-internet page, whose retry goes home.
            a.Servidor.StopAsync().Wait();
            try
            {
                t.Reiniciar(apagarDados: false);
                t.Esperar("Tente novamente!");
            }
            finally
            {
                // The server is started again even when the wait fails, so the following tests
                // still have a back end.
                a.ReiniciarServidor();
            }
            a.Em("tocar", "Tente novamente!");
            // With the server back, the retry must skip the login screen because the user is still
            // saved.
            Assert.DoesNotContain("Acessar", t.Esperar("Monitoramento"));
        }

        [Fact]
        public void UsuarioNaoVerificadoPassaPelaConfirmacaoDoTelefone()
        {
            a.CriarUsuario("novo.sms@exemplo.com", "senha123", verificado: false);
            var t = a.Entrar("novo.sms@exemplo.com", "senha123");
            // The SMS page's web view goes to the SMS stand-in, which confirms at once and goes
            // back with the page's state: the user is verified and goes home.
            t.Esperar("Monitoramento");
            // The flag stored on the server must now be true.
            Assert.True(Aparelho.Invocar(() => apiUsuario.GetUsuarioPorEmail("novo.sms@exemplo.com")).Result.FlVerificado);
        }

        [Fact]
        public void SenhaErradaAvisaELimpaOsCampos()
        {
            var t = a.Entrar("maria@exemplo.com", "errada");
            var tela = t.Esperar("Email ou senha inválidos!");
            // Carriage returns are dropped and a newline is added, so the E-mail line matches
            // "E-mail: \n" even when it ends the screen text.
            Assert.Contains("E-mail: \n", tela.Replace("\r", "") + "\n");
            Assert.DoesNotContain("maria@exemplo.com", tela);
        }

        [Fact]
        public void EmailVazioPedeOEmail()
        {
            var t = a.Novo();
            t.Esperar("Acessar");
            // Taps screen element 3 with the e-mail left empty.
            t.Comando("tocar 3");
            t.Esperar("Informe o Email");
        }

        [Fact]
        public void SemRedeAbreAPaginaSemInternetETentaDeNovo()
        {
            var t = a.Novo();
            // With the network off, a restart that wipes data must show the retry page instead of
            // the login screen.
            t.Comando("rede off");
            t.Reiniciar(apagarDados: true);
            t.Esperar("Tente novamente!");
            t.Comando("rede on");
            // After the network is back, the retry must move on, here to a screen offering
            // Permitir.
            t.Comando("tocar 1");
            t.Esperar("Permitir");
        }

        [Fact]
        public async Task TokenGuardadoEEnviadoE404ViraNulo()
        {
            a.Novo().Esperar("Acessar");
            // Every /Api call needs the bearer token that the start stored.
            using var http = new HttpClient();
            // A plain HttpClient sends no bearer token, so the server must answer 401.
            var semToken = await http.GetAsync(a.Url + "/Api/Usuario/GetUsuarioPorEmail?email=maria@exemplo.com");
            Assert.Equal(HttpStatusCode.Unauthorized, semToken.StatusCode);
            // The token stored at start-up is read from Configuracoes on the app's side.
            Assert.NotNull(Aparelho.Invocar(() => Configuracoes.APIToken)?.AccessToken);

            var maria = await Aparelho.Invocar(() => apiUsuario.GetUsuarioPorEmail("maria@exemplo.com"));
            Assert.Equal("Maria Souza", maria.Nome);
            // An unknown e-mail must yield null rather than an exception.
            Assert.Null(await Aparelho.Invocar(() => apiUsuario.GetUsuarioPorEmail("ninguem@exemplo.com")));
            // A wrong password must also yield null.
            Assert.Null(await Aparelho.Invocar(() => apiUsuario.LoginPorEmailSenha("maria@exemplo.com", "errada")));
        }

        [Fact]
        public void ConfiguracoesGuardaOUsuarioNoArmazenamento()
        {
            a.Novo().Esperar("Acessar");
            var lido = Aparelho.Invocar(() =>
            {
                Configuracoes.Usuario = new Usuario { Nome = "Ana", Email = "ana@exemplo.com", IdSexo = Atendimento.Model.Enum.Enuns.EnumSexo.FEMININO };
                // Setting Usuario must store the user under the key "usuario", where Recuperar
                // reads it back.
                return Configuracoes.Recuperar<Usuario>("usuario");
            });
            Assert.Equal("ana@exemplo.com", lido.Email);
            Assert.Equal(Atendimento.Model.Enum.Enuns.EnumSexo.FEMININO, lido.IdSexo);
            // Invocar needs a result, so the lambda returns 0. Setting null must clear the saved
            // user.
            Aparelho.Invocar(() => { Configuracoes.Usuario = null; return 0; });
            Assert.Null(Aparelho.Invocar(() => Configuracoes.Usuario));
        }
    }
}
