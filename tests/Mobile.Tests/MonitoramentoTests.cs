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
            a.CriarUsuario("colisao@exemplo.com", "senha123", verificado: true);
            var t = a.Entrar("colisao@exemplo.com", "senha123");
            t.Esperar("Monitoramento");
            t.Comando("gps -23.5649 -46.6519 40");
            a.Em("tocar", "(imagem position)");
            t.Esperar("Avenida Paulista, 1000");
            a.Em("tocar", "(barra) OFF");
            t.Esperar("[notificacao] 192 Online: Estamos cuidando de você.");
            Assert.Contains("(barra) ON", t.Tela());
            a.EsperarServidor("1.0 Android - Start Monitoramento");

            t.Comando("acelerometro 0 0 78.5");
            t.Esperar("Foi detectado uma possivel colisão, deseja abrir um chamado?");
            t.Comando("responder Abrir Chamado");
            t.Esperar("Solicitação aberta com sucesso!");
            a.EsperarServidor("CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA POSSÍVEL COLISÃO.");
            t.Comando("responder Cancel");

            a.Em("tocar", "(barra) ON");
            Assert.DoesNotContain("[notificacao]", t.Esperar("(barra) OFF"));
        }
    }
}
