/*
 * Tests sign-in with Facebook. An unknown profile leads to a prefilled registration, and a second
 * install finds the same user by its Facebook id. The SMS verification page is driven directly by
 * firing navigation events on its web view. The page and the web view are built and used inside
 * Aparelho.Invocar, and the screen is then read through the Ambiente's Telefone.
 */
using Atendimento.Model;
using Mobile.Pages;
using Mobile.SAL;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Sign in with Facebook.</summary>
    [Collection("app")]
    public class FacebookTests
    {
        readonly Ambiente a;
        public FacebookTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void ContaDesconhecidaAbreOCadastroPreenchidoComOPerfil()
        {
            var t = a.Novo();
            t.Esperar("Acessar");
            a.Em("tocar", "facebook");
            // The registration opens with the name, e-mail and sex taken from the Facebook
            // profile.
            var tela = t.Esperar("Nome: João Facebook");
            Assert.Contains("Email: joao@exemplo.com", tela);
            Assert.Contains("Sexo: MASCULINO", tela);
            a.Em("escrever", "DDD:", "21");
            a.Em("escrever", "Telefone:", "977776666");
            a.Em("tocar", "(botão) Salvar");
            // Not verified yet: the SMS check, then home.
            t.Esperar("Monitoramento");
            var usuario = Aparelho.Invocar(() => apiUsuario.GetUsuarioPorEmail("joao@exemplo.com")).Result;
            // The saved user carries the Facebook id, so a later sign-in can find it.
            Assert.Equal("10150000000000001", usuario.FacebookId);
            Assert.True(usuario.FlVerificado);

            // Facebook again on a new install: the same user, found by its Facebook id, goes home.
            t = a.Novo();
            t.Esperar("Acessar");
            a.Em("tocar", "facebook");
            t.Esperar("Monitoramento");
            // After the second sign-in, Configuracoes.Usuario must be the user saved the first
            // time.
            Assert.Equal(usuario.Id, Aparelho.Invocar(() => Configuracoes.Usuario.Id));
        }

        [Fact]
        public void VerificacaoPorSmsIgnoraOutroEstadoEFalhaSemAutenticacao()
        {
            a.Novo().Esperar("Acessar");
            var (pagina, web) = Aparelho.Invocar(() =>
            {
                // The page gets a current user before it is built.
                Configuracoes.Usuario = new Usuario { Email = "sms@exemplo.com" };
                var p = new FacebookVerificarSMS();
                // Assumes the page's content is a ScrollView holding the WebView; a different
                // layout makes these casts throw.
                return (p, (WebView)((ScrollView)p.Content).Content);
            });
            var retorno = a.Url + "/Static/login_facebook.html";

            // Fires Navigating as if the web view had loaded the return page with a state
            // belonging to another request.
            Aparelho.Invocar(() => { web.SendNavigating(Navegando(retorno + "?status=PARTIALLY_AUTHENTICATED&code=abc&state=outro")); return 0; });
            // Another state is not this page's answer: nothing is checked with the server.
            System.Threading.Thread.Sleep(500);
            Assert.DoesNotContain("Ocorreu um problema na verificação", a.Telefone.Tela());

            // NOT_AUTHENTICATED must report the problem and go back to the login screen.
            Aparelho.Invocar(() => { web.SendNavigating(Navegando(retorno + "?status=NOT_AUTHENTICATED")); return 0; });
            var tela = a.Telefone.Esperar("Ocorreu um problema na verificação");
            Assert.Contains("Acessar", tela);
        }

        /// <summary>
        /// Builds the arguments of a new-page navigation, with the URL used as both the source and
        /// the target.
        /// </summary>
        static WebNavigatingEventArgs Navegando(string url) =>
            new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
    }
}
