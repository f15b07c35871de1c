/*
 * Builds the e-mail and password login screen in code and signs the user in through apiUsuario.
 * The view model supplies Email and Senha through bindings on the two entries. BtnLogin_Clicked
 * reads them, shows a loading dialog, stores a successful user in Configuracoes.Usuario, and then
 * replaces the app's main page with either the SMS verification page or the page App.GetHomePage
 * returns. The account-creation, Facebook, password-recovery and terms links push other pages onto
 * the current navigation stack. Nothing is built when ComInternet is false at construction.
 */
using System;
using Xamarin.Forms;
using Mobile.ViewModels;
using Acr.UserDialogs;
using Atendimento.Model;
using System.Windows.Input;
using Mobile.SAL;

namespace Mobile.Pages
{
    public class LoginPage : BaseContentPage
    {
        private readonly LoginViewModel model = new LoginViewModel();
        private Image ImageLogo;
        private Entry EntryEmail;
        private Entry EntrySenha;
        private Label LabelTermoDeUso;
        /// <summary>
        /// Screen height captured in the constructor; LoadLayout reads it to size the logo's top
        /// margin on iOS.
        /// </summary>
        public int iPhoneHeight;

        /// <summary>
        /// Each read creates a new Command; the buttons read these properties once, in LoadLayout.
        /// </summary>
        public ICommand BtnCadastro
        {
            get { return new Command(BtnCadastro_Clicked); }
        }
        public ICommand BtnLogin
        {
            get { return new Command(BtnLogin_Clicked); }
        }

        public ICommand BtnLoginFacebook
        {
            get { return new Command(BtnLoginFacebook_Clicked); }
        }

        public LoginPage()
        {
            // When this is false the page stays empty: no background, binding context or content
            // is set.
            if (ComInternet == true)
            {
                this.BackgroundImage = "background";

                // Opening the login page discards any signed-in user held in
                // Configuracoes.Usuario.
                if (Configuracoes.Usuario != null)
                {
                    Configuracoes.Usuario = null;
                }

                NavigationPage.SetHasNavigationBar(this, false);
                BindingContext = model;

                // Must run before LoadLayout, whose iOS logo margin multiplies this value.
                iPhoneHeight = App.ScreenHeight;

                LoadLayout();
            }
        }

