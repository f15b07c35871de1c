/*
 * Exercises crash detection by feeding accelerometer readings to a signed-in phone with monitoring
 * on. The readings are taken in m/s², as the resting 9.8 suggests. 9.8 is about 1 g and must do
 * nothing, and 78.5 is about 8 g and asks whether to open a request. 150 on each axis, about 26.5
 * g as a vector, opens an urgent request and calls 192 without asking. Monitorando prepares each
 * test, and hooks or network changes are undone in finally blocks.
 */
using System.Threading.Tasks;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Crash-detection monitoring.</summary>
    [Collection("app")]
    public class MonitoramentoTests
    {
        readonly Ambiente a;
        public MonitoramentoTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void ColisaoDetectadaAbreChamado()
        {
            var t = Monitorando("colisao@exemplo.com");
            Assert.Contains("(barra) ON", t.Tela());
            // Switching monitoring on must log its start together with the app version.
            a.EsperarServidor("1.0 Android - Start Monitoramento");

            t.Comando("acelerometro 0 0 78.5");
            t.Esperar("Foi detectado uma possivel colisão, deseja abrir um chamado?");
            t.Comando("responder Abrir Chamado");
            t.Esperar("Solicitação aberta com sucesso!");
            // The server must receive the request with the automatic-collision complaint.
            a.EsperarServidor("CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA POSSÍVEL COLISÃO.");
            t.Comando("responder Cancel");

            a.Em("tocar", "(barra) ON");
            var desligado = t.Esperar("(barra) OFF");
            // Once monitoring is off, both the notification and the GPS-in-use marker must be
            // gone.
            Assert.DoesNotContain("[notificacao]", desligado);
            Assert.DoesNotContain("[gps em uso]", desligado);
        }

        [Fact]
        public void PrimeiroEnvioFalhaEANovaTentativaConfirma()
        {
            var t = Monitorando("tentativa@exemplo.com");
            var falhou = false;
            // Only the first POST of a request gets a 400 with no body. Later ones, the app's next
            // try included, reach the server.
            a.Antes = (ctx, next) =>
            {
                if (falhou || ctx.Request.Path != "/Api/Atendimento/Post") return next(ctx);
                falhou = true;
                ctx.Response.StatusCode = 400;
                return Task.CompletedTask;
            };
            try
            {
                t.Comando("acelerometro 0 0 78.5");
                t.Esperar("deseja abrir um chamado?");
                t.Comando("responder Abrir Chamado");
                t.Esperar("Solicitação aberta com sucesso!");
                // Proves the success came after the failed first send.
                Assert.True(falhou);
            }
            finally
            {
                // Cleared even on failure, so later tests are not affected.
                a.Antes = null;
            }
        }
    
        /// <summary>Signed in, with a fix in coverage unless comGps is false, and the monitoring switched on.</summary>
        Dispositivo.Telefone Monitorando(string email, bool comGps = true)
        {
            a.CriarUsuario(email, "senha123", verificado: true);
            var t = a.Entrar(email, "senha123");
            t.Esperar("Monitoramento");
            if (comGps)
            {
                // With a position set, tapping the position icon must resolve it to an address
                // inside coverage.
                t.Comando("gps -23.5649 -46.6519");
                a.Em("tocar", "(imagem position)");
                t.Esperar("Avenida Paulista, 1000");
            }
            // If monitoring was left on, it is switched off first so that the next tap starts it
            // afresh.
            if (t.Tela().Contains("(barra) ON")) a.Em("tocar", "(barra) ON");
            a.Em("tocar", "(barra) OFF");
            // Monitoring must show the 192 Online notification together with the GPS-in-use
            // marker.
            Assert.Contains("[gps em uso]", t.Esperar("[notificacao] 192 Online: Estamos cuidando de você."));
            return t;
        }

        [Fact]
        public void AcimaDe25gAbreOChamadoUrgenteSemPerguntarELiga192()
        {
            var t = Monitorando("forte@exemplo.com");
            t.Comando("acelerometro 150 150 150");
            t.Esperar("[chamada] tel:192");
            // The server must log the urgent complaint that names the 25 g threshold.
            a.EsperarServidor("*URGENTE* CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA FORTE COLISÃO.(25G+)");
            Assert.DoesNotContain("deseja abrir um chamado?", t.Tela());
        }

        [Fact]
        public void AcimaDe25gSemPosicaoLiga192()
        {
            var t = Monitorando("sem.posicao@exemplo.com", comGps: false);
            // No GPS fix: the wait for one gives up after ten seconds.
            t.Comando("acelerometro 150 150 150");
            t.Esperar("[chamada] tel:192", 30);
            // The server logs that the request could not finish because location was unavailable.
            a.EsperarServidor("Atendimento não concluido(Localização não habilitada)");
        }

        [Fact]
        public void AbaixoDe5gNadaEComOAppPausadoPerguntaNoutraAtividade()
        {
            var t = Monitorando("pausado@exemplo.com");
            t.Comando("acelerometro 0 0 9.8");
            Assert.DoesNotContain("[dialogo]", t.Esperar("(barra) ON"));

            // While the app is paused, the alert must come as a dialog from another activity, with
            // Sim and Não.
            t.Comando("pausar");
            t.Comando("acelerometro 0 0 78.5");
            t.Esperar("Monitoramento: Foi detectado uma possivel colisão, deseja abrir um chamado? {Sim | Não}");
            t.Comando("responder Sim");
            t.Esperar("Solicitação aberta com sucesso!");
            a.EsperarServidor("CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA POSSÍVEL COLISÃO.");
            // Brings the app back to the foreground after the paused-state check.
            t.Comando("retomar");
        }

        [Fact]
        public void SemInternetPerguntaSeLigaParaOSamu()
        {
            var t = Monitorando("offline@exemplo.com");
            t.Comando("rede off");
            try
            {
                t.Comando("acelerometro 0 0 78.5");
                t.Esperar("Não foi possível conectar com a internet, deseja ligar para o SAMU?");
                t.Comando("responder Ligar SAMU");
                t.Esperar("[chamada] tel:192");
            }
            finally
            {
                // The network is restored even when a step fails.
                t.Comando("rede on");
            }
        }
    }
}
