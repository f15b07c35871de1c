// Stand-in for the phone itself (part of the Android stand-in): its main thread, what it shows
// over the app (dialogs, toasts, notifications, calls), its sensors, GPS and network. The phone
// program (stubs/Dispositivo) and the tests type into it; the Android and plugin stand-ins read
// from it and write to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    /// <summary>A dialog open on the screen; the user answers it with one of its buttons or a text.</summary>
    public class Dialogo
    {
        public string Titulo;
        public string Mensagem;
        public List<string> Botoes = new List<string>();
        public Action<string> Responder;
    }

    public static class Aparelho
    {
        static readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        static Thread principal;
        static readonly object trava = new object();

        public static bool RedeLigada = true;
        public static string Armazenamento;

        public static readonly List<Dialogo> Dialogos = new List<Dialogo>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly Dictionary<int, string> Notificacoes = new Dictionary<int, string>();
        public static readonly List<string> Chamadas = new List<string>();
        public static readonly List<string> Enderecos = new List<string>();
        public static string Carregando;
        /// <summary>Some app asks the GPS for updates: the phone shows the location icon.</summary>
        public static bool GpsEmUso;

        /// <summary>The user's answers to permission prompts, kept until the app's data is erased.</summary>
        public static readonly Dictionary<string, string> Permissoes = new Dictionary<string, string>();

        /// <summary>Last GPS fix typed by the user: latitude, longitude, speed in m/s.</summary>
        public static (double lat, double lng, float velocidade)? Gps;
        public static event Action<double, double, float> GpsMudou;
        public static event Action<float[]> AcelerometroMudou;

        public static bool NaThreadPrincipal => Thread.CurrentThread == principal;

        /// <summary>Runs the main thread's loop on the calling thread until Parar is called.</summary>
        public static void Executar(Action inicio)
        {
            principal = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new Contexto());
            Postar(inicio);
            foreach (var acao in fila.GetConsumingEnumerable())
            {
                try { acao(); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
            }
        }

        public static void Postar(Action acao) => fila.Add(acao);

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public static T Invocar<T>(Func<T> funcao)
        {
            if (NaThreadPrincipal) return funcao();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Postar(() => { try { tcs.SetResult(funcao()); } catch (Exception ex) { tcs.SetException(ex); } });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public static void Parar() => fila.CompleteAdding();

        public static void MostrarDialogo(Dialogo d) { lock (trava) Dialogos.Add(d); }

        public static bool ResponderDialogo(string resposta)
        {
            Dialogo d;
            lock (trava)
            {
                d = Dialogos.LastOrDefault();
                if (d == null) return false;
                Dialogos.Remove(d);
            }
            d.Responder(resposta);
            return true;
        }

        public static void Toast(string texto) { lock (trava) Toasts.Add(texto); }

        public static void Ligar(string numero) { lock (trava) Chamadas.Add(numero); }

        public static void Abrir(string endereco)
        {
            if (endereco.StartsWith("tel:")) Ligar(endereco);
            else lock (trava) Enderecos.Add(endereco);
        }

        public static void NovoGps(double lat, double lng, float velocidade)
        {
            Gps = (lat, lng, velocidade);
            GpsMudou?.Invoke(lat, lng, velocidade);
        }

        public static void NovoAcelerometro(float[] valores) => AcelerometroMudou?.Invoke(valores);

        /// <summary>What the phone shows over the app, one line each.</summary>
        public static List<string> Sobreposicoes()
        {
            var linhas = new List<string>();
            lock (trava)
            {
                if (Carregando != null) linhas.Add("[carregando] " + Carregando);
                foreach (var d in Dialogos)
                    linhas.Add("[dialogo] " + (string.IsNullOrEmpty(d.Titulo) ? "" : d.Titulo + ": ") + d.Mensagem +
                               (d.Botoes.Count > 0 ? " {" + string.Join(" | ", d.Botoes) + "}" : ""));
                foreach (var t in Toasts) linhas.Add("[toast] " + t);
                foreach (var n in Notificacoes) linhas.Add("[notificacao] " + n.Value);
                if (GpsEmUso) linhas.Add("[gps em uso]");
                foreach (var c in Chamadas) linhas.Add("[chamada] " + c);
                foreach (var e in Enderecos) linhas.Add("[aberto] " + e);
            }
            return linhas;
        }

        /// <summary>Nothing shown over the app and no GPS fix: the phone as switched on.</summary>
        public static void Limpar()
        {
            lock (trava)
            {
                Dialogos.Clear(); Toasts.Clear(); Notificacoes.Clear(); Chamadas.Clear(); Enderecos.Clear();
                Carregando = null; Gps = null;
            }
        }

        /// <summary>Toasts are seen once: the screen shown after them no longer has them.</summary>
        public static void LimparToasts() { lock (trava) Toasts.Clear(); }

        class Contexto : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Postar(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invocar(() => { d(state); return 0; });
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
