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
            var tela = t.Esperar("Nome: João Facebook");
            Assert.Contains("Email: joao@exemplo.com", tela);
        }
    }
}
