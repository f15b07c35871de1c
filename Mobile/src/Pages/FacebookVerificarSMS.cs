/*
 * Shows a phone confirmation page that loads the Facebook SMS flow in a web view, sending a random
 * state value and a redirect to the API's static login page. ExtractCodeFromUrl checks each
 * navigation of the web view. A NOT_AUTHENTICATED redirect sends the user back to the login page.
 * A PARTIALLY_AUTHENTICATED redirect yields a code only when its state matches the one generated
 * in the constructor. A nonempty code makes SetPageContent mark the current user as verified and
 * replace the main page with the home page, falling back to login on any exception.
 */
using Atendimento.Model;
using Mobile.SAL;
using Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;
using System.Security.Cryptography;
using System.Text;

namespace Mobile.Pages
{
    public class FacebookVerificarSMS : BaseContentPage
    {
        /// <summary>
        /// Set once in the constructor; it stays null when there was no connection, so no redirect
        /// can pass the state check.
        /// </summary>
        string expectedState;

        public FacebookVerificarSMS()
        {
            // Without a connection the page gets no content and no binding context.
            if (ComInternet)
            {
                BindingContext = new FacebookViewModel();

                Title = "Confirmar telefone";
                BackgroundColor = Color.White;

                // The same value goes out in the request URL and is kept for comparison with the
                // redirect.
                var state = GenerateRandomString();
                expectedState = state;
                var url = Atendimento.Model.Auxiliares.Constantes.FacebookSmsUrl + "?app_id=" + Configuracoes.FacebookClientId + "&debug=true&state=" + state + "&country_code=55&redirect=" + Configuracoes.APIUrl + "/Static/login_facebook.html";

                var wv = new Xamarin.Forms.WebView { Source = url, HeightRequest = 1 };
                wv.Navigating += WebViewOnNavigating;
                Content = new ScrollView
                {
                    Content = wv
                };
            }
        }

        /// <summary>
        /// Runs for every navigation, including the first load of the Facebook URL; only a nonempty
        /// code starts SetPageContent, which is not awaited.
        /// </summary>
        async void WebViewOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            var code = ExtractCodeFromUrl(e.Url);

            if (code != "")
            {                
                SetPageContent();
            }
        }

        async void SetPageContent()
        {
            try {
                
                // If either the verification call or building the home page throws, the catch
                // shows an error and returns to login.
                await apiUsuario.Verificado(Configuracoes.Usuario.Id);
                Application.Current.MainPage = await App.GetHomePage(Configuracoes.Usuario);
            }
            catch (Exception)
            {                
                UserDialogs.Instance.ShowError("Ocorreu um problema na verificação", timeoutMillis: 2000);

                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }


        string GetUF(string estado)
        {
            // Keeps the text before the first ')' and matches the whole state name exactly, so
            // "São Paulo)" gives "SP" and an unlisted spelling gives null.
            estado = estado.Split(')')[0];
            
            var ufs = new Dictionary<string, string>() {
                {"AC", "Acre"},
                {"AL", "Alagoas"},
                {"AP", "Amapá"},
                {"AM", "Amazonas"},
                {"BA", "Bahia"},
                {"CE", "Ceará"},
                {"DF", "Distrito Federal"},
                {"ES", "Espirito Santo"},
                {"GO", "Goiás"},
                {"MA", "Maranhão"},
                {"MS", "Mato Grosso do Sul"},
                {"MT", "Mato Grosso"},
                {"MG", "Minas Gerais"},
                {"PA", "Pará"},
                {"PB", "Paraíba"},
                {"PR", "Paraná"},
                {"PE", "Pernambuco"},
                {"PI", "Piauí"},
                {"RJ", "Rio de Janeiro"},
                {"RN", "Rio Grande do Norte"},
                {"RS", "Rio Grande do Sul"},
                {"RO", "Rondônia"},
                {"RR", "Roraima"},
                {"SC", "Santa Catarina"},
                {"SP", "São Paulo"},
                {"SE", "Sergipe"},
                {"TO", "Tocantins"},

            };

            if (!ufs.Any(w => w.Value.Equals(estado)))
                return null;

            return ufs.First(w => w.Value.Equals(estado)).Key;
        }

        string ExtractCodeFromUrl(string url)
        {
            

            if (url.Contains("NOT_AUTHENTICATED"))
            {
                UserDialogs.Instance.ShowError("Ocorreu um problema na verificação", timeoutMillis: 2000);

                Application.Current.MainPage = new NavigationPage(new LoginPage());
                return "";
            }
            else if (url.Contains("code") && url.Contains("PARTIALLY_AUTHENTICATED"))
            {
                // For "...login_facebook.html?status=PARTIALLY_AUTHENTICATED&code=abc&state=XYZ#_"
                // this leaves "abc&state=XYZ#_"; stateIndex is 3, the state cut at '#' is "XYZ",
                // and the returned code is "abc".
                var code = url.Replace(Configuracoes.APIUrl + "/Static/login_facebook.html?status=PARTIALLY_AUTHENTICATED&code=", "");
                var stateIndex = code.IndexOf("&state=");
                if (stateIndex < 0)
                    return "";

                var returnedState = code.Substring(stateIndex + "&state=".Length);
                var stateEnd = returnedState.IndexOfAny(new[] { '&', '#' });
                if (stateEnd >= 0)
                    returnedState = returnedState.Remove(stateEnd);

                // A missing or different state returns an empty string, so the page stays where it
                // is.
                if (string.IsNullOrEmpty(expectedState) || !string.Equals(returnedState, expectedState, StringComparison.Ordinal))
                    return "";

                code = code.Remove(stateIndex);

                return code;
            }


            return "";
        }

        string GenerateRandomString()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            const int length = 32;
            var state = new StringBuilder(length);
            var buffer = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                while (state.Length < length)
                {
                    rng.GetBytes(buffer);
                    foreach (var b in buffer)
                    {
                        // Bytes 248 to 255 are dropped because 248 is 4 times the 62 characters,
                        // so b % 62 reaches each character equally often; the buffer is refilled
                        // until 32 are taken.
                        if (b < 248 && state.Length < length)
                            state.Append(chars[b % chars.Length]);
                    }
                }
            }
            return state.ToString();
        }
    }



}