        void LoadLayout()
        {
            LabelTermoDeUso = new Label
            {
                Text = "Ao utilizar este app você está concordando com o \"Termo de Uso (EULA)\". Clique aqui para ler.",
                HorizontalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Red,
                Margin = new Thickness(0, 0, 0, 0)
            };
            // Tapping the terms text pushes an information page built from an Informacao model
            // created inline.
            LabelTermoDeUso.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Application.Current.MainPage.Navigation.PushAsync(new InformacaoPage(new InformacaoViewModel(new Atendimento.Model.Informacao() { Id = 1, Nome = "EULA" }))))
            });

            EntryEmail = new Entry
            {
                Placeholder = "E-mail",
                Keyboard = Keyboard.Email,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                PlaceholderColor = Configuracoes.loginLabelColor,
                TextColor = Configuracoes.loginLabelColor
            };
            // Bound by name to the view model's Email, so typing updates model.Email, which
            // BtnLogin_Clicked validates.
            EntryEmail.SetBinding(Entry.TextProperty, "Email");

            EntrySenha = new Entry
            {
                Placeholder = "Senha",
                Keyboard = Keyboard.Default,
                IsPassword = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                PlaceholderColor = Configuracoes.loginLabelColor,
                TextColor = Configuracoes.loginLabelColor
            };
            EntrySenha.SetBinding(Entry.TextProperty, "Senha");
            // Finishing the e-mail entry moves focus to the password field.
            EntryEmail.Completed += (s, e) => EntrySenha.Focus();

            Label lblRecupera = new Label
            {
                Text = "esqueceu a senha?",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Black,
                HeightRequest = 15
            };
            // Hands this page's own view model to the recovery page, so both pages share one
            // instance, including any e-mail already typed.
            lblRecupera.GestureRecognizers.Add(new TapGestureRecognizer
            {

                Command = new Command(async() => await Application.Current.MainPage.Navigation.PushAsync(new EsqueceuSenhaPage(model), false))
            });


            Button btnLogin = new Button
            {
                Text = " Acessar ",
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Red,
                Command = BtnLogin
            };

            btnLogin.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async() => await App.GetHomePage(Configuracoes.Usuario))
            });

            Button btnCadastro = new Button
            {
                Text = " Criar Conta ",
                BackgroundColor = Color.White,
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Red,
                Command = BtnCadastro
            };

            btnCadastro.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () => await Application.Current.MainPage.Navigation.PushAsync(new CadastroPage(), false))
            });

            Button btnFacebook = new Button
            {
                Text = " facebook ",
                BackgroundColor = Color.FromHex("3B5997"),
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Command = BtnLoginFacebook,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            btnFacebook.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () => await Application.Current.MainPage.Navigation.PushAsync(new FacebookLoginPage(), false))
            });

            ImageLogo = new Image
            {
                Source = "logo_main"
            };

            // iOS scales the logo's top gap to 5% of the screen height, so a height of 800 gives
            // 40. Android uses a fixed 10, and other platforms keep the default margin.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    ImageLogo.Margin = new Thickness(0, iPhoneHeight * 0.05, 0, 60);
                    break;
                case Device.Android:
                    ImageLogo.Margin = new Thickness(0, 10, 0, 60);
                    break;
            }

            // Top to bottom: the logo, the framed entries, the login button, a one-unit white
            // rule, the two side-by-side buttons and the recovery link. After them, an expanding
            // empty spacer pushes the terms frame to the bottom.
            StackLayout StackLayoutMain = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 0),
                Spacing = 8,
                Children = {
                ImageLogo,
                new Frame
                {
                   CornerRadius = 10,
                   BackgroundColor = Color.White,
                   Padding = new Thickness(0,0,0,2),
                   Content = EntryEmail
                },
                new Frame
                {
                   CornerRadius = 10,
                   BackgroundColor = Color.White,
                   Padding = new Thickness(0,0,0,2),
                   Content = EntrySenha
                },
                btnLogin,
                new StackLayout
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1
                },
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { btnCadastro, btnFacebook }
                },
                lblRecupera,
                new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                },
                new Frame
                {
                    CornerRadius = 10,
                    BackgroundColor = new Color(0.95, 0.95, 0.95, 0.5),
                    Padding = new Thickness(0,0,0,15),
                    Content = new StackLayout
                    {
                        Children = { LabelTermoDeUso }
                    },
                },
              }
            };

            this.Content = StackLayoutMain;


        }


        /// <summary>
        /// Rejects only a null Email or Senha; an empty string, such as the one ClearFields leaves,
        /// passes both checks.
        /// </summary>
        async void BtnLogin_Clicked()
        {
            if (this.model.Email == null)
            {
                UserDialogs.Instance.ShowError("Informe o Email", 2000);
                this.EntryEmail.Focus();
                return;
            }

            if (this.model.Senha == null)
            {
                UserDialogs.Instance.ShowError("Informe a senha", 2000);
                this.EntrySenha.Focus();
                return;
            }

            // Every exit below must hide this loading dialog; on the home path GetHomePage hides
            // it.
            UserDialogs.Instance.ShowLoading("Aguarde...");

            try
            {
                // Any exception from this call or from building the home page lands in the catch
                // below, which reports a connection problem.
                var usuario = await apiUsuario.LoginPorEmailSenha(this.model.Email, this.model.Senha);

                // A null user is treated as wrong credentials: the loading dialog is hidden and
                // both fields are emptied.
                if (usuario == null)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Email ou senha inválidos!", 2000);

                    ClearFields();

                    return;
                }

                // Stored before the verification check, so the user is kept on both the
                // verification path and the home path.
                Configuracoes.Usuario = usuario;

                // An unverified account gets a fresh navigation root at the SMS verification page
                // instead of the home page.
                if (usuario.FlVerificado == false)
                {
                    UserDialogs.Instance.HideLoading();
                    Application.Current.MainPage = new NavigationPage(new FacebookVerificarSMS());
                    return;
                }

                // Replacing MainPage drops the login page together with its navigation stack.
                Application.Current.MainPage = await App.GetHomePage(Configuracoes.Usuario);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                return;
            }

        }

        /// <summary>
        /// Opens account creation; any failure of the push is caught and shown as a
        /// connection-problem toast.
        /// </summary>
        async void BtnCadastro_Clicked()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new CadastroPage(), false);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                return;
            }
        }

        /// <summary>
        /// Follows the same pattern as BtnCadastro_Clicked, but opens the Facebook login page.
        /// </summary>
        async void BtnLoginFacebook_Clicked()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PushAsync(new FacebookLoginPage(), false);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                return;
            }
        }


        /// <summary>
        /// Through the two-way Text bindings, emptying the entries also sets the view model's Email
        /// and Senha to empty strings; focus then returns to the e-mail field.
        /// </summary>
        void ClearFields()
        {
            EntryEmail.Text = "";
            EntrySenha.Text = "";
            EntryEmail.Focus();
        }
    }
}
