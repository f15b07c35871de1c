// Routes of the stand-in server: the back end's /token and every /Api route IApp.cs declares,
// with the rules the app's callers expect; the maps web service computed from dados.json; and
// Facebook's sign-in dialogs and profile (a plain sign-in stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using static Atendimento.Model.Enum.Enuns;

namespace Servidor
{
    public static class Rotas
    {
        static readonly Random sorteio = new Random();

        public static void Mapear(WebApplication app, Estado s)
        {
            // The back end answers /Api only with a token it issued.
            app.Use(async (ctx, next) =>
            {
                if (ctx.Request.Path.StartsWithSegments("/Api"))
                {
                    var auth = ctx.Request.Headers.Authorization.ToString();
                    var token = auth.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7) : null;
                    bool valido;
                    lock (s.Trava) valido = token != null && s.Tokens.Contains(token);
                    if (!valido) { ctx.Response.StatusCode = 401; return; }
                }
                await next();
            });

            // Any non-empty username and password get a token without being checked against the
            // stored passwords. The token then stays valid for as long as the server runs, despite
            // the one-day expiry it advertises.
            app.MapPost("/token", async (HttpRequest req) =>
            {
                var form = await req.ReadFormAsync();
                if (form["grant_type"] != "password" || string.IsNullOrEmpty(form["username"]) || string.IsNullOrEmpty(form["password"]))
                    return Results.BadRequest();
                var token = Guid.NewGuid().ToString("N");
                lock (s.Trava) s.Tokens.Add(token);
                return Json.Ok(new Dictionary<string, object>
                {
                    ["access_token"] = token,
                    ["token_type"] = "bearer",
                    ["expires_in"] = "86399",
                    [".expires"] = DateTimeOffset.Now.AddDays(1),
                });
            });

            // The answer is always false, so no app version is ever forced to update.
            app.MapGet("/Api/App/AtualizacaoObrigatoria", (string versao) => Json.Ok(false));
            app.MapPost("/Api/Erro/ErroLog", (HttpRequest req) => { Console.WriteLine("ErroLog: " + req.QueryString); return Results.Ok(); });

            MapearUsuario(app, s);
            MapearPaciente(app, s);
            MapearAtendimento(app, s);
            MapearInformacao(app, s);
            MapearMapas(app, s);
            MapearFacebook(app, s);
        }

        static Usuario UsuarioPorId(Estado s, Guid id) => s.Usuarios.FirstOrDefault(u => u.Id == id);
        static Usuario UsuarioPorEmail(Estado s, string email) => s.Usuarios.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

        /// <summary>A user as the app reads it: with its city, its password blank.</summary>
        static Usuario Publico(Estado s, Usuario u)
        {
            var copia = Newtonsoft.Json.JsonConvert.DeserializeObject<Usuario>(Newtonsoft.Json.JsonConvert.SerializeObject(u));
            copia.Senha = "";
            copia.Cidade = s.ComEstado(s.Cidades.FirstOrDefault(c => c.Id == u.IdCidade));
            return copia;
        }

        static IResult UsuarioOu404(Estado s, Usuario u) => u == null ? Results.NotFound() : Json.Ok(Publico(s, u));

