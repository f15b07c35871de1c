// Part of the phone stand-in: shows the app's current screen as text, numbering what can be
// acted on, and runs the user's typed commands on it (see README for the commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Stubs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Dispositivo
{
    public class Tela
    {
        readonly List<string> linhas = new List<string>();
        readonly List<object> itens = new List<object>();
        readonly List<Page> visiveis = new List<Page>();
        readonly List<Xamarin.Forms.Maps.Map> itensMapa = new List<Xamarin.Forms.Maps.Map>();
        static readonly ConditionalWeakTable<object, object> renderizadores = new ConditionalWeakTable<object, object>();
        static readonly ConditionalWeakTable<WebView, string> carregadas = new ConditionalWeakTable<WebView, string>();
        static List<Page> aparecendo = new List<Page>();
        static Dictionary<Type, Type> exportados;

        /// <summary>Builds the screen of the app as it is now; runs on the main thread.</summary>
        public static Tela Montar()
        {
            var tela = new Tela();
            var raiz = Application.Current?.MainPage;
            if (raiz != null) tela.Pagina(raiz);
            tela.Aparecer();
            foreach (var s in Aparelho.Sobreposicoes()) tela.linhas.Add(s);
            return tela;
        }

        public override string ToString() => string.Join(Environment.NewLine, linhas);

        int Numerar(object item)
        {
            itens.Add(item);
            return itens.Count;
        }

        /// <summary>Pages that stop showing disappear, pages that start showing appear, as on a phone.</summary>
        void Aparecer()
        {
            foreach (var p in aparecendo.Where(p => !visiveis.Contains(p)).Reverse()) p.SendDisappearing();
            foreach (var p in visiveis) p.SendAppearing();
            aparecendo = visiveis.ToList();
        }

        void Pagina(Page pagina)
        {
            visiveis.Add(pagina);
            var modal = pagina.Navigation.ModalStack.LastOrDefault();
            if (modal != null) { Pagina(modal); return; }
            switch (pagina)
            {
                case NavigationPage nav:
                    Pagina(nav.CurrentPage);
                    return;
                case MasterDetailPage md:
                    Pagina(md.IsPresented ? md.Master : md.Detail);
                    return;
                case TabbedPage tab:
                    Pagina(tab.CurrentPage);
                    return;
                case CarouselPage car:
                    Pagina(car.CurrentPage);
                    return;
            }
            linhas.Add("== " + (pagina.Title ?? pagina.GetType().Name) + " ==");
            foreach (var t in pagina.ToolbarItems)
                linhas.Add($"[{Numerar(t)}] (barra) {t.Text ?? Nome(t.IconImageSource)}");
            if (pagina is ContentPage cp && cp.Content != null) Vista(cp.Content, "");
        }

        static string Nome(ImageSource fonte) => fonte is FileImageSource f ? f.File : fonte?.ToString();

        static object Renderizar(Element elemento)
        {
            if (exportados == null)
            {
                exportados = new Dictionary<Type, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (var a in asm.GetCustomAttributesData().Where(a => a.AttributeType == typeof(ExportRendererAttribute)))
                        exportados[(Type)a.ConstructorArguments[0].Value] = (Type)a.ConstructorArguments[1].Value;
            }
            if (renderizadores.TryGetValue(elemento, out var r)) return r;
            for (var tipo = elemento.GetType(); tipo != null && tipo != typeof(View) && tipo != typeof(Cell); tipo = tipo.BaseType)
            {
                if (!exportados.TryGetValue(tipo, out var renderizador)) continue;
                var ctor = renderizador.GetConstructor(new[] { typeof(Android.Content.Context) });
                r = ctor != null ? ctor.Invoke(new object[] { Forms.Context }) : Activator.CreateInstance(renderizador);
                renderizadores.Add(elemento, r);
                ((IRenderizador)r).DefinirElemento(elemento);
                return r;
            }
            return null;
        }

        public static Android.Gms.Maps.GoogleMap MapaNativo(Xamarin.Forms.Maps.Map mapa) =>
            renderizadores.TryGetValue(mapa, out var r) ? (r.GetType().GetProperty("Control").GetValue(r) as Android.Gms.Maps.MapView)?.Mapa : null;

        void Vista(View v, string recuo)
        {
            if (!v.IsVisible) return;
            Renderizar(v);
            var toques = v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            string Marca() => toques ? $"[{Numerar(v)}] " : "";
            switch (v)
            {
                case Label l:
                    var texto = l.FormattedText?.ToString() ?? l.Text;
                    if (!string.IsNullOrEmpty(texto) || toques) linhas.Add(recuo + Marca() + texto);
                    return;
                case Entry e:
                    linhas.Add($"{recuo}[{Numerar(e)}] {e.Placeholder}: {(e.IsPassword && !string.IsNullOrEmpty(e.Text) ? new string('*', e.Text.Length) : e.Text)}{(e.IsEnabled ? "" : " (desativado)")}");
                    return;
                case Editor ed:
                    linhas.Add($"{recuo}[{Numerar(ed)}] {ed.Placeholder}: {ed.Text}");
                    return;
                case SearchBar sb:
                    linhas.Add($"{recuo}[{Numerar(sb)}] (busca) {sb.Placeholder}: {sb.Text}");
                    return;
                case Button b:
                    linhas.Add($"{recuo}[{Numerar(b)}] (botão) {b.Text}");
                    return;
                case Picker p:
                    var opcoes = Opcoes(p);
                    linhas.Add($"{recuo}[{Numerar(p)}] (escolha) {p.Title}: {(p.SelectedIndex >= 0 && p.SelectedIndex < opcoes.Count ? opcoes[p.SelectedIndex] : "")} {{{string.Join(" | ", opcoes)}}}");
                    return;
                case Switch sw:
                    linhas.Add($"{recuo}[{Numerar(sw)}] (chave) {(sw.IsToggled ? "ligada" : "desligada")}");
                    return;
                case Image i:
                    linhas.Add($"{recuo}{Marca()}(imagem {Nome(i.Source)})");
                    return;
                case WebView w:
                    Carregar(w);
                    if (w.Source is UrlWebViewSource u) linhas.Add($"{recuo}(web {u.Url})");
                    else if (w.Source is HtmlWebViewSource h) linhas.Add($"{recuo}(web) {Regex.Replace(h.Html ?? "", "<[^>]+>", " ").Trim()}");
                    return;
                case Xamarin.Forms.Maps.Map m:
                    itensMapa.Add(m);
                    var c = m.VisibleRegion?.Center;
                    linhas.Add($"{recuo}(mapa{(c == null ? "" : $" em {c.Value.Latitude.ToString(CultureInfo.InvariantCulture)},{c.Value.Longitude.ToString(CultureInfo.InvariantCulture)}")})");
                    foreach (var pin in m.Pins) linhas.Add($"{recuo}  (pino) {pin.Label}{(string.IsNullOrEmpty(pin.Address) || pin.Address == pin.Label ? "" : " - " + pin.Address)}");
                    return;
                case ListView lv:
                    Lista(lv, recuo);
                    return;
                case TableView tv:
                    foreach (var secao in tv.Root)
                        foreach (var celula in secao) Celula(celula, recuo, () => Tocar(celula));
                    return;
                case ScrollView sv:
                    if (toques) linhas.Add(recuo + Marca() + "(toque)");
                    if (sv.Content != null) Vista(sv.Content, recuo);
                    return;
                case ContentView cv:
                    if (toques) linhas.Add(recuo + Marca() + "(toque)");
                    if (cv.Content != null) Vista(cv.Content, recuo);
                    return;
                case Layout<View> layout:
                    if (toques) linhas.Add(recuo + Marca() + "(toque)");
                    foreach (var filho in layout.Children) Vista(filho, recuo);
                    return;
            }
        }

        static List<string> Opcoes(Picker p)
        {
            if (p.ItemsSource == null) return p.Items.ToList();
            return p.ItemsSource.Cast<object>().Select(o => p.ItemDisplayBinding == null ? o?.ToString() : Avaliar(p.ItemDisplayBinding, o)).ToList();
        }

        static string Avaliar(BindingBase binding, object contexto)
        {
            var label = new Label { BindingContext = contexto };
            label.SetBinding(Label.TextProperty, binding);
            return label.Text;
        }

        void Lista(ListView lv, string recuo)
        {
            linhas.Add($"{recuo}[{Numerar(lv)}] (lista){(lv.IsRefreshing ? " atualizando..." : "")}");
            var templ = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            if (lv.IsGroupingEnabled)
            {
                for (int g = 0; g < templ.Count; g++)
                {
                    var grupo = templ.GetGroup(g);
                    for (int i = 0; i < grupo.Count; i++)
                    {
                        int gi = g, ii = i;
                        Celula(grupo[i], recuo + "  ", () => lv.NotifyRowTapped(gi, ii, grupo[ii]));
                    }
                }
                return;
            }
            for (int i = 0; i < templ.Count; i++)
            {
                int ii = i;
                var celula = templ[i];
                Celula(celula, recuo + "  ", () => lv.NotifyRowTapped(ii, celula));
            }
        }

        void Celula(Cell celula, string recuo, Action tocar)
        {
            Renderizar(celula);
            switch (celula)
            {
                case TextCell t:
                    var imagem = t is ImageCell ic ? $"(imagem {Nome(ic.ImageSource)}) " : "";
                    linhas.Add($"{recuo}[{Numerar(tocar)}] {imagem}{t.Text}{(string.IsNullOrEmpty(t.Detail) ? "" : " — " + t.Detail)}");
                    return;
                case SwitchCell s:
                    linhas.Add($"{recuo}[{Numerar((Action)(() => s.On = !s.On))}] {s.Text}: {(s.On ? "ligado" : "desligado")}");
                    return;
                case ViewCell vc:
                    linhas.Add($"{recuo}[{Numerar(tocar)}] (linha)");
                    if (vc.View != null) Vista(vc.View, recuo + "  ");
                    return;
            }
        }

        static void Tocar(Cell celula) =>
            typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(celula, null);

        /// <summary>A web view loads its address: Navigating for it and for each redirect, until a handler cancels.</summary>
        static void Carregar(WebView w)
        {
            if (!(w.Source is UrlWebViewSource fonte) || string.IsNullOrEmpty(fonte.Url)) return;
            if (carregadas.TryGetValue(w, out var ultima) && ultima == fonte.Url) return;
            carregadas.AddOrUpdate(w, fonte.Url);
            Aparelho.Postar(async () =>
            {
                var url = fonte.Url;
                using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
                for (int i = 0; i < 10; i++)
                {
                    var navegando = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                    w.SendNavigating(navegando);
                    if (navegando.Cancel) return;
                    HttpResponseMessage resposta;
                    try { resposta = await http.GetAsync(url.Split('#')[0]); }
                    catch (Exception) { w.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, fonte, url, WebNavigationResult.Failure)); return; }
                    var destino = resposta.Headers.Location;
                    if ((int)resposta.StatusCode / 100 != 3 || destino == null)
                    {
                        w.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, fonte, url, WebNavigationResult.Success));
                        return;
                    }
                    url = destino.IsAbsoluteUri ? destino.OriginalString : new Uri(new Uri(url), destino).ToString();
                }
            });
        }

        /// <summary>Runs one typed command; answers what went wrong, or null.</summary>
        public string Executar(string comando)
        {
            var partes = comando.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0) return null;
            object Item(int i) => int.TryParse(partes[i], out var n) && n >= 1 && n <= itens.Count ? itens[n - 1] : throw new ArgumentException("número inválido");
            string Resto(int de) => string.Join(" ", comando.Trim().Split(' ', de + 1, StringSplitOptions.RemoveEmptyEntries).Skip(de));
            double[] Numeros() => comando.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                switch (partes[0])
                {
                    case "tela": return null;
                    case "tocar": return Tocar(Item(1));
                    case "escrever":
                        var campo = (VisualElement)Item(1);
                        var texto = partes.Length > 2 ? partes[2] : "";
                        ((IVisualElementController)campo).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                        switch (campo)
                        {
                            case InputView iv: iv.Text = texto; break;
                            default: return "não é um campo de texto";
                        }
                        ((IVisualElementController)campo).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                        return null;
                    case "escolher":
                        var picker = (Picker)Item(1);
                        var opcao = partes.Length > 2 ? partes[2] : "";
                        var indice = Opcoes(picker).FindIndex(o => string.Equals(o, opcao, StringComparison.OrdinalIgnoreCase));
                        if (indice < 0) return "opção não encontrada: " + opcao;
                        picker.SelectedIndex = indice;
                        return null;
                    case "buscar": ((SearchBar)Item(1)).OnSearchButtonPressed(); return null;
                    case "puxar": ((ListView)Item(1)).BeginRefresh(); return null;
                    case "voltar": return Voltar();
                    case "menu":
                        var md = Application.Current.MainPage as MasterDetailPage;
                        if (md == null) return "esta tela não tem menu";
                        md.IsPresented = !md.IsPresented;
                        return null;
                    case "responder": return Aparelho.ResponderDialogo(Resto(1)) ? null : "não há pergunta aberta";
                    case "gps":
                        var g = Numeros();
                        Aparelho.NovoGps(g[0], g[1], g.Length > 2 ? (float)(g[2] / 3.6) : 0f);
                        return null;
                    case "acelerometro":
                        Aparelho.NovoAcelerometro(Numeros().Select(x => (float)x).ToArray());
                        return null;
                    case "mapa":
                    case "mapa-longo":
                        var mapa = itensMapa.LastOrDefault();
                        var nativo = mapa == null ? null : MapaNativo(mapa);
                        if (nativo == null) return "não há mapa na tela";
                        var ponto = Numeros();
                        nativo.Clicar(ponto[0], ponto[1], partes[0] == "mapa-longo");
                        return null;
                    case "rede": Rede(partes.Length > 1 && partes[1] == "on"); return null;
                    case "pausar": foreach (var a in Sistema.Atividades.ToList()) a.Pausar(); return null;
                    case "retomar": foreach (var a in Sistema.Atividades.ToList()) a.Retomar(); return null;
                    default: return "comando desconhecido: " + partes[0];
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidCastException || ex is FormatException || ex is IndexOutOfRangeException)
            {
                return ex.Message;
            }
        }


        static string Tocar(object item)
        {
            switch (item)
            {
                case Button b: b.SendClicked(); return null;
                case ToolbarItem t: ((IMenuItemController)t).Activate(); return null;
                case Switch s: s.IsToggled = !s.IsToggled; return null;
                case Action a: a(); return null;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return null;
                default: return "não se pode tocar nisto";
            }
        }

        static string hostInternet;

        /// <summary>
        /// Switches the phone's network. While it is off no name resolves either: the app's
        /// internet probe host (ATENDIMENTO_HOST_INTERNET) becomes a name longer than DNS allows,
        /// which fails at once without asking any resolver.
        /// </summary>
        static void Rede(bool ligada)
        {
            if (ligada == Aparelho.RedeLigada) return;
            Aparelho.RedeLigada = ligada;
            if (!ligada) hostInternet = Environment.GetEnvironmentVariable("ATENDIMENTO_HOST_INTERNET");
            Environment.SetEnvironmentVariable("ATENDIMENTO_HOST_INTERNET", ligada ? hostInternet : string.Concat(Enumerable.Repeat("rede-desligada.", 20)));
        }

        static string Voltar()
        {
            if (Aparelho.Dialogos.Count > 0) return "responda a pergunta aberta";
            var pagina = Application.Current.MainPage;
            // A modal is popped here, and below a navigation stack deeper than one page is popped,
            // without first calling the page's SendBackButtonPressed. An OnBackButtonPressed
            // override on such a page is therefore never asked and cannot keep the page open. On
            // Xamarin.Forms for Android, the back button asks the page first.
            if (pagina.Navigation.ModalStack.Count > 0) { pagina.Navigation.PopModalAsync(); return null; }
            while (true)
            {
                switch (pagina)
                {
                    case MasterDetailPage md when md.IsPresented: md.IsPresented = false; return null;
                    case MasterDetailPage md: pagina = md.Detail; continue;
                    case NavigationPage nav when nav.Navigation.NavigationStack.Count > 1: nav.PopAsync(); return null;
                }
                return pagina.SendBackButtonPressed() ? null : "não há para onde voltar";
            }
        }
    }
}
