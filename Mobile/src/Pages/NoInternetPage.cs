/*
 * Full-screen notice shown while the app has no connection, with a retry button. The same check
 * runs when the page appears and on each tap. If App.InternetConnection reports a connection, the
 * API token is refreshed, App.SetMainPage runs, and MainPage becomes App.StartPage if that is set.
 * Without a connection only the loading dialog flashes and the page stays.
 */
using System;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class NoInternetPage : ContentPage
    {
        public NoInternetPage()
        {
            
            BackgroundImage = "background";
            
            // Hides the navigation bar in case this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            
            Image logo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };

            Label labelMensagem = new Label
            {
                Text = "Sua conexão com a internet caiu ou está muito lenta! =(",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Configuracoes.loginLabelColor
            };

            Button btnTentarNovamente = new Button
            {
                Text = "Tente novamente!"
            };
            
            btnTentarNovamente.Clicked += VerificarConexaoInternet;

            StackLayout stackPage = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20),
                Children =
                {
                    logo,
                    labelMensagem,
                    btnTentarNovamente
                }
            };

            // Build the page.
            Content = stackPage;
            // Checks once on every appearance, with no tap needed.
            Appearing +=  VerificarConexaoInternet;

        }

        /// <summary>
        /// async void event handler: exceptions from the awaited calls are not caught here. After
        /// a failed SetMainPage there is no StartPage and this page stays.
        /// </summary>
        private async void VerificarConexaoInternet(object sender, EventArgs eventArgs)
        {

            // Posted to the main thread rather than run inline; the hide at the end is posted the
            // same way, so the two run in order.
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.ShowLoading("Verificando conexão...");
            });
            
            if (App.InternetConnection)
            {
                // Both awaits finish before StartPage is read, so the check below sees what
                // SetMainPage left.
                await App.UpdateAPIToken();
                await App.SetMainPage();
                if (App.StartPage != null)
                    Application.Current.MainPage = App.StartPage;
            }
            
            Device.BeginInvokeOnMainThread(() =>
            {
                UserDialogs.Instance.HideLoading();
            });
        }
    }
}