        static void MapearUsuario(WebApplication app, Estado s)
        {
            app.MapGet("/Api/Usuario/GetUsuario", (Guid id) => { lock (s.Trava) return UsuarioOu404(s, UsuarioPorId(s, id)); });
            app.MapGet("/Api/Usuario/GetUsuarioPorEmail", (string email) => { lock (s.Trava) return UsuarioOu404(s, UsuarioPorEmail(s, email)); });
            app.MapGet("/Api/Usuario/GetUsuarioPorFacebookId", (string facebookId) =>
            {
                lock (s.Trava) return UsuarioOu404(s, s.Usuarios.FirstOrDefault(u => u.FacebookId != null && u.FacebookId == facebookId));
            });

            app.MapPost("/Api/Usuario/Post", async (HttpRequest req) =>
            {
                var usuario = await Json.Ler<Usuario>(req);
                lock (s.Trava)
                {
                    if (string.IsNullOrWhiteSpace(usuario.Email) || UsuarioPorEmail(s, usuario.Email) != null)
                        return Results.BadRequest();
                    usuario.Id = Guid.NewGuid();
                    usuario.Ativo = true;
                    usuario.FlVerificado = false;
                    usuario.DataCadastro = DateTimeOffset.Now;
                    s.Senhas[usuario.Id] = usuario.Senha;
                    usuario.Senha = null;
                    s.Usuarios.Add(usuario);
                    return Json.Ok(Publico(s, usuario));
                }
            });

            app.MapPut("/Api/Usuario/Put", async (Guid id, HttpRequest req) =>
            {
                var dados = await Json.Ler<Usuario>(req);
                lock (s.Trava)
                {
                    var u = UsuarioPorId(s, id);
                    if (u == null) return Results.NotFound();
                    u.Nome = dados.Nome; u.DDD = dados.DDD; u.Telefone = dados.Telefone; u.IdSexo = dados.IdSexo;
                    u.DataNascimento = dados.DataNascimento; u.Endereco = dados.Endereco; u.Numero = dados.Numero;
                    u.Bairro = dados.Bairro; u.CEP = dados.CEP; u.IdCidade = dados.IdCidade; u.ReferenciaComplemento = dados.ReferenciaComplemento;
                    u.FacebookId = dados.FacebookId ?? u.FacebookId;
                    return Results.Ok();
                }
            });

            app.MapGet("/Api/Usuario/Verificado", (Guid id) =>
            {
                lock (s.Trava)
                {
                    var u = UsuarioPorId(s, id);
                    if (u == null) return Results.NotFound();
                    u.FlVerificado = true;
                    return Results.Ok();
                }
            });

            app.MapGet("/Api/Usuario/LogUtilizacao", (Guid idUsuario, string versao, string plataforma) =>
            {
                var linha = $"LogUtilizacao {idUsuario} {versao} {plataforma}";
                lock (s.Trava) s.Logs.Add(linha);
                Console.WriteLine(linha);
                return Results.Ok();
            });

            app.MapGet("/Api/Usuario/GetCidades", (int idEstado) =>
            {
                lock (s.Trava)
                {
                    if (!s.Estados.Any(e => e.Id == idEstado)) return Results.NotFound();
                    return Json.Ok(s.Cidades.Where(c => c.IdEstado == idEstado).OrderBy(c => c.NmCidade).Select(c => s.ComEstado(c)).ToList());
                }
            });

            app.MapPost("/Api/Usuario/LoginPorEmailSenha", async (HttpRequest req) =>
            {
                var conta = await Json.Ler<ContaUsuarioModel>(req);
                lock (s.Trava)
                {
                    var u = UsuarioPorEmail(s, conta.Email);
                    if (u == null || s.Senhas.GetValueOrDefault(u.Id) != conta.Senha) return Results.NotFound();
                    return Json.Ok(Publico(s, u));
                }
            });

            app.MapPost("/Api/Usuario/EnviarEmailRecuperacaoSenha", async (HttpRequest req) =>
            {
                var conta = await Json.Ler<ContaUsuarioModel>(req);
                lock (s.Trava)
                {
                    var u = UsuarioPorEmail(s, conta.Email);
                    if (u == null) return Results.NotFound();
                    // The recovery code is four digits from 1000 to 9999 and is only printed to
                    // the console; no e-mail is sent.
                    var codigo = sorteio.Next(1000, 10000).ToString();
                    s.CodigosSenha[u.Email.ToLowerInvariant()] = codigo;
                    Console.WriteLine($"E-mail de recuperação de senha para {u.Email}: código {codigo}");
                    return Results.Ok();
                }
            });

            app.MapPost("/Api/Usuario/ValidarCodigoAlteracaoSenha", async (HttpRequest req) =>
            {
                var conta = await Json.Ler<ContaUsuarioModel>(req);
                lock (s.Trava)
                {
                    if (UsuarioPorEmail(s, conta.Email) == null) return Results.NotFound();
                    return Json.Ok(s.CodigosSenha.GetValueOrDefault(conta.Email.ToLowerInvariant()) == conta.Codigo);
                }
            });

            app.MapPost("/Api/Usuario/AlterarSenha", async (HttpRequest req) =>
            {
                var conta = await Json.Ler<ContaUsuarioModel>(req);
                lock (s.Trava)
                {
                    var u = UsuarioPorEmail(s, conta.Email);
                    if (u == null) return Results.NotFound();
                    if (s.Senhas.GetValueOrDefault(u.Id) != conta.Senha || string.IsNullOrEmpty(conta.NovaSenha)) return Json.Ok(false);
                    s.Senhas[u.Id] = conta.NovaSenha;
                    return Json.Ok(true);
                }
            });

            app.MapPost("/Api/Usuario/AlterarSenhaCodigo", async (HttpRequest req) =>
            {
                var conta = await Json.Ler<ContaUsuarioModel>(req);
                lock (s.Trava)
                {
                    var u = UsuarioPorEmail(s, conta.Email);
                    if (u == null) return Results.NotFound();
                    var chave = u.Email.ToLowerInvariant();
                    if (s.CodigosSenha.GetValueOrDefault(chave) != conta.Codigo || string.IsNullOrEmpty(conta.NovaSenha)) return Json.Ok(false);
                    s.CodigosSenha.Remove(chave);
                    s.Senhas[u.Id] = conta.NovaSenha;
                    return Json.Ok(true);
                }
            });
        }

