using Xunit;

namespace Mobile.Tests
{
    /// <summary>My requests: list, view, cancel, resend.</summary>
    [Collection("app")]
    public class ListagemAtendimentoTests
    {
        readonly Ambiente a;
        public ListagemAtendimentoTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void VerCancelarEReenviar()
        {
            var t = a.ComAtendimento("lista@exemplo.com", "febre alta");
            t.Comando("responder Cancel");
            t.Comando("menu");
            a.Em("tocar", "Atendimentos");
            Assert.Contains("Pessoa lista@exemplo.com — ABERTO - ", t.Esperar("Pessoa lista@exemplo.com"));
            a.Em("tocar", "Pessoa lista@exemplo.com");
            var tela = t.Esperar("febre alta");
            Assert.Contains("ABERTO", tela);
            Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d", tela);
            a.Em("tocar", "Cancelar Atendimento");
            t.Esperar("Descreva o motivo");
            t.Comando("escrever 1 engano");
            a.Em("tocar", "Salvar");
            t.Esperar("CANCELADO");
            a.Em("tocar", "Reenviar Atendimento");
            t.Esperar("Solicitação aberta com sucesso!");
        }
    }
}
