/*
 * Checks the nearby-hospitals list built from a GPS position: only health places are listed,
 * nearest first. Tapping a hospital opens the map at it, pulling the list refreshes the order from
 * a new position, and with no position the page reports failure.
 */
using System;
using System.Linq;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Nearby hospitals.</summary>
    [Collection("app")]
    public class HospitaisTests
    {
        readonly Ambiente a;
        public HospitaisTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void ListaOsHospitaisMaisPertoPrimeiroSoOsDeSaude()
        {
            var t = a.Entrar("maria@exemplo.com", "segredo1");
            t.Esperar("Monitoramento");
            t.Comando("gps -23.5649 -46.6519");
            t.Comando("menu");
            a.Em("tocar", "Hospitais Próximos");
            var tela = t.Esperar("Hospital Municipal Campinas");
            Assert.DoesNotContain("Farmácia Paulista", tela);
            Assert.DoesNotContain("Clínica Odontológica", tela);
            // List rows contain " — ", so the first such line is the first hospital listed.
            var linhas = tela.Split('\n');
            Assert.Contains("(pino) Hospital Santa Catarina", tela);
            // Nearest first: the list starts with the hospital beside the fix.
            Assert.Contains("Hospital Nove de Julho", linhas.First(l => l.Contains(" — ")));

            a.Em("tocar", "Hospital Municipal Campinas");
            // Tapping the Campinas hospital opens the map at its latitude.
            t.Esperar("(mapa em -22.92");

            // After the position moves to Campinas, pulling the list must reorder it so that
            // hospital shows as [2].
            t.Comando("gps -22.9056 -47.0608");
            a.Em("puxar", "(lista)");
            t.Esperar("[2] Hospital Municipal Campinas");
        }
    
        [Fact]
        public void SemPosicaoAvisaQueFalhouObterALocalizacao()
        {
            var t = a.Entrar("maria@exemplo.com", "segredo1");
            t.Esperar("Monitoramento");
            t.Comando("menu");
            a.Em("tocar", "Hospitais Próximos");
            // No gps command is sent, so there is no position. The longer limit of 30 lets the
            // location attempt fail, and the loading marker must be gone.
            Assert.DoesNotContain("[carregando]", t.Esperar("Falha ao obter localização! tente novamente!", 30));
        }
    }
}
