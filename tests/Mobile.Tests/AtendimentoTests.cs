/*
 * Drives the app through emergency-care requests and checks what the screen and the back end show.
 * Each test works on the shared Ambiente that xUnit injects through the "app" collection, whose
 * tests do not run in parallel. A test that sets Antes to intercept server requests resets it in a
 * finally block before the next test runs. Screens are read as text and matched with Esperar,
 * Assert.Contains and regular expressions.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Stubs;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Request emergency care from the map screen.</summary>
    [Collection("app")]
    public class AtendimentoTests
    {
        readonly Ambiente a;
        /// <summary>
        /// xUnit passes in the collection's shared Ambiente, so state left by one test is seen by
        /// the next.
        /// </summary>
        public AtendimentoTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void SolicitarAtendimentoParaOProprioUsuario()
        {
            var t = a.ComAtendimento("pedido@exemplo.com", "dor no peito");
            var tela = t.Esperar("Solicitação aberta com sucesso!");
            // The protocol number must be three groups of three digits after one or more spaces,
            // for example "informe o Nº 123 456 789.".
            Assert.Matches(@"informe o Nº +\d{3} \d{3} \d{3}\.", tela);
            Assert.Contains("Discar 192", tela);
            // Answering the dialog with its 192 button must lead to a call, shown on screen as
            // "[chamada] tel:192".
            t.Comando("responder Discar 192");
            t.Esperar("[chamada] tel:192");
        }

        [Fact]
        public void NumeroVazioNaRespostaOfereceNovaTentativa()
        {
            var respondido = false;
            // The hook sees requests before the normal server. Only the first POST to
            // /Api/Atendimento/Post gets a JSON body with an empty IdSSO, and the flag then lets
            // every later request, the retry included, pass on to next.
            a.Antes = (ctx, next) =>
            {
                if (respondido || ctx.Request.Path != "/Api/Atendimento/Post") return next(ctx);
                respondido = true;
                ctx.Response.ContentType = "application/json";
                return ctx.Response.WriteAsync("{\"IdSSO\":\"\"}");
            };
            try
            {
                var t = a.PedirAtendimento("sem.numero@exemplo.com", "febre");
                t.Esperar("Ocorreu um problema no envio do atendimento para o SAMU.");
                t.Comando("responder Tentar Novamente");
                // The retry reaches the real handler, so a well-formed protocol number must
                // appear, and the longer limit of 30 gives the resend time to finish.
                Assert.Matches(@"informe o Nº +\d{3} \d{3} \d{3}\.", t.Esperar("Solicitação aberta com sucesso!", 30));
            }
            finally
            {
                // Cleared even when an assertion fails, so later tests in the collection do not
                // get the empty answer.
                a.Antes = null;
            }
        }

        [Fact]
        public void IdadeEmMesesContaSoOsMesesInteiros()
        {
            // 89 days from January 1 is March 31: two whole months and the days of a third.
            var usuario = new Atendimento.Model.Usuario { DataNascimento = DateTime.Today.AddDays(-89) };
            // The age is 2, with the unit MESES: the partial third month is dropped.
            Assert.Equal(2, usuario.Idade);
            Assert.Equal(Atendimento.Model.Enum.Enuns.EnumTipoIdade.MESES, usuario.IdTipoIdade);
        }
    
        [Fact]
        public void BuscaToqueNoMapaOutroPacienteDuplicadoEForaDaCobertura()
        {
            a.CriarUsuario("outro@exemplo.com", "senha123", verificado: true);
            var t = a.Entrar("outro@exemplo.com", "senha123");
            t.Esperar("Monitoramento");

            // Search an address by text and pick the suggestion.
            a.Em("escrever", "(busca)", "Barão de Jaguara");
            a.Em("buscar", "(busca)");
            t.Esperar("Rua Barão de Jaguara, 900");
            a.Em("tocar", "Rua Barão de Jaguara, 900");
            t.Esperar("(pino) Local do atendimento - Rua Barão de Jaguara, 900");

            // A tap on the map moves the care address; outside coverage only 192 is offered.
            Assert.Null(t.Comando("mapa -23.9663 -46.3336"));
            var tela = t.Esperar("Avenida Ana Costa, 300");
            // These coordinates fall outside coverage, so the 192 button must be offered and the
            // request button must be absent.
            Assert.Contains("Fora da área de cob. Discar 192", tela);
            Assert.DoesNotContain("Solicitar atendimento", tela);
            a.Em("tocar", "Fora da área de cob. Discar 192");
            t.Esperar("[chamada] tel:192");

            // Another patient typed in, in a covered city.
            t.Comando("mapa -23.5503 -46.6339");
            t.Esperar("Praça da Sé, 1");
            // The patient-data icon opens the fields for someone other than the signed-in user.
            a.Em("tocar", "(imagem icone_dados_paciente)");
            a.Em("escrever", "Paciente:", "José Visitante");
            a.Em("escolher", "Tipo da Idade", "Ano(s)");
            a.Em("escrever", "] Idade:", "70");
            a.Em("escolher", "(escolha) Sexo", "Masculino");
            a.Em("tocar", "Solicitar atendimento");
            t.Esperar("Confirmar Solicitação");

            // The complaint left empty: the validator's message and nothing sent.
            a.Em("tocar", "Confirmar Solicitação");
            t.Esperar("'Queixa principal' não pode ser vazio.");
            // Nothing about the visitor may reach the server output, which proves the empty
            // complaint stopped the send before any call.
            Assert.DoesNotContain("José Visitante: ", a.SaidaServidor.ToString());

            a.Em("escrever", "Queixa Primaria", "queda");
            a.Em("tocar", "Confirmar Solicitação");
            t.Esperar("Solicitação aberta com sucesso!");
            // The server must log the visitor's name with the complaint, so the typed-in patient
            // was sent, not the user.
            a.EsperarServidor("para José Visitante: queda");
            t.Comando("responder Cancel");

            // A second request while the first is open.
            t.Comando("voltar");
            t.Esperar("Solicitar atendimento");
            a.Em("tocar", "Solicitar atendimento");
            a.Em("escrever", "Queixa Primaria", "tontura");
            a.Em("tocar", "Confirmar Solicitação");
            // While the first request is still open, a second one is refused with this message and
            // no new protocol.
            t.Esperar("Atendimento em andamento!");
        }
    }
}
