/*
 * Shows a map above a pull-to-refresh list of hospitals, both driven by one
 * HospitaisProximosViewModel that is handed the map itself. The list binds its items, refresh
 * command, refresh state and selection to that view model, and the page refills the list every
 * time it appears.
 */
using Mobile.DataTemplates;
using Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Mobile.Pages
{
    public class HospitaisProximosPage : BaseContentPage
    {
        HospitaisProximosViewModel _vm { get; set; }
        Map _map { get; set; }

        public HospitaisProximosPage()
        {
            _map = new Map();
            // The view model receives this same map instance, which the page then places above the
            // list.
            _vm = new HospitaisProximosViewModel(_map);
            _map.HeightRequest = 300;
            _map.HorizontalOptions = LayoutOptions.FillAndExpand;
            Title = "Hospitais Próximos";

            var listview = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(HospitalCellDataTemplate)),
                BindingContext = _vm,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true
            };
            // Binding paths name view model properties, so a misspelled path fails silently at run
            // time instead of at compile time.
            listview.SetBinding(ListView.ItemsSourceProperty, "Hospitais");

            listview.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            listview.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            listview.SetBinding(ListView.SelectedItemProperty, "HospitalSelected");
            listview.ItemTapped += OnItemTapped;

            var scrollView = new ScrollView();
            scrollView.Content = listview;
            scrollView.Orientation = ScrollOrientation.Vertical;
            var mainLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            mainLayout.Children.Add(_map);
            mainLayout.Children.Add(listview);
            Content = mainLayout;

        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var lv = sender as ListView;


            if (lv != null)
            {
                // Clearing the selection right after a tap leaves no row highlighted, and the
                // SelectedItem binding pushes that null back to HospitalSelected.
                lv.SelectedItem = null;
            }

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing also fires when the user comes back from another page, so the list is
            // reloaded each time.
            _vm.PopulateList();
        }
    }
}
