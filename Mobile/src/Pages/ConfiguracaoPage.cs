/*
 * Builds a settings screen, only when ComInternet is true: it binds a new ConfiguracaoViewModel,
 * titles the page and shows a form-style table with a single "Alertas" cell. The constructor also
 * creates a logout command that clears the stored user and makes a fresh navigation page on
 * LoginPage the app's root.
 */
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class ConfiguracaoPage : BaseContentPage
    {
        readonly Command SairCommand;
        public ConfiguracaoPage()
        {
            // Clearing Configuracoes.Usuario before swapping MainPage means the login page starts
            // with no current user, and replacing the root drops every page stacked above it.
            SairCommand = new Command(() => {
                Configuracoes.Usuario = null;
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            });

            // With no connection the page keeps no binding context, title or content.
            if (ComInternet)
            {
                var vm = new ViewModels.ConfiguracaoViewModel();
                BindingContext = vm;
                Title = "Configurações";

                var cellAlertas = new TextCell
                {
                    Text = "Alertas",
                    TextColor = Configuracoes.labelColor
                };

                var tableview = new TableView()
                {
                    Intent = TableIntent.Form,
                    Root = new TableRoot
                    {
                        new TableSection
                        {
                            cellAlertas,
                        }
                    }
                };

                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        tableview
                    }
                };
            }
        }
    }
}
