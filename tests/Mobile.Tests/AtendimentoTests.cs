using System.Linq;
using Stubs;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Request emergency care from the map screen.</summary>
    [Collection("app")]
    public class AtendimentoTests
    {
        readonly Ambiente a;
        public AtendimentoTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void SolicitarAtendimentoParaOProprioUsuario()
        {
            a.CriarUsuario("pedido@exemplo.com", "senha123", verificado: true);
            var t = a.Entrar("pedido@exemplo.com", "senha123");
            t.Esperar("Monitoramento");
            t.Comando("gps -23.5649 -46.6519");
            a.Em("tocar", "(imagem position)");
            t.Esperar("Avenida Paulista, 1000");
            a.Em("tocar", "(imagem icone_dados_paciente)");
            a.Em("tocar", "Pessoa pedido@exemplo.com", null);
            a.Em("tocar", "Solicitar atendimento");
            t.Esperar("Confirmar Solicitação");
            a.Em("escrever", "Queixa Primaria", "dor no peito");
            a.Em("tocar", "Confirmar Solicitação");
            var tela = t.Esperar("Solicitação aberta com sucesso!");
            Assert.Contains("Discar 192", tela);
            t.Comando("responder Discar 192");
            t.Esperar("[chamada] tel:192");
        }
    }
}
