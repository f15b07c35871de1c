/*
 * Lets the user set a new password by one of two routes, chosen everywhere by whether the shared
 * LoginViewModel has a Codigo. Without a code, the current password is asked for and sent with the
 * new one, and success pops the page. With a code, the current-password entry is hidden and the
 * code is sent instead; success reloads the user and replaces the whole MainPage with the home
 * page. The entries are bound to the model, and the click handler validates and sends only the
 * model's values.
 */
using System;
using System.Resources;
using Acr.UserDialogs;
using Mobile.SAL;
using Mobile.ViewModels;
using Xamarin.Forms;
using Mobile.Pages;

namespace Mobile.Pages
{
    public class AlterarSenhaPage : BaseContentPage
    {
        /// <summary>
        /// Shared with the calling page when passed in. It stays null when ComInternet is false,
        /// and then no layout is built and no Appearing handler is attached.
        /// </summary>
        private readonly LoginViewModel model;

        Entry EntrySenha;
        Entry EntryNovaSenha;
        Entry EntryConfirmarNovaSenha;
        Button BtnAlterarSenha;
        Label LabelAlterarSenha;

        /// <summary>
        /// A fresh view model has no Codigo, so this constructor always gives the current-password
        /// route.
        /// </summary>
        public AlterarSenhaPage() : this(new LoginViewModel())
        {
        }

        public AlterarSenhaPage(LoginViewModel login)
        {
            if (ComInternet)
            {
                model = login;

                // Keeps an email the model already carries, as on the code route; otherwise it
                // takes the logged-in user's email if there is one.
                if (string.IsNullOrEmpty(model.Email))
                {
                    if(!string.IsNullOrEmpty(Configuracoes.Usuario?.Email))
                    {
                        model.Email = Configuracoes.Usuario?.Email;
                    }
                }

                BindingContext = model;

                LoadLayout();

                // Focus is set each time the page appears, not during construction.
                this.Appearing += (sender, e) =>
                {
                    CarregarFocoInicial();
                };
            }
        }

        /// <summary>
        /// With a code the current-password entry is hidden, so focus goes straight to the new
        /// password.
        /// </summary>
        private void CarregarFocoInicial()
        {
            if (string.IsNullOrEmpty(model.Codigo))
            {
                EntrySenha.Focus();
            }
            else
            {
                EntryNovaSenha.Focus();
            }
        }

        private void LoadLayout()
        {
            LabelAlterarSenha = new Label
            {
                Text = string.IsNullOrEmpty(model.Codigo) ? "Informe sua senha antiga, sua senha nova e confirme." : "Informe sua nova senha e confirme.",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            // Shown only when there is no Codigo and Senha equals the empty string.
            EntrySenha = new Entry
            {
                Placeholder = "Senha atual",
                FontSize = 20,
                Keyboard = Keyboard.Default,
                IsPassword = true,
                IsVisible = string.IsNullOrEmpty(model.Codigo) && model.Senha == ""
            };
            // Entry.Text binds two-way by default, so typed text reaches model.Senha, NovaSenha
            // and ConfirmarSenha, which the click handler reads.
            EntrySenha.SetBinding(Entry.TextProperty, "Senha");
            
            EntryNovaSenha = new Entry
            {
                Placeholder = "Nova senha",
                FontSize = 20,
                Keyboard = Keyboard.Default,
                IsPassword = true
            };
            EntryNovaSenha.SetBinding(Entry.TextProperty, "NovaSenha");

            EntryConfirmarNovaSenha = new Entry
            {
                Placeholder = "Confirmar senha",
                FontSize = 20,
                Keyboard = Keyboard.Default,
                IsPassword = true
            };
            EntryConfirmarNovaSenha.SetBinding(Entry.TextProperty, "ConfirmarSenha");
            
            BtnAlterarSenha = new Button
            {
                Text = "Alterar senha"
            };
            BtnAlterarSenha.Clicked += BtnAlterarSenha_Clicked;

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical
            };

            var stackPage = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(15, 20, 15, 0),
                Spacing = 20,
                Children = {
                    LabelAlterarSenha,
                    EntrySenha,
                    EntryNovaSenha,
                    EntryConfirmarNovaSenha,
                    BtnAlterarSenha
                }
            };

            scrollView.Content = stackPage;

            Content = scrollView;

            BindingContext = model;
        }

        /// <summary>
        /// Checks run in order: length, difference from the current password, then match with the
        /// confirmation. The first failure shows an error and stops before any request; for
        /// example, NovaSenha "abc12" has length 5 and fails the first check.
        /// </summary>
        private async void BtnAlterarSenha_Clicked(object sender, EventArgs e)
        {
            // A new password not typed counts as too short.
            if ((model.NovaSenha?.Length ?? 0) < 6)
            {
                UserDialogs.Instance.ShowError("A senha deve possuir pelo menos 6 caracteres.", 2000);
                ((Button)sender).IsEnabled = true;
                return;
            }

            // Skipped when Senha is empty, as on the code route.
            if (!string.IsNullOrEmpty(model.Senha) && model.Senha.Equals(model.NovaSenha))
            {
                UserDialogs.Instance.ShowError("A nova senha deve ser diferente da senha atual.", 2000);
                ((Button)sender).IsEnabled = true;
                return;
            }

            // NovaSenha cannot be null here because the length check passed.
            if (!model.NovaSenha.Equals(model.ConfirmarSenha))
            {
                UserDialogs.Instance.ShowError("A confirmação de senha não bate com a senha informada! Tente novamente.", 2000);
                ((Button)sender).IsEnabled = true;
                // Only the confirmation is cleared; the new password stays for another try.
                model.ConfirmarSenha = "";
                EntryConfirmarNovaSenha.Text = "";
                return;
            }


            UserDialogs.Instance.ShowLoading("Aguarde...");

            try
            {

                bool res;
                
                // Same Codigo test as the layout: no code sends the current password, while a code
                // sends the code.
                if (string.IsNullOrEmpty(model.Codigo))
                {
                    res = await apiUsuario.AlterarSenha(model.Email, model.Senha, model.NovaSenha);
                }
                else
                {
                    res = await apiUsuario.AlterarSenhaCodigo(model.Email, model.Codigo, model.NovaSenha);
                }

                if (!res)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Falha ao alterar a senha tente novamente!", 2000);
                    // A refused change clears all three fields in both the model and the entries.
                    model.NovaSenha = model.ConfirmarSenha = model.Senha = "";
                    EntryConfirmarNovaSenha.Text = "";
                    EntryNovaSenha.Text = "";
                    EntrySenha.Text = "";
                    return;
                }

                if (string.IsNullOrEmpty(model.Codigo))
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowSuccess("Senha alterada com sucesso!", 2000);
                    // Returns from the Detail navigation of the MasterDetailPage held as MainPage.
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync();
                }
                else
                {
                    // On the code route the user is reloaded by email and stored, and the whole
                    // MainPage is replaced with the home page built for that user.
                    Configuracoes.Usuario = await apiUsuario.GetUsuarioPorEmail(model.Email);
                    Application.Current.MainPage = await App.GetHomePage(Configuracoes.Usuario);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast or navigation, ends here and is reported
                // as a connection problem.
                Console.WriteLine(ex.Message);
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }
    }
}
