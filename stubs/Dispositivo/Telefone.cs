// Part of the phone stand-in: the phone with the app installed. It starts the app's
// MainLauncher activity on its main thread, then takes commands and shows the screen.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Stubs;

namespace Dispositivo
{
    public class Telefone
    {
        Tela ultima;

        /// <summary>Starts the phone's main thread on a thread of its own and launches the app.</summary>
        public static Telefone Ligar(string armazenamento)
        {
            Aparelho.Armazenamento = armazenamento;
            Directory.CreateDirectory(armazenamento);
            var pronto = new ManualResetEventSlim();
            var thread = new Thread(() => Aparelho.Executar(() =>
            {
                Sistema.IniciarApp(typeof(Mobile.App).Assembly);
                pronto.Set();
            })) { IsBackground = true, Name = "principal" };
            thread.Start();
            pronto.Wait();
            return new Telefone();
        }

        /// <summary>
        /// Closes the app and launches it again, as a user who quits it and starts it anew;
        /// with apagarDados the phone's storage is emptied first, as for a new install.
        /// </summary>
        public void Reiniciar(bool apagarDados)
        {
            Aparelho.Invocar(() =>
            {
                foreach (var servico in Sistema.Servicos.Keys.ToList()) new Android.Content.Context().StopService(new Android.Content.Intent(null, servico));
                foreach (var atividade in Sistema.Atividades.ToList()) atividade.Finish();
                return 0;
            });
            // What the closed app still had under way (a save of its settings, an answer) ends first.
            Thread.Sleep(300);
            Aparelho.Invocar(() =>
            {
                Aparelho.Limpar();
                if (apagarDados && Directory.Exists(Aparelho.Armazenamento)) Directory.Delete(Aparelho.Armazenamento, true);
                if (apagarDados) Aparelho.Permissoes.Clear();
                Directory.CreateDirectory(Aparelho.Armazenamento);
                Sistema.IniciarApp(typeof(Mobile.App).Assembly);
                return 0;
            });
            ultima = null;
        }

        /// <summary>The screen as it is now; what is on it can be acted on by number.</summary>
        public string Tela()
        {
            ultima = Aparelho.Invocar(() => Dispositivo.Tela.Montar());
            var texto = ultima.ToString();
            Aparelho.LimparToasts();
            return texto;
        }

        /// <summary>Runs one command on the screen last shown; answers what went wrong, or null.</summary>
        public string Comando(string comando)
        {
            // The app closed and opened again; storage, permissions and network stay as they are.
            if (comando.Trim() == "reiniciar") { Reiniciar(apagarDados: false); return null; }
            if (ultima == null) Tela();
            return Aparelho.Invocar(() => ultima.Executar(comando));
        }

        /// <summary>Shows the screen until it holds the text, or fails after the time given.</summary>
        public string Esperar(string texto, int segundos = 20)
        {
            var limite = DateTime.UtcNow.AddSeconds(segundos);
            string tela = "";
            while (DateTime.UtcNow < limite)
            {
                tela = Aparelho.Invocar(() => Dispositivo.Tela.Montar()).ToString();
                if (tela.Contains(texto))
                {
                    // The screen is taken once it holds the text and has stopped changing.
                    Thread.Sleep(200);
                    var depois = Aparelho.Invocar(() => Dispositivo.Tela.Montar()).ToString();
                    if (depois == tela)
                    {
                        Tela();
                        return tela;
                    }
                    continue;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException($"'{texto}' não apareceu na tela:\n{tela}");
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var armazenamento = Environment.GetEnvironmentVariable("TELEFONE_ARMAZENAMENTO")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "telefone-atendimento");
            var telefone = Telefone.Ligar(armazenamento);
            Thread.Sleep(1500);
            Console.WriteLine(telefone.Tela());
            string linha;
            while ((linha = Console.ReadLine()) != null)
            {
                if (linha.Trim() == "sair") break;
                var erro = telefone.Comando(linha);
                if (erro != null) Console.WriteLine("! " + erro);
                Thread.Sleep(1000);
                Console.WriteLine();
                Console.WriteLine(telefone.Tela());
            }
            Aparelho.Parar();
        }
    }
}
