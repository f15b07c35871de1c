/*
 * Walks the information, settings and sign-out entries of the side menu, and checks that the terms
 * of use show the server's text.
 */
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Information pages, terms of use, side menu, settings and sign out.</summary>
    [Collection("app")]
    public class MenuTests
    {
        readonly Ambiente a;
        public MenuTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void TermoDeUsoMostraOTextoDoServidor()
        {
            a.Novo().Esperar("Acessar");
            a.Em("tocar", "Termo de Uso (EULA)");
            // The text is read through the Ambiente's phone.
            a.Telefone.Esperar("Termo de uso do aplicativo de atendimento.");
        }

        [Fact]
        public void InformacoesConfiguracoesESair()
        {
            var t = a.Entrar("maria@exemplo.com", "segredo1");
            t.Esperar("Monitoramento");
            t.Comando("menu");
            a.Em("tocar", "Informações");
            t.Esperar("Quando ligar 192");
            // Pulling the list to refresh must keep the item.
            a.Em("puxar", "(lista)");
            t.Esperar("Quando ligar 192");
            a.Em("tocar", "Quando ligar 192");
            t.Esperar("Ligue 192 em caso de urgência");
            t.Comando("menu");
            a.Em("tocar", "Configurações");
            t.Esperar("Alertas");
            t.Comando("menu");
            a.Em("tocar", "Sair");
            t.Esperar("Acessar");
            // Signed out, the side menu is gone with the home page.
            Assert.Equal("esta tela não tem menu", t.Comando("menu"));
            // A restart that keeps data must still open the login screen, which shows that signing
            // out cleared the saved user.
            t.Reiniciar(apagarDados: false);
            t.Esperar("Acessar");
        }
    }
}
