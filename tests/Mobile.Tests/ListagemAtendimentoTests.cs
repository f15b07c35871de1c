/*
 * Follows one request through the list of requests: view it, cancel it with a reason, resend it,
 * and then try a cancel that loses to a cancellation made through the API while the cancel page is
 * open. That API call runs inside Aparelho.Invocar and is waited on, so the server already has the
 * request cancelled when the page saves.
 */
using System.Linq;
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
            // Dismisses the success dialog so the menu can be reached.
            t.Comando("responder Cancel");
            t.Comando("menu");
            a.Em("tocar", "Atendimentos");
            Assert.Contains("Pessoa lista@exemplo.com — ABERTO - ", t.Esperar("Pessoa lista@exemplo.com"));
            a.Em("tocar", "Pessoa lista@exemplo.com");
            var tela = t.Esperar("febre alta");
            Assert.Contains("ABERTO", tela);
            // The detail shows the date as two digits, slash, two digits, slash, four digits,
            // followed by hours and minutes.
            Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d", tela);
            a.Em("tocar", "Cancelar Atendimento");
            t.Esperar("Descreva o motivo");
            // Writes the reason into screen element 1.
            t.Comando("escrever 1 engano");
            a.Em("tocar", "Salvar");
            t.Esperar("CANCELADO");
            a.Em("tocar", "Reenviar Atendimento");
            t.Esperar("Solicitação aberta com sucesso!");
            t.Comando("responder Cancel");

            // Cancelled elsewhere meanwhile: the cancel page tells it was already cancelled.
            t.Comando("menu");
            a.Em("tocar", "Atendimentos");
            t.Esperar("— ABERTO");
            a.Em("tocar", "— ABERTO");
            t.Esperar("Cancelar Atendimento");
            a.Em("tocar", "Cancelar Atendimento");
            t.Esperar("Descreva o motivo");
            Stubs.Aparelho.Invocar(async () =>
            {
                var usuario = await Mobile.SAL.apiUsuario.GetUsuarioPorEmail("lista@exemplo.com");
                // The resent request is the only open one, because the first was cancelled, so
                // First finds it.
                var aberto = (await Mobile.SAL.apiAtendimento.GetAtendimentos(usuario.Id)).First(x => x.IdAtendimentoStatus == Atendimento.Model.Enum.Enuns.EnumAtendimentoStatus.ABERTO);
                return await Mobile.SAL.apiAtendimento.Cancelar(new Atendimento.Model.Cancelamento { IdAtendimento = aberto.Id, DsMotivo = "pela central" });
            }).Wait();
            t.Comando("escrever 1 de novo");
            a.Em("tocar", "Salvar");
            t.Esperar("Este atendimento já foi cancelado.");
        }
    }
}
