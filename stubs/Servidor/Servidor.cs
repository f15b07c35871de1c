// Stand-in for the three servers the app talks to, on 127.0.0.1, seeded from dados.json beside
// it, its state kept in the file SERVIDOR_DADOS names (in memory when unset): the app's back end
// (/token and /Api/...), the maps web service (/maps/api/...) and Facebook's sign-in (a plain
// sign-in stand-in: /facebook/...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Atendimento.Model.Enum.Enuns;

namespace Servidor
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var url = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("SERVIDOR_URL") ?? "http://127.0.0.1:5080";
            var app = Construir(url, Environment.GetEnvironmentVariable("SERVIDOR_DADOS"));
            Console.WriteLine("Servidor em " + url);
            app.Run();
        }

        /// <summary>The server, listening on url once started; its data kept in arquivo when given.</summary>
        public static WebApplication Construir(string url, string arquivo = null)
        {
            var builder = WebApplication.CreateBuilder();
            // Logging providers are cleared, so the host writes no log lines to the console,
            // unlike a default WebApplication builder, which adds a console logger; only this
            // file's own Console.WriteLine output reaches standard output.
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var estado = new Estado(Path.Combine(AppContext.BaseDirectory, "dados.json"), arquivo);
            app.Use(async (ctx, next) => { await next(); estado.Gravar(); });
            Rotas.Mapear(app, estado);
            return app;
        }
    }

    /// <summary>The servers' data, in memory and, when a file is named, in that file.</summary>
    public class Estado
    {
        [JsonIgnore] public readonly object Trava = new object();
        [JsonIgnore] public readonly JObject Dados;
        public readonly HashSet<string> Tokens = new HashSet<string>();
        public readonly List<Usuario> Usuarios = new List<Usuario>();
        public readonly Dictionary<Guid, string> Senhas = new Dictionary<Guid, string>();
        public readonly Dictionary<string, string> CodigosSenha = new Dictionary<string, string>();
        public readonly List<Paciente> Pacientes = new List<Paciente>();
        public readonly Dictionary<Guid, FichaMedica> Fichas = new Dictionary<Guid, FichaMedica>();
        public readonly List<Atendimento.Model.Atendimento> Atendimentos = new List<Atendimento.Model.Atendimento>();
        public readonly List<Cancelamento> Cancelamentos = new List<Cancelamento>();
        public readonly List<string> Logs = new List<string>();
        public readonly Dictionary<string, string> TokensFacebook = new Dictionary<string, string>();
        public readonly Dictionary<string, List<JObject>> PaginasLugares = new Dictionary<string, List<JObject>>();
        [JsonIgnore] public readonly List<Estado_> Estados;
        [JsonIgnore] public readonly List<Cidade> Cidades;
        readonly string arquivo;
        string gravado;

        public class Estado_ { public int Id; public string UF; public string NmEstado; }

        public Estado(string semente, string arquivo)
        {
            Dados = JObject.Parse(File.ReadAllText(semente));
            Estados = Dados["estados"].ToObject<List<Estado_>>();
            Cidades = Dados["cidades"].Select(c => new Cidade
            {
                Id = (int)c["Id"],
                IdEstado = (int)c["IdEstado"],
                NmCidade = (string)c["NmCidade"],
                IdCliente = (int?)c["IdCliente"],
            }).ToList();
            this.arquivo = arquivo;
            if (arquivo != null && File.Exists(arquivo))
            {
                gravado = File.ReadAllText(arquivo);
                JsonConvert.PopulateObject(gravado, this);
                return;
            }
            foreach (JObject u in Dados["usuarios"])
            {
                var usuario = u.ToObject<Usuario>();
                usuario.Id = Guid.NewGuid();
                usuario.Ativo = true;
                Usuarios.Add(usuario);
                Senhas[usuario.Id] = usuario.Senha;
            }
        }

        /// <summary>Writes the data to the file when it changed since it was read or last written.</summary>
        public void Gravar()
        {
            if (arquivo == null) return;
            lock (Trava)
            {
                var texto = JsonConvert.SerializeObject(this);
                if (texto == gravado) return;
                File.WriteAllText(arquivo, texto);
                gravado = texto;
            }
        }

        /// <summary>A city with its state, as the app reads it.</summary>
        public Cidade ComEstado(Cidade c)
        {
            if (c == null) return null;
            var e = Estados.First(x => x.Id == c.IdEstado);
            return new Cidade { Id = c.Id, IdEstado = c.IdEstado, IdCliente = c.IdCliente, NmCidade = c.NmCidade, Estado = new Atendimento.Model.Estado { Id = e.Id, UF = e.UF, NmEstado = e.NmEstado } };
        }

        public Cidade CidadePorNome(string uf, string nome)
        {
            var estado = Estados.FirstOrDefault(e => string.Equals(e.UF, uf, StringComparison.OrdinalIgnoreCase));
            return estado == null ? null : Cidades.FirstOrDefault(c => c.IdEstado == estado.Id && Texto.Igual(c.NmCidade, nome));
        }
    }

    public static class Texto
    {
        /// <summary>Upper case without accents, for matching names as people type them.</summary>
        public static string Normalizar(string s)
        {
            if (s == null) return "";
            var sb = new StringBuilder();
            foreach (var ch in s.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark) sb.Append(ch);
            return sb.ToString().ToUpperInvariant().Trim();
        }

        public static bool Igual(string a, string b) => Normalizar(a) == Normalizar(b);

        public static string Digitos(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());
    }

    public static class Json
    {
        public static IResult Ok(object valor) => Results.Content(JsonConvert.SerializeObject(valor), "application/json", Encoding.UTF8);

        public static async Task<T> Ler<T>(HttpRequest request)
        {
            using var leitor = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await leitor.ReadToEndAsync());
        }
    }
}
