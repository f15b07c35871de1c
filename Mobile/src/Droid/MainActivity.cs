using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Mobile.DependencyServiceInterfaces;
using Mobile.Droid.DependencyServiceImplementation;
using Mobile.Droid.Services;
using Mobile.Mensagens;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Mobile.Droid
{
    /// <summary>
    /// The app's activity, opened by SplashScreen: it starts Xamarin.Forms, registers the Android
    /// dependency services, starts and stops the monitoring service on the app's messages and
    /// loads the App, kept in aplicativo for the service and DialogMessageActivity.
    /// </summary>
    [Activity(Label = "192 Online", Icon = "@drawable/logo_main", Theme = "@style/MyTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        public App aplicativo;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            UserDialogs.Init(this);

            DependencyService.Register<ICustomParameters, CustomParametersImplementation>();
            DependencyService.Register<IShare, ShareImplementation>();

            MessagingCenter.Subscribe<StartServicoMonitoramento>(this, "StartServicoMonitoramento", message =>
                StartService(new Intent(this, typeof(ServicoMonitoramento))));
            MessagingCenter.Subscribe<StopServicoMonitoramento>(this, "StopServicoMonitoramento", message =>
                StopService(new Intent(this, typeof(ServicoMonitoramento))));

            aplicativo = new App((int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density));
            LoadApplication(aplicativo);
        }
    }
}