        /// <summary>The user's patients: the user and the active family members.</summary>
        static List<Paciente> PacientesDoUsuario(Estado s, Guid idUsuario)
        {
            var lista = new List<Paciente>();
            var u = UsuarioPorId(s, idUsuario);
            if (u != null) lista.Add(Publico(s, u));
            lista.AddRange(s.Pacientes.Where(p => p.IdUsuario == idUsuario && p.Ativo).Select(p => ComCidade(s, p)));
            return lista;
        }

        static Paciente ComCidade(Estado s, Paciente p)
        {
            p.Cidade = s.ComEstado(s.Cidades.FirstOrDefault(c => c.Id == p.IdCidade));
            return p;
        }

        static void MapearPaciente(WebApplication app, Estado s)
        {
            app.MapGet("/Api/Paciente/GetPaciente", (Guid id) =>
            {
                lock (s.Trava)
                {
                    var p = s.Pacientes.FirstOrDefault(x => x.Id == id);
                    if (p != null) return Json.Ok(ComCidade(s, p));
                    var u = UsuarioPorId(s, id);
                    return u == null ? Results.NotFound() : Json.Ok(Publico(s, u));
                }
            });
            app.MapGet("/Api/Paciente/GetPacientes", (Guid idUsuario) => { lock (s.Trava) return Json.Ok(PacientesDoUsuario(s, idUsuario)); });
            app.MapGet("/Api/Paciente/GetPacientesEndereco", (Guid idUsuario) => { lock (s.Trava) return Json.Ok(PacientesDoUsuario(s, idUsuario)); });
            app.MapGet("/Api/Paciente/GetPacienteReferencia", (Guid idPaciente) =>
            {
                lock (s.Trava)
                {
                    var p = (Paciente)s.Pacientes.FirstOrDefault(x => x.Id == idPaciente) ?? UsuarioPorId(s, idPaciente);
                    return p == null ? Results.NotFound() : Json.Ok(Newtonsoft.Json.JsonConvert.SerializeObject(p.ReferenciaComplemento));
                }
            });

            app.MapPost("/Api/Paciente/Post", async (HttpRequest req) =>
            {
                var paciente = await Json.Ler<Paciente>(req);
                lock (s.Trava)
                {
                    paciente.Cidade = null;
                    if (paciente.Id == Guid.Empty) paciente.Id = Guid.NewGuid();
                    s.Pacientes.RemoveAll(p => p.Id == paciente.Id);
                    s.Pacientes.Add(paciente);
                    return Json.Ok(ComCidade(s, paciente));
                }
            });

            app.MapPost("/Api/Paciente/SalvarFichaMedica", async (HttpRequest req) =>
            {
                var ficha = await Json.Ler<FichaMedica>(req);
                lock (s.Trava) s.Fichas[ficha.IdPaciente] = ficha;
                return Json.Ok(ficha);
            });
            app.MapGet("/Api/Paciente/GetFichaMedica", (Guid idPaciente) =>
            {
                lock (s.Trava) return s.Fichas.TryGetValue(idPaciente, out var f) ? Json.Ok(f) : Results.NotFound();
            });
        }

