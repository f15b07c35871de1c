/*
 * Lists information entries by name with pull-to-refresh, reloading the list from SobreViewModel
 * every time the page appears. The ListView's binding context is the model, so refresh state and
 * the selected item are bound to it, while the items come straight from the model's Lista
 * instance. A tap clears the selection at once.
 */
using Mobile.SAL;
using Mobile.ViewModels;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class SobrePage : BaseContentPage
    {
        private readonly SobreViewModel model;

        public SobrePage() : base()
        {
            if (ComInternet)
            {
                model = new SobreViewModel();

                Title = "Informações";

                ListView listaInformacoes = new ListView
                {
                    BindingContext = model,
                    IsPullToRefreshEnabled = true,
                    HasUnevenRows = true
                };

                // Each row is a TextCell showing the item's Nome.
                DataTemplate dataTemplate = (new DataTemplate(typeof(TextCell)));
                dataTemplate.Bindings.Add(TextCell.TextProperty, new Binding { Path = "Nome" });

                // Assigned rather than bound: the list shows this Lista instance, so later loading
                // has to change that same collection to appear.
                listaInformacoes.ItemsSource = model.Lista;
                listaInformacoes.ItemTemplate = dataTemplate;
                listaInformacoes.ItemTapped += OnItemTapped;
                // Two-way, so a selection is written to InformacaoSelected.
                listaInformacoes.SetBinding(ListView.SelectedItemProperty, new Binding("InformacaoSelected", BindingMode.TwoWay));

                listaInformacoes.RefreshCommand = model.RefreshCommand;
                listaInformacoes.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");

                var stackPage = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { listaInformacoes }
                };

                Content = stackPage;
            }
        }
        
        /// <summary>
        /// Reloads the list every time the page shows, unless the constructor skipped setup
        /// offline.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (!ComInternet)
                return;
            await model.PopulateList();
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again; the null also goes back to
            // InformacaoSelected through the two-way binding.
            if (sender is ListView lst) lst.SelectedItem = null;
        }
    }
}
