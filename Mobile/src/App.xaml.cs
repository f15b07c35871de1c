/*
 * Sets up the Xamarin.Forms app and chooses its first page. The constructor copies theme colors
 * into the app resources and checks connectivity. When online, it blocks until the API token is
 * stored and SetMainPage has placed the chosen page in the static StartPage, which OnStart then
 * installs as MainPage. OnSleep and OnResume switch the monitoring service's AppLostFocus flag.
 * OnResume also checks connectivity again and refreshes the token.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Atendimento.Model;
using Mobile.Droid.Services;
using Mobile.Pages;
using Mobile.SAL;
using Plugin.Connectivity;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Mobile
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Set by the constructor or by SetMainPage and read in OnStart; null there means
        /// SetMainPage hit an exception.
        /// </summary>
        public static Page StartPage;
        public static Page NotificationPage;
        public static bool FlServicoAtivo;
        /// <summary>
        /// Taken from the constructor argument, which defaults to 0.
        /// </summary>
        public static int ScreenHeight;

        /// <summary>
        /// Checked for null before each use in OnResume and OnSleep.
        /// </summary>
        public ServicoMonitoramento servicoMonitoramento;

        /// <summary>
        /// Returns true where the connectivity plugin isn't supported, so those platforms are
        /// treated as online. Otherwise it reads IsConnected and disposes the plugin in finally,
        /// whether or not the read throws.
        /// </summary>
        public static bool InternetConnection
        {
            get
            {
                if (!CrossConnectivity.IsSupported)
                    return true;

                var connectivity = CrossConnectivity.Current;
                try
                {
                    return connectivity.IsConnected;
                }
                finally
                {
                    CrossConnectivity.Dispose();
                }
            }
        }

        public App(int height = 0)
        {
            ScreenHeight = height;
            InitializeComponent();

            // Runs after InitializeComponent, so these keys hold the Configuracoes values even if
            // the XAML resources define the same keys.
            Xamarin.Forms.Application.Current.Resources["backgroundColor"] = Configuracoes.backgroundColor;
            Xamarin.Forms.Application.Current.Resources["labelColor"] = Configuracoes.labelColor;
            Xamarin.Forms.Application.Current.Resources["textColor"] = Configuracoes.textColor;

            // Offline, the constructor stops here: StartPage becomes the no-internet page, and
            // neither the token refresh nor SetMainPage runs.
            if (!InternetConnection)
            {
                StartPage = new NavigationPage(new NoInternetPage());
                return;
            }

            // Each Wait blocks the constructor until its task ends, so the token is stored before
            // SetMainPage starts.
            Task.Run(async () => await UpdateAPIToken()).Wait();
            Task.Run(async () => await SetMainPage()).Wait();
        }

        /// <summary>
        /// MainPage is taken from StartPage only here. If SetMainPage failed, there is no
        /// StartPage and the no-internet page opens.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Xamarin.Forms.Application.Current.MainPage = StartPage ?? new NavigationPage(new NoInternetPage());
        }

        protected override void OnResume()
        {
            // A connection lost while the app slept replaces the current page with the no-internet
            // page and skips the token refresh.
            if (!InternetConnection)
            {
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new NoInternetPage());
                return;
            }

            if (servicoMonitoramento != null)
                servicoMonitoramento.AppLostFocus = false;

            Task.Run(async () => await UpdateAPIToken()).Wait();
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            if (servicoMonitoramento != null)
                servicoMonitoramento.AppLostFocus = true;
        }

        public static async Task UpdateAPIToken()
        {
            // The Configuracoes.APIToken setter serializes the result to JSON and stores it in the
            // application properties.
            Configuracoes.APIToken = await apiApp.Autenticar("<API_CLIENT_ID>", "<API_CLIENT_SECRET>");
        }

        public static async Task<Page> GetHomePage(Usuario usuario)
        {
            // The method has no await, so it runs synchronously and returns an already completed
            // task.
            apiUsuario.LogUtilizacao(usuario.Id, Configuracoes.Versao, Device.RuntimePlatform);
            UserDialogs.Instance.HideLoading();
            return new MainMasterDetailPage();
        }

        /// <summary>
        /// Location permission is checked first. After that: no saved user opens login. A null
        /// reply from the server clears the saved user and opens the no-internet page. An
        /// unverified user opens SMS verification. Anyone else goes home. Any exception shows a
        /// two-second error and leaves no StartPage.
        /// </summary>
        public static async Task SetMainPage()
        {
            try
            {
                await Helpers.Location.CheckPermissionLocation();
                if (Helpers.Location.Status != PermissionStatus.Granted)
                    Helpers.Location.RequestPermission();

                // This reads the cached user or the one stored in application properties, which
                // lets a saved login survive restarts.
                if (Configuracoes.Usuario == null)
                {
                    StartPage = new NavigationPage(new LoginPage());
                    return;
                }

                try
                {
                    var usuario = await apiUsuario.GetUsuario(Configuracoes.Usuario.Id);
                    if (usuario == null)
                    {
                        Configuracoes.Usuario = null;
                        StartPage = new NavigationPage(new NoInternetPage());
                        return;
                    }

                    // Storing the server copy means later reads of Configuracoes.Usuario see its
                    // current fields, including FlVerificado.
                    Configuracoes.Usuario = usuario;

                    if (!usuario.FlVerificado)
                    {
                        StartPage = new FacebookVerificarSMS();
                        return;
                    }

                    StartPage = await GetHomePage(Configuracoes.Usuario);
                }
                catch
                {
                    // The inner catch covers the server lookup of the user and has the same effect
                    // as the outer catch around the permission check.
                    UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                    StartPage = null;
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                StartPage = null;
            }
        }
    }
}