        static bool EmAberto(Atendimento.Model.Atendimento a) =>
            a.IdAtendimentoStatus == EnumAtendimentoStatus.ABERTO || a.IdAtendimentoStatus == EnumAtendimentoStatus.RECEBIDO;

        /// <summary>The user's requests: asked from the user's phone or for one of the user's patients.</summary>
        static IEnumerable<Atendimento.Model.Atendimento> DoUsuario(Estado s, Guid idUsuario)
        {
            var u = UsuarioPorId(s, idUsuario);
            if (u == null) return Enumerable.Empty<Atendimento.Model.Atendimento>();
            var pacientes = PacientesDoUsuario(s, idUsuario).Select(p => p.Id).ToHashSet();
            return s.Atendimentos.Where(a => a.NrTelefoneSolicitante == u.DDD + u.Telefone || pacientes.Contains(a.IdPaciente));
        }

        static void MapearAtendimento(WebApplication app, Estado s)
        {
            app.MapGet("/Api/Atendimento/GetAtendimento", (int id) =>
            {
                lock (s.Trava) { var a = s.Atendimentos.FirstOrDefault(x => x.Id == id); return a == null ? Results.NotFound() : Json.Ok(a); }
            });
            app.MapGet("/Api/Atendimento/GetIdSSOAtendimento", (int id) =>
            {
                lock (s.Trava) { var a = s.Atendimentos.FirstOrDefault(x => x.Id == id); return a == null ? Results.NotFound() : Json.Ok(Newtonsoft.Json.JsonConvert.SerializeObject(a.IdSSO)); }
            });
            app.MapGet("/Api/Atendimento/GetAtendimentos", (Guid idUsuario) =>
            {
                lock (s.Trava) return Json.Ok(DoUsuario(s, idUsuario).OrderByDescending(a => a.DtAberturaAtendimento).ToList());
            });
            app.MapGet("/Api/Atendimento/GetAtendimentosRecebidos", (Guid idUsuario) =>
            {
                lock (s.Trava) return Json.Ok(DoUsuario(s, idUsuario).Where(a => a.IdAtendimentoStatus == EnumAtendimentoStatus.RECEBIDO).ToList());
            });
            app.MapGet("/Api/Atendimento/LiberaNovoAtendimento", (Guid idPaciente) =>
            {
                lock (s.Trava) return Json.Ok(!s.Atendimentos.Any(a => a.IdPaciente == idPaciente && EmAberto(a)));
            });

            app.MapPost("/Api/Atendimento/Post", async (HttpRequest req) =>
            {
                var a = await Json.Ler<Atendimento.Model.Atendimento>(req);
                lock (s.Trava)
                {
                    if (a != null && a.Paciente == null)
                        a.Paciente = (Paciente)s.Pacientes.FirstOrDefault(p => p.Id == a.IdPaciente) ?? (Paciente)UsuarioPorId(s, a.IdPaciente);
                    if (a == null || a.Lat == null || a.Lng == null || a.IdCidade == null || string.IsNullOrWhiteSpace(a.QueixaPrimaria) || a.Paciente == null)
                        return Results.BadRequest();

                    var doSolicitante = s.Atendimentos.FirstOrDefault(x => EmAberto(x) && x.NrTelefoneSolicitante == a.NrTelefoneSolicitante);
                    if (doSolicitante != null) return Json.Ok(ComStatus(doSolicitante, EnumAtendimentoStatusApi.DUPLICADO));
                    var doPaciente = a.IdPaciente == Guid.Empty ? null : s.Atendimentos.FirstOrDefault(x => EmAberto(x) && x.IdPaciente == a.IdPaciente);
                    if (doPaciente != null) return Json.Ok(ComStatus(doPaciente, EnumAtendimentoStatusApi.EM_ANDAMENTO));

                    // Ids follow the list count, and IdSSO is derived from the id: id 3 gives
                    // 2024000 + 21 = 2024021 followed by "03", so "202402103".
                    a.Id = s.Atendimentos.Count + 1;
                    a.IdSSO = (2024000 + a.Id * 7).ToString() + a.Id.ToString("00");
                    a.IdAtendimentoStatus = EnumAtendimentoStatus.ABERTO;
                    a.Cliente = null;
                    a.Cidade = s.ComEstado(s.Cidades.FirstOrDefault(c => c.Id == a.IdCidade));
                    s.Atendimentos.Add(a);
                    Console.WriteLine($"Atendimento {a.Id} ({a.IdSSO}) para {a.Paciente.Nome}: {a.QueixaPrimaria}");
                    return Json.Ok(ComStatus(a, EnumAtendimentoStatusApi.NOVO));
                }
            });

            app.MapPost("/Api/Atendimento/Cancelar", async (HttpRequest req) =>
            {
                var c = await Json.Ler<Cancelamento>(req);
                lock (s.Trava)
                {
                    var a = s.Atendimentos.FirstOrDefault(x => x.Id == c.IdAtendimento);
                    if (a == null || a.IdAtendimentoStatus == EnumAtendimentoStatus.CONCLUIDO) return Json.Ok(EnumCancelamentoStatus.NAO_CANCELADO);
                    if (a.IdAtendimentoStatus == EnumAtendimentoStatus.CANCELADO) return Json.Ok(EnumCancelamentoStatus.JA_CANCELADO);
                    a.IdAtendimentoStatus = EnumAtendimentoStatus.CANCELADO;
                    s.Cancelamentos.Add(c);
                    return Json.Ok(EnumCancelamentoStatus.CANCELADO_COM_SUCESSO);
                }
            });

            app.MapGet("/Api/Atendimento/GetCidade", (string uf, string nmCidade) =>
            {
                lock (s.Trava) { var c = s.CidadePorNome(uf, nmCidade); return c == null ? Results.BadRequest() : Json.Ok(s.ComEstado(c)); }
            });
            app.MapGet("/Api/Atendimento/GetCidades", (string uf, string nmCidade, string ufUsuario, string nmCidadeUsuario) =>
            {
                lock (s.Trava)
                    return Json.Ok(new[] { s.CidadePorNome(uf, nmCidade), s.CidadePorNome(ufUsuario, nmCidadeUsuario) }.Where(c => c != null).Select(c => s.ComEstado(c)).ToList());
            });
        }

