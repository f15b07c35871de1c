/*
 * Asks for the code sent by email during password recovery and checks it with the server before
 * letting the user choose a new password. The typed code flows through the binding into the shared
 * LoginViewModel, and its Email is sent along with it. When the server accepts the code, the same
 * model instance, now holding Codigo, is handed to AlterarSenhaPage, which therefore takes its
 * code route.
 */
using System;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Mobile.Behaviors;
using Xamarin.Forms;
using Mobile.SAL;
using Mobile.ViewModels;
using Application = Xamarin.Forms.Application;
using Boolean = System.Boolean;
using Button = Xamarin.Forms.Button;
using Page = Xamarin.Forms.Page;
using Xamarin.Forms.Maps;

namespace Mobile.Pages
{
    public class ConfirmaCodigoEsqueceuSenhaPage : BaseContentPage
    {
        /// <summary>
        /// Same instance as the caller's; it stays null when ComInternet is false, and then no
        /// layout is built.
        /// </summary>
        private readonly LoginViewModel model;
        Entry EntryCodigo;
        Button BtnConfirmarCodigo;
        Image imageLogo;
        Label labelEmail;

        public ConfirmaCodigoEsqueceuSenhaPage(LoginViewModel login) : base()
        {
            if (ComInternet)
            {
                BackgroundImage = "background";

                model = login;
                BindingContext = model;

                LoadLayout();

                this.Appearing += (sender, e) =>
                {
                    // Puts the cursor in the code entry every time the page appears.
                    EntryCodigo.Focus();
                };
            }
        }

        private void LoadLayout()
        {
            imageLogo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            
            labelEmail = new Label
            {
                Text = "Informe o codigo recebido via email para redefinir sua senha.",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Configuracoes.loginLabelColor
            };
            
            EntryCodigo = new Entry
            {
                Placeholder = "Código",
                FontSize = 25,
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Configuracoes.loginLabelColor,
                TextColor = Configuracoes.loginLabelColor
            };
            // Two-way by default, so model.Codigo follows the text; it stays null until something
            // is typed.
            EntryCodigo.SetBinding(Entry.TextProperty, "Codigo");
            EntryCodigo.Behaviors.Add(new EntryLengthValidatorBehavior
            {
                MaxLength = 6
            });
            
            BtnConfirmarCodigo = new Button
            {
                Text = "Confirmar código"
            };
            BtnConfirmarCodigo.Clicked += BtnConfirmarCodigo_Clicked;

            var stackPage = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(15, 20, 15, 0),
                Spacing = 20,
                Children = {
                    imageLogo, 
                    labelEmail,
                    EntryCodigo,
                    BtnConfirmarCodigo
                }
            };

            Content = stackPage;
        }

        private async void BtnConfirmarCodigo_Clicked(object sender, EventArgs e)
        {
            // An untouched entry leaves Codigo null; an emptied one gives "" and fails the length
            // check below instead.
            if (model.Codigo == null)
            {
                UserDialogs.Instance.ShowError("Preencha o código", 2000);
                ((Button)sender).IsEnabled = true;
                return;
            }

            // Only a code of exactly four characters is sent; "12345" has length 5 and is rejected
            // without a request.
            if (model.Codigo.Length != 4)
            {
                UserDialogs.Instance.ShowError("Código inválido", 2000);
                ((Button)sender).IsEnabled = true;
                return;
            }

            UserDialogs.Instance.ShowLoading("Aguarde...");

            try
            {
                // A true answer means the server accepts this code for this email.
                bool res = await apiUsuario.ValidarCodigoAlteracaoSenha(model.Email, model.Codigo);

                // The new page is pushed without animation onto MainPage's navigation stack,
                // carrying the model so Email and Codigo go with it.
                if (res)
                {
                    // Redireciona para alteração senha
                    await Application.Current.MainPage.Navigation.PushAsync(new AlterarSenhaPage(model), false);
                }
                else
                {
                    UserDialogs.Instance.ShowError("Código inválido", 2000);
                }
                
                // Reached after either outcome, so the loading dialog is hidden after the push
                // completes or after the rejection message.
                UserDialogs.Instance.HideLoading();

            }
            catch
            {
                // Any exception, from the request or from the push, is shown as a connection
                // problem.
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
