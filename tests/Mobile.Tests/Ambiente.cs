using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Dispositivo;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>
    /// The stand-in server on a free 127.0.0.1 port and one phone with the app, pointed at it.
    /// The app and the phone are one per process, so every test runs in this one collection.
    /// </summary>
    public class Ambiente : IDisposable
    {
        public readonly string Url;
        public WebApplication Servidor;
        readonly string dadosServidor = Path.Combine(Directory.CreateTempSubdirectory("servidor-testes-").FullName, "dados.json");
        public readonly Telefone Telefone;
        public readonly StringWriter SaidaServidor = new StringWriter();
        /// <summary>Runs before the server's routes while set: a test's own failure of one request.</summary>
        public Func<Microsoft.AspNetCore.Http.HttpContext, Microsoft.AspNetCore.Http.RequestDelegate, System.Threading.Tasks.Task> Antes;

        public Ambiente()
        {
            var escuta = new TcpListener(IPAddress.Loopback, 0);
            escuta.Start();
            var porta = ((IPEndPoint)escuta.LocalEndpoint).Port;
            escuta.Stop();
            Url = "http://127.0.0.1:" + porta;

            Environment.SetEnvironmentVariable("ATENDIMENTO_API_URL", Url);
            Environment.SetEnvironmentVariable("ATENDIMENTO_MAPS_URL", Url + "/maps/api");
            Environment.SetEnvironmentVariable("ATENDIMENTO_HOST_INTERNET", "localhost");
            Environment.SetEnvironmentVariable("ATENDIMENTO_FACEBOOK_DIALOG_URL", Url + "/facebook/dialog/oauth");
            Environment.SetEnvironmentVariable("ATENDIMENTO_FACEBOOK_GRAPH_URL", Url + "/facebook");
            Environment.SetEnvironmentVariable("ATENDIMENTO_FACEBOOK_SMS_URL", Url + "/facebook/sms");

            Console.SetOut(TextWriter.Synchronized(SaidaServidor));
            ReiniciarServidor();
            Telefone = Telefone.Ligar(Path.Combine(Path.GetTempPath(), "telefone-testes-" + porta));
        }

        /// <summary>The server stopped, if it runs, and started again on the data it kept.</summary>
        public void ReiniciarServidor()
        {
            Servidor?.StopAsync().Wait();
            Servidor = global::Servidor.Program.Construir(Url, dadosServidor);
            Servidor.Use((ctx, next) => Antes?.Invoke(ctx, next) ?? next(ctx));
            Servidor.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>A new account made through the server's own Post, as the back end's admin would.</summary>
        public JObject CriarUsuario(string email, string senha, bool verificado)
        {
            using var http = new HttpClient { BaseAddress = new Uri(Url) };
            var token = JObject.Parse(http.PostAsync("/token", new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string>
            {
                ["username"] = "teste", ["password"] = "teste", ["grant_type"] = "password"
            })).Result.Content.ReadAsStringAsync().Result)["access_token"].ToString();
            http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("bearer", token);
            var corpo = new JObject { ["Email"] = email, ["Senha"] = senha, ["Nome"] = "Pessoa " + email, ["DDD"] = "11", ["Telefone"] = "9" + Math.Abs(email.GetHashCode() % 100000000).ToString("00000000"), ["IdSexo"] = 1, ["IdCidade"] = 3550308, ["DataNascimento"] = "2000-01-01T00:00:00+00:00" };
            var usuario = JObject.Parse(http.PostAsync("/Api/Usuario/Post", new StringContent(corpo.ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
            if (verificado) http.GetAsync("/Api/Usuario/Verificado?id=" + usuario["Id"]).Wait();
            return usuario;
        }

        /// <summary>The app started anew on a phone with no saved data; the location prompt answered.</summary>
        public Telefone Novo()
        {
            // A new install: no user kept by the app in memory either.
            Stubs.Aparelho.Invocar(() => { if (Xamarin.Forms.Application.Current != null) Configuracoes.Usuario = null; return 0; });
            Telefone.Reiniciar(apagarDados: true);
            Telefone.Esperar("Permitir");
            Telefone.Comando("responder Permitir");
            return Telefone;
        }

        /// <summary>Signed in as the given user from the login page.</summary>
        public Telefone Entrar(string email, string senha)
        {
            var t = Novo();
            t.Esperar("Acessar");
            t.Comando("escrever 1 " + email);
            t.Comando("escrever 2 " + senha);
            t.Comando("tocar 3");
            return t;
        }

        /// <summary>The number the screen shows before the first numbered line that holds the text.</summary>
        public int Numero(string texto)
        {
            foreach (var linha in Telefone.Tela().Split('\n'))
            {
                var m = System.Text.RegularExpressions.Regex.Match(linha, @"\[(\d+)\]");
                if (m.Success && linha.Contains(texto)) return int.Parse(m.Groups[1].Value);
            }
            throw new InvalidOperationException($"nada numerado com '{texto}' na tela:\n{Telefone.Tela()}");
        }

        /// <summary>The number of the first numbered line after the line that holds the label.</summary>
        public int Depois(string rotulo)
        {
            var linhas = Telefone.Tela().Split('\n');
            var i = System.Array.FindIndex(linhas, l => l.Contains(rotulo));
            for (i++; i > 0 && i < linhas.Length; i++)
            {
                var m = System.Text.RegularExpressions.Regex.Match(linhas[i], @"\[(\d+)\]");
                if (m.Success) return int.Parse(m.Groups[1].Value);
            }
            throw new InvalidOperationException($"nada numerado depois de '{rotulo}'");
        }

        /// <summary>Runs a command on the numbered element that holds the text: "tocar", "Acessar".</summary>
        public void Em(string comando, string texto, string argumento = null)
        {
            var erro = Telefone.Comando($"{comando} {Numero(texto)}{(argumento == null ? "" : " " + argumento)}");
            if (erro != null) Assert.Fail(erro + ":\n" + Telefone.Tela());
        }

        /// <summary>Signed in as a new verified user, a request made from the map for the user.</summary>
        public Telefone ComAtendimento(string email, string queixa)
        {
            var t = PedirAtendimento(email, queixa);
            t.Esperar("Solicitação aberta com sucesso!");
            return t;
        }

        /// <summary>Signed in as a new verified user, a request for the user confirmed on the map's screens.</summary>
        public Telefone PedirAtendimento(string email, string queixa)
        {
            CriarUsuario(email, "senha123", verificado: true);
            var t = Entrar(email, "senha123");
            t.Esperar("Monitoramento");
            t.Comando("gps -23.5649 -46.6519");
            Em("tocar", "(imagem position)");
            t.Esperar("Avenida Paulista, 1000");
            Em("tocar", "(imagem icone_dados_paciente)");
            Em("tocar", "Pessoa " + email);
            Em("tocar", "Solicitar atendimento");
            var confirmacao = t.Esperar("Confirmar Solicitação");
            Assert.Contains("Pessoa " + email, confirmacao);
            // The user's age comes from the birth date.
            Assert.Contains($"{DateTime.Today.Year - 2000} ANOS", confirmacao);
            Assert.Contains("Avenida Paulista, 1000 - Bela Vista, São Paulo - SP", confirmacao);
            Em("escrever", "Queixa Primaria", queixa);
            Em("tocar", "Confirmar Solicitação");
            return t;
        }

        /// <summary>Waits for the server to print the text on its output.</summary>
        public void EsperarServidor(string texto)
        {
            for (int i = 0; i < 100 && !SaidaServidor.ToString().Contains(texto); i++) System.Threading.Thread.Sleep(100);
            Assert.Contains(texto, SaidaServidor.ToString());
        }

        public void Dispose()
        {
            Servidor.StopAsync().Wait();
            Directory.Delete(Path.GetDirectoryName(dadosServidor), true);
        }
    }

    [CollectionDefinition("app")]
    public class ColecaoApp : ICollectionFixture<Ambiente> { }
}