        static Atendimento.Model.Atendimento ComStatus(Atendimento.Model.Atendimento a, EnumAtendimentoStatusApi status)
        {
            a.StatusApi = status;
            return a;
        }

        static void MapearInformacao(WebApplication app, Estado s)
        {
            app.MapGet("/Api/Informacao/GetLista", () => Json.Ok(s.Dados["informacoes"].ToObject<List<Informacao>>()));
            app.MapGet("/Api/Informacao/GetConteudo", (int id) =>
            {
                var i = s.Dados["informacoes"].ToObject<List<Informacao>>().FirstOrDefault(x => x.Id == id);
                return i == null ? Results.NotFound() : Json.Ok(i);
            });
        }

        static double Distancia(double lat1, double lng1, double lat2, double lng2)
        {
            double r(double g) => g * Math.PI / 180;
            var a = Math.Pow(Math.Sin(r(lat2 - lat1) / 2), 2) + Math.Cos(r(lat1)) * Math.Cos(r(lat2)) * Math.Pow(Math.Sin(r(lng2 - lng1) / 2), 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>A known address as the maps web service describes it.</summary>
        static JObject Resultado(JToken e)
        {
            JObject comp(string longo, string curto, params string[] tipos) => new JObject { ["long_name"] = longo, ["short_name"] = curto, ["types"] = new JArray(tipos) };
            var formatado = $"{e["Logradouro"]}, {e["Numero"]} - {e["Bairro"]}, {e["Cidade"]} - {e["UF"]}, {e["CEP"].ToString().Insert(5, "-")}, Brasil";
            var local = new JObject { ["lat"] = e["Lat"], ["lng"] = e["Lng"] };
            return new JObject
            {
                ["address_components"] = new JArray(
                    comp((string)e["Numero"], (string)e["Numero"], "street_number"),
                    comp((string)e["Logradouro"], (string)e["Logradouro"], "route"),
                    comp((string)e["Bairro"], (string)e["Bairro"], "political", "sublocality", "sublocality_level_1"),
                    comp((string)e["Cidade"], (string)e["Cidade"], "locality", "political"),
                    comp((string)e["Cidade"], (string)e["Cidade"], "administrative_area_level_2", "political"),
                    comp((string)e["Estado"], (string)e["UF"], "administrative_area_level_1", "political"),
                    comp("Brasil", "BR", "country", "political"),
                    comp(e["CEP"].ToString().Insert(5, "-"), e["CEP"].ToString().Insert(5, "-"), "postal_code")),
                ["formatted_address"] = formatado,
                ["geometry"] = new JObject { ["location"] = local, ["viewport"] = new JObject { ["northeast"] = local, ["southwest"] = local } },
                ["place_id"] = e["Id"],
                ["types"] = new JArray("street_address"),
            };
        }

        static IResult Resultados(IEnumerable<JObject> lista) =>
            Json.Ok(new JObject { ["results"] = new JArray(lista), ["status"] = lista.Any() ? "OK" : "ZERO_RESULTS" });

        static (double lat, double lng) Coordenadas(string texto)
        {
            var partes = texto.Split(',');
            return (double.Parse(partes[0], CultureInfo.InvariantCulture), double.Parse(partes[1], CultureInfo.InvariantCulture));
        }

        static void MapearMapas(WebApplication app, Estado s)
        {
            var enderecos = s.Dados["enderecos"];

            app.MapGet("/maps/api/geocode/json", (string latlng, string address) =>
            {
                if (latlng != null)
                {
                    var (lat, lng) = Coordenadas(latlng);
                    // Reverse geocoding gives at most one result, the nearest known address if it
                    // lies under 50 km away by haversine distance, whereas the real Geocoding API
                    // usually lists several.
                    var perto = enderecos.OrderBy(e => Distancia(lat, lng, (double)e["Lat"], (double)e["Lng"])).First();
                    return Resultados(Distancia(lat, lng, (double)perto["Lat"], (double)perto["Lng"]) < 50 ? new[] { Resultado(perto) } : new JObject[0]);
                }
                // An address with exactly eight digits is matched by CEP alone. Otherwise its
                // normalized text must occur inside a known formatted address, which is stricter
                // than the looser matching of the real service.
                var cep = Texto.Digitos(address);
                return Resultados(enderecos.Where(e => cep.Length == 8 ? (string)e["CEP"] == cep : Texto.Normalizar(Resultado(e)["formatted_address"].ToString()).Contains(Texto.Normalizar(address))).Select(Resultado).ToList());
            });

            app.MapGet("/maps/api/place/autocomplete/json", (string input) =>
            {
                // Predictions hold only description, place_id and types, and every word of the
                // input must occur in the normalized address.
                var palavras = Texto.Normalizar(input).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var previsoes = enderecos.Select(Resultado)
                    .Where(r => palavras.All(p => Texto.Normalizar((string)r["formatted_address"]).Contains(p)))
                    .Select(r => new JObject { ["description"] = r["formatted_address"], ["place_id"] = r["place_id"], ["types"] = new JArray("street_address") });
                return Json.Ok(new JObject { ["predictions"] = new JArray(previsoes), ["status"] = previsoes.Any() ? "OK" : "ZERO_RESULTS" });
            });

            app.MapGet("/maps/api/place/details/json", (string placeid) =>
            {
                var e = enderecos.FirstOrDefault(x => (string)x["Id"] == placeid);
                return Json.Ok(e == null ? new JObject { ["status"] = "NOT_FOUND" } : new JObject { ["result"] = Resultado(e), ["status"] = "OK" });
            });

            // Places of the type (a hospital when the data names none) ranked by distance from the
            // location, 20 a page; the page token answers the next page.
            app.MapGet("/maps/api/place/nearbysearch/json", (string location, string type, string pagetoken) =>
            {
                // The Places API stops after 60 results and makes a next_page_token usable only
                // after a short delay. This stub pages through every match, and its tokens work at
                // once but only once, since Remove drops them.
                List<JObject> restantes;
                lock (s.Trava)
                {
                    if (pagetoken != null)
                    {
                        if (!s.PaginasLugares.Remove(pagetoken, out restantes)) return Json.Ok(new JObject { ["results"] = new JArray(), ["status"] = "INVALID_REQUEST" });
                    }
                    else
                    {
                        var (lat, lng) = Coordenadas(location);
                        // Each result's icon is the plain word "hospital", where the Places API
                        // gives an image URL.
                        restantes = s.Dados["lugares"]
                            .Where(l => type == null || ((string)l["Tipo"] ?? "hospital") == type)
                            .OrderBy(l => Distancia(lat, lng, (double)l["Lat"], (double)l["Lng"]))
                            .Select(l => new JObject
                            {
                                ["name"] = l["Nome"],
                                ["vicinity"] = l["Endereco"],
                                ["icon"] = "hospital",
                                ["geometry"] = new JObject { ["location"] = new JObject { ["lat"] = l["Lat"], ["lng"] = l["Lng"] } },
                                ["types"] = new JArray((string)l["Tipo"] ?? "hospital"),
                            }).ToList();
                    }
                    var resposta = new JObject { ["html_attributions"] = new JArray(), ["results"] = new JArray(restantes.Take(20)), ["status"] = "OK" };
                    if (restantes.Count > 20)
                    {
                        var token = Guid.NewGuid().ToString("N");
                        s.PaginasLugares[token] = restantes.Skip(20).ToList();
                        resposta["next_page_token"] = token;
                    }
                    return Json.Ok(resposta);
                }
            });
        }

        static void MapearFacebook(WebApplication app, Estado s)
        {
            var conta = s.Dados["facebook"];

            // The OAuth dialog signs the one account in and goes back to redirect_uri with its token.
            app.MapGet("/facebook/dialog/oauth", (string redirect_uri) =>
            {
                // Any call signs in the single account from dados.json at once, with no login page
                // and no check of client id or scope, while the real dialog asks the user.
                var token = Guid.NewGuid().ToString("N");
                lock (s.Trava) s.TokensFacebook[token] = (string)conta["Id"];
                return Results.Redirect(redirect_uri + "?#access_token=" + token + "&expires_in=5183999");
            });

            app.MapGet("/facebook/me", (string access_token) =>
            {
                lock (s.Trava) if (access_token == null || !s.TokensFacebook.ContainsKey(access_token)) return Results.BadRequest();
                // The profile always has these four fields, whatever fields the caller asks for,
                // where the Graph API returns only the fields requested.
                return Json.Ok(new JObject { ["id"] = conta["Id"], ["name"] = conta["Name"], ["email"] = conta["Email"], ["gender"] = conta["Gender"] });
            });

            // The SMS dialog confirms the phone and goes back to redirect with the state it was given.
            app.MapGet("/facebook/sms", (string redirect, string state) =>
                Results.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + "status=PARTIALLY_AUTHENTICATED&code=" + Guid.NewGuid().ToString("N") + "&state=" + Uri.EscapeDataString(state ?? "")));
        }
    }
}
