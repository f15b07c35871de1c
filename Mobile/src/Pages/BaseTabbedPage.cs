/*
 * Base for tabbed pages that colours the tab bar with Configuracoes.labelColor. When offline it
 * switches the main page to NoInternetPage, and it records connectivity in ComInternet.
 */
using Mobile.Helpers;
using Xamarin.Forms;

namespace Mobile.Pages
{
    class BaseTabbedPage : TabbedPage,IPage
    {
        public bool ComInternet { get; set; }

        public BaseTabbedPage()
        {
            BarBackgroundColor = Configuracoes.labelColor;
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
