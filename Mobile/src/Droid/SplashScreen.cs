/*
 * Launcher activity shown with the splash theme. It only starts MainActivity and, being NoHistory,
 * leaves the back stack once left.
 */
using System.Runtime;
using Android.App;
using Android.OS;
using Android.Content;

namespace Mobile.Droid
{
    /// <summary>
    /// Handling orientation and size changes itself keeps a rotation from recreating the splash and
    /// starting MainActivity again.
    /// </summary>
    [Activity(Label = "192 Online", MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);     
            var intent = new Intent(this, typeof(MainActivity));
            StartActivity(intent);
        }
    }
}
