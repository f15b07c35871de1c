/*
 * Password-recovery screen that reuses the LoginViewModel passed in: its Email is bound to an
 * entry, and the button asks apiUsuario to send a recovery e-mail, then pushes
 * ConfirmaCodigoEsqueceuSenhaPage with the same model. The layout and binding are built only when
 * ComInternet is true; otherwise the page stays empty and the model field stays null. A loading
 * dialog covers the API call and navigation, and any failure in either becomes one generic
 * connection error.
 */
using System;
using Xamarin.Forms;
using Acr.UserDialogs;
using Mobile.ViewModels;
using Mobile.SAL;

namespace Mobile.Pages
{
    public class EsqueceuSenhaPage : BaseContentPage
    {
        /// <summary>
        /// The same instance goes to the next page, so the e-mail typed here carries over to code
        /// confirmation.
        /// </summary>
        private readonly LoginViewModel model;

        private Entry EntryEmail;
        private Button BtnEnviarEmail;
        private Image imageLogo;
        Label labelEmail;

        #region Construtores
        public EsqueceuSenhaPage(LoginViewModel login) : base()
        {
            if (ComInternet)
            {
                BackgroundImage = "background";
                model = login;
                BindingContext = model;
                LoadLayout();
            }
        }
        #endregion

        #region Layout
        private void LoadLayout()
        {
            imageLogo = new Image()
            {
                Source = ImageSource.FromFile("logo_main"),
            };
            // Only iOS and Android get a margin; on any other platform the logo keeps its default.
            // On iOS the top margin scales with the screen: a ScreenHeight of 800 gives 800 * .05
            // = 40.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    imageLogo.Margin = new Thickness(0, App.ScreenHeight * .05, 0, 60);
                    break;

                case Device.Android:
                    imageLogo.Margin = new Thickness(0, 0, 0, 70);
                    break;
            }

            labelEmail = new Label
            {
                Text = "Informe o seu e-mail de usuário para redefinir sua senha.",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            };

            EntryEmail = new Entry
            {
                Placeholder = "E-mail",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Keyboard = Keyboard.Email,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                PlaceholderColor = Configuracoes.loginLabelColor,
                TextColor = Configuracoes.loginLabelColor,
                BackgroundColor = Color.White
            };
            // Entry.Text binds two-way by default, so typing updates model.Email, the value the
            // click handler checks and sends.
            EntryEmail.SetBinding(Entry.TextProperty, "Email");

            #region botao
            BtnEnviarEmail = new Button
            {
                BackgroundColor = Configuracoes.backgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10,
                Text = "Enviar email",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Red
            };
            // The handler reads the model field, so the button only works on a page built with a
            // connection.
            BtnEnviarEmail.Clicked += BtnEnviarEmail_Clicked;

            #endregion

            #region StackLayout

            var stackOuter = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(15, 0, 15, 0),
                Spacing = 20,
                Children = {
                    imageLogo,
                    new StackLayout
                    {
                        Padding = new Thickness(0,0,0,0),
                        Children =
                        {
                            labelEmail,
                            EntryEmail,
                            BtnEnviarEmail
                        }
                    }
                }
            };
            #endregion

            Content = stackOuter;

        }
        #endregion


        private async void BtnEnviarEmail_Clicked(object sender, EventArgs e)
        {
            // An e-mail never typed, or typed and cleared, is rejected here.
            if (string.IsNullOrWhiteSpace(model.Email))
            {
                UserDialogs.Instance.ShowError("Preencha o e-mail",2000);
                ((Button)sender).IsEnabled = true;
                // A whitespace-only value is reset to null, so the model does not keep blanks.
                model.Email = null; 
                return;
            }
            // Every path past this point hides the dialog again: the try after navigation, the
            // catch on any exception.
            UserDialogs.Instance.ShowLoading("Aguarde...");
            try
            {
                await apiUsuario.EnviarEmailRecuperacaoSenha(model.Email);
                // The page is pushed without animation, and only after the API call returns
                // without throwing.
                await Application.Current.MainPage.Navigation.PushAsync(new ConfirmaCodigoEsqueceuSenhaPage(model), false);
                UserDialogs.Instance.HideLoading();
            }
            catch
            {
                // Model.Email is left as typed, so the user can tap the button again to retry.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão",2000);
            }
        }
    }
}
