/*
 * Logs in with Facebook through an implicit OAuth flow in a WebView. The page loads the Facebook
 * dialog, checks every navigation for an access token in the redirect URL, and loads the profile
 * through FacebookViewModel. The profile is matched to an app user first by Facebook id, then by
 * e-mail; if neither finds one, a new Usuario filled from the profile opens CadastroPage. A user
 * found by e-mail gets the Facebook id and token saved with Put. A matched user becomes
 * Configuracoes.Usuario and goes to SMS verification or the home page, depending on FlVerificado.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;
using Atendimento.Model;
using System.Threading.Tasks;
using Atendimento.Model.Auxiliares;
using System.Linq;
using System.Collections.Generic;
using Mobile.SAL;
using Atendimento.Model.Enum;

namespace Mobile.Pages
{
	public class FacebookLoginPage : BaseContentPage
	{
		public FacebookLoginPage ()
		{
			if (ComInternet)
			{
				BindingContext = new ViewModels.FacebookViewModel ();

                Title = "Login Facebook";
                BackgroundColor = Color.White;
                // With response_type=token, Facebook returns the token in the redirect URL, which
                // WebViewOnNavigating reads. The redirect is on the API URL as it is, the prefix
                // that WebViewOnNavigating strips.
                var url = Atendimento.Model.Auxiliares.Constantes.FacebookDialogUrl + "?scope=email&client_id="
                    + Configuracoes.FacebookClientId + "&display=popup&response_type=token&redirect_uri=" + Configuracoes.APIUrl + "/Static/login_facebook.html";
                var webView = new WebView
                {
                    Source = url,
                    HeightRequest = 1
                };
                webView.Navigating += WebViewOnNavigating;

                // Build the page.
				Content = new ScrollView
				{
					Content = webView
				};
			}
		}

		/// <summary>
		/// Runs for each navigation, including the first load of the dialog, so the loading dialog
		/// appears every time and is hidden here whenever no token is found.
		/// </summary>
		async void WebViewOnNavigating (object sender, WebNavigatingEventArgs e)
		{
			try {
                UserDialogs.Instance.ShowLoading("Aguarde...");
				var accessToken = ExtractAccessTokenFromUrl (e.Url);

                // When a token is found the dialog stays open; SetPageContent hides it on each of
                // its paths.
                if (accessToken != "") {
					var vm = BindingContext as ViewModels.FacebookViewModel;
					await vm.SetFacebookUserProfileAsync (accessToken);
					// SetPageContent is async void and not awaited; its own catch handles lookup
					// and network errors.
					SetPageContent (vm.FacebookProfile, accessToken);
				}
				else {
                    UserDialogs.Instance.HideLoading();
				}
			}
			catch (Exception) {
                UserDialogs.Instance.HideLoading();
			}
		}

		private async void SetPageContent (FacebookProfile facebookProfile, string accessToken)
		{
            try
            {
				// Extrai corretamente a cidade e o estado do FacebookProfile.Location
				string cidade = facebookProfile.Location?.Name;
				string estado = null;

				// A Location.Name of "Londrina, Brazil (Paraná)" gives estado = GetUF("Paraná)") =
				// "PR" and cidade = "Londrina". A name with no comma is kept whole as the city.
				if (!string.IsNullOrEmpty(cidade))
				{
					if (cidade.Contains("("))
					{
						estado = GetUF(cidade.Split('(')[1]);
					}

					cidade = cidade.Split(',')[0];
				}
				else
				{
					cidade = null;
				}

				// The Facebook id is tried first. A user found this way skips the update below, so
				// the stored token is not rewritten.
				var usuario = await apiUsuario.GetUsuarioPorFacebookId(facebookProfile.Id);

				if (usuario == null)
				{
					if (!string.IsNullOrWhiteSpace(facebookProfile.Email))
					{
						usuario = await apiUsuario.GetUsuarioPorEmail(facebookProfile.Email);
					}

					if (usuario == null)
					{
						// This user is not saved here; it only pre-fills CadastroPage.
						usuario = new Usuario
						{
							Nome = facebookProfile.Name,
							Email = facebookProfile.Email,
							FacebookId = facebookProfile.Id,
							FacebookAcessTokenId = accessToken
						};

						// Any exception while mapping gender, birthday or location is swallowed,
						// leaving the fields not yet set at their defaults.
						try
						{
							usuario.IdSexo = (facebookProfile.Gender == "male") ? Enuns.EnumSexo.MASCULINO :
							                 (facebookProfile.Gender == "female") ? Enuns.EnumSexo.FEMININO : Enuns.EnumSexo.NAO_INFORMADO;
							// An unset birthday, default(DateTime), maps to a null DataNascimento
							// rather than year 1.
							usuario.DataNascimento = facebookProfile.birthday == default(DateTime) ? default(DateTimeOffset?) :
										 new DateTimeOffset(facebookProfile.birthday);
							usuario.NmCidade = cidade;
							usuario.UF = estado;
						}
						catch (Exception)
						{
						}
                        UserDialogs.Instance.HideLoading();
						// Navigation is posted to the UI thread.
						Device.BeginInvokeOnMainThread (async () =>
						{
							await Application.Current.MainPage.Navigation.PushAsync (new CadastroPage (usuario), false);
						});

						// Abre página de cadastro do usuario
						return;

					}

					// adiciona o facebook ID e o facebook token ao objeto e atualiza o cadastro da pessoa
					usuario.FacebookId = facebookProfile.Id;
					// Put runs before the user is stored, so a failing update falls to the catch
					// and nobody is logged in.
					usuario.FacebookAcessTokenId = accessToken;
					await apiUsuario.Put(usuario.Id, usuario);
				}

				// Salva usuario atual no configurações
				Configuracoes.Usuario = usuario;
                UserDialogs.Instance.HideLoading();
                //Se usuario não for verificado - Chama a tela de verificar numero
                if (!usuario.FlVerificado)
                {
                    // The prompt offers only "Confirmar", and the root is replaced after it
                    // closes, so there is no back navigation to this page.
                    await UserDialogs.Instance.ConfirmAsync("É necessario confirmar o numero de telefone!", "Cadastro", "Confirmar");
                    Application.Current.MainPage = new FacebookVerificarSMS();
                }
                else
                {
                    Application.Current.MainPage = await App.GetHomePage(Configuracoes.Usuario);
                }
			}
			catch (Exception)
			{
                // Covers failures of the lookups, the Put and the home-page build; the user stays
                // on this page.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
			}
		}
        /// <summary>
        /// Receives the text after the first "(" and cuts it at the first ")". What remains must
        /// equal a full state name exactly, accents and case included, and the two-letter code is
        /// returned. Any other text gives null, e.g. "Paraná)" gives "PR" but "Parana)" gives null.
        /// </summary>
        private string GetUF(string estado)
        {
            estado = estado.Split(')')[0];

            var dictionary = new Dictionary<string, string>
            {
                { "AC", "Acre" },
                { "AL", "Alagoas" },
                { "AP", "Amapá" },
                { "AM", "Amazonas" },
                { "BA", "Bahia" },
                { "CE", "Ceará" },
                { "DF", "Distrito Federal" },
                { "ES", "Espirito Santo" },
                { "GO", "Goiás" },
                { "MA", "Maranhão" },
                { "MS", "Mato Grosso do Sul" },
                { "MT", "Mato Grosso" },
                { "MG", "Minas Gerais" },
                { "PA", "Pará" },
                { "PB", "Paraíba" },
                { "PR", "Paraná" },
                { "PE", "Pernambuco" },
                { "PI", "Piauí" },
                { "RJ", "Rio de Janeiro" },
                { "RN", "Rio Grande do Norte" },
                { "RS", "Rio Grande do Sul" },
                { "RO", "Rondônia" },
                { "RR", "Roraima" },
                { "SC", "Santa Catarina" },
                { "SP", "São Paulo" },
                { "SE", "Sergipe" },
                { "TO", "Tocantins" }
            };

            if (!dictionary.Any(w => w.Value.Equals(estado)))
            {
                return null;
            }

            // Reached only when the Any check above succeeded, so First cannot throw here.
            return dictionary.First(w => w.Value.Equals(estado)).Key;
        }

		private string ExtractAccessTokenFromUrl (string url)
		{
            // Both markers must be present; any other URL, such as the dialog page itself, yields
            // no token.
            if (url.Contains("access_token") && url.Contains("&expires_in="))
            {
                // The redirect prefix is removed and the text is cut at "&expires_in=":
                // ".../Static/login_facebook.html?#access_token=ABC&expires_in=5000" gives "ABC".
                // If the URL does not contain that exact prefix, nothing is removed and the text
                // before "&expires_in=" is returned whole.
                var tokenWithEnd = url.Replace(Configuracoes.APIUrl + "/Static/login_facebook.html?#access_token=", "");
				return tokenWithEnd.Remove(tokenWithEnd.IndexOf("&expires_in=", StringComparison.Ordinal));
			}
			return "";
		}
	}
}
