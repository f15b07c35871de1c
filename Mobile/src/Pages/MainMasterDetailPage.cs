/*
 * Shows the menu as the drawer and PrincipalPage, wrapped in a navigation page, as the first
 * content page. Picking a menu item creates that item's page and opens it.
 */
using System;
using Xamarin.Forms;
using Mobile.Helpers;
using Mobile.Pages;

namespace Mobile.Pages
{
    public class MainMasterDetailPage : MasterDetailPage
    {
        readonly MenuPage masterpage;

        public MainMasterDetailPage()
        {
            masterpage = new MenuPage();

            // Setting SelectedItem back to null at the end of NavigateTo fires this event again
            // with null, which NavigateTo ignores.
            masterpage.Menu.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItem);
            Master = masterpage;

            Detail = new NavigationPage(new PrincipalPage())
            {
                BarTextColor = Configuracoes.labelColor
            };
        }

        public async void NavigateTo(MenuItem menu)
        {
            if (menu == null)
                return;

            // TargetType needs a public parameterless constructor and must implement IPage for the
            // cast below.
            Page displayPage = (Page)Activator.CreateInstance(menu.TargetType);

            if(((IPage)displayPage).ComInternet == false)
            {
                return;
            }

            // Signing out leaves the menu: the login page becomes the app's page, as at the start.
            if (displayPage is LoginPage)
            {
                Application.Current.MainPage = new NavigationPage(displayPage);
                return;
            }

            // Assumes the app's main page is a MasterDetailPage and pushes onto its detail stack.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(displayPage);


            // Clearing the selection lets the same item be picked again; setting IsPresented to
            // false closes the drawer.
            masterpage.Menu.SelectedItem = null;
            IsPresented = false;
        }
    }
}
