/*
 * Drawer page: a fixed-height header image above MenuListView. MainMasterDetailPage subscribes to
 * Menu's selection, and Menu stays null when ComInternet is false.
 */
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class MenuPage : BaseContentPage
    {
        public StackLayout layout;

        public ListView Menu { get; set; }

        public MenuPage()
        {
            if (ComInternet == true)
            {
                Icon = "hamburger";
                // A MasterDetailPage requires its master page to have a Title, so this is set
                // here.
                Title = "192 Online";

                Image imageMenu = new Image
                {
                    Source = ImageSource.FromFile("barra"),
                    HeightRequest = 96,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Aspect = Aspect.Fill
                };

                layout = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { imageMenu, }
                };


                Menu = new MenuListView();
                layout.Children.Add(Menu);

                Content = layout;
            }

        }
    }
}
