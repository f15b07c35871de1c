/*
 * Base for carousel pages that checks App.InternetConnection on construction, switches the app's
 * main page to NoInternetPage when offline, and records the result in ComInternet.
 */
using Mobile.Helpers;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class BaseCarouselPage : CarouselPage, IPage
    {
        public bool ComInternet { get; set; }

        public BaseCarouselPage()
        {
            if (!App.InternetConnection)
            {
                App.Current.MainPage = new NavigationPage(new NoInternetPage());
                ComInternet = false;
            }
            else
            {
                ComInternet = true;
            }
        }
    }
}
