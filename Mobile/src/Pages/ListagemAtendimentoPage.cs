/*
 * Lists atendimentos through ListagemAtendimentoViewModel, reloading them whenever the page
 * appears and on pull-to-refresh. It also exposes commands that push the patient registration page
 * or the cancellation page onto the Detail navigation of a MasterDetailPage main page.
 */
using Mobile.DataTemplates;
using Mobile.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class ListagemAtendimentoPage : BaseContentPage
    {
        ListagemAtendimentoViewModel model;
        ListView listview;

        /// <summary>
        /// Each read builds a new Command that wraps AdicionarAtendimento.
        /// </summary>
        public ICommand AdicionarAtendimentoCommand
        {
            get { return new Command(AdicionarAtendimento); }
        }

        public ICommand CancelarAtendimentoCommand
        {
            get { return new Command(DesativarAtendimento); }
        }

        public ListagemAtendimentoPage()
        {
            // The base constructor has already run the connectivity check. The title is set only
            // when online, but the layout is built in either case.
            if (ComInternet)
            {
                this.Title = "Atendimentos";
            }
            LoadLayout();
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var lv = sender as ListView;


            if (lv != null)
            {
                lv.SelectedItem = null;
            }

        }

        protected async override void OnAppearing()
        {
            // PopulateList is awaited before base.OnAppearing, so the base handler runs only after
            // the list has loaded.
            await model.PopulateList();
            base.OnAppearing();
        }

        void LoadLayout()
        {
            model = new ListagemAtendimentoViewModel();

            

            listview = new ListView
            {

                ItemTemplate = new DataTemplate(typeof(AtendimentoCellDataTemplate)),
                BindingContext = model,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ItemsSource = model.Lista,
            };

            listview.ItemTapped += OnItemTapped;
            // The two-way binding writes each tapped item to AtendimentoSelected, and the null set
            // in OnItemTapped is then written back the same way.
            listview.SetBinding(ListView.SelectedItemProperty, new Binding("AtendimentoSelected", BindingMode.TwoWay));
            // The refresh command is copied once rather than bound, while IsRefreshing is bound so
            // the spinner follows the view model.
            listview.RefreshCommand = model.RefreshCommand;
            listview.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");

            StackLayout layout = new StackLayout();

            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(listview);
            Content = layout;
        }

        async void AdicionarAtendimento()
        {


            // Requires the main page to be a MasterDetailPage, and the page is pushed without
            // animation.
            var detail = App.Current.MainPage as MasterDetailPage;
            await detail.Detail.Navigation.PushAsync(new CadastroPacientePage(),false);
        }

        async void DesativarAtendimento()
        {

            // Uses the same MasterDetailPage requirement and unanimated push as
            // AdicionarAtendimento, but opens the cancellation page.
            var detail = App.Current.MainPage as MasterDetailPage;
            await detail.Detail.Navigation.PushAsync(new CancelarAtendimentoPage(),false);
        }
    }
}
