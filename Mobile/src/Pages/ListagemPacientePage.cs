/*
 * Shows a pull-to-refresh list of patient names bound to ListagemPacienteViewModel, but only when
 * ComInternet is true at construction. The constructor adds the toolbar item and builds the
 * layout, OnAppearing fills the list each time the page is shown, and the toolbar command opens
 * CadastroPacientePage on the detail navigation stack.
 */
using Mobile.DataTemplates;
using Mobile.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class ListagemPacientePage : BaseContentPage
    {
        /// <summary>
        /// Assigned only in LoadLayout.
        /// </summary>
        ListagemPacienteViewModel model;

        public ICommand AdicionarPacienteCommand
        {
            // Each read returns a new Command that wraps AdicionarPaciente; the toolbar item reads
            // it once.
            get { return new Command(AdicionarPaciente); }
        }

        /// <summary>
        /// When offline neither the toolbar item nor LoadLayout is set up, so model stays null.
        /// </summary>
        public ListagemPacientePage()
        {
            if (ComInternet)
            {
                this.Title = "Familiares";
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Adicionar Familiar",
                    Icon = "ic_adicionar",
                    Order = ToolbarItemOrder.Primary,
                    Command = AdicionarPacienteCommand,
                });
                LoadLayout();
            }
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var lv = sender as ListView;


            if (lv != null)
            {
                // Clearing the selection removes the row highlight, so the same row can be tapped
                // again; the two-way binding also writes null back to PacienteSelected.
                lv.SelectedItem = null;
            }

        }

        /// <summary>
        /// Here base.OnAppearing runs first and the list loads afterwards; when offline model is
        /// null and nothing loads.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (!ComInternet)
                return;

            // Runs on every appearance, so the list reloads after returning from the registration
            // page.
            await model.PopulateList();
        }

        void LoadLayout()
        {
            model = new ListagemPacienteViewModel();



            ListView listview = new ListView
            {
                BindingContext = model,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ItemsSource = model.Lista,
                ItemTemplate = new DataTemplate(typeof(TextCell))
                {
                    Bindings =
                    {
                        {TextCell.TextProperty, new Binding("Nome")},
                    },
                },

            };

            listview.ItemTapped += OnItemTapped;
            // Resolves against BindingContext, so the tapped row goes to the model's
            // PacienteSelected.
            listview.SetBinding(ListView.SelectedItemProperty, new Binding("PacienteSelected", BindingMode.TwoWay));
            listview.RefreshCommand = model.RefreshCommand;
            // Lets the view model stop the pull-to-refresh spinner.
            listview.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");

            StackLayout layout = new StackLayout();

            layout.VerticalOptions = LayoutOptions.FillAndExpand;
            layout.Children.Add(listview);
            Content = layout;
        }

        /// <summary>
        /// Same navigation as adding a care request: both open CadastroPacientePage in the detail
        /// stack.
        /// </summary>
        async void AdicionarPaciente()
        {


            // Requires MainPage to be a MasterDetailPage; otherwise detail is null and the push
            // throws.
            var detail = App.Current.MainPage as MasterDetailPage;
            // false pushes the page without animation.
            await detail.Detail.Navigation.PushAsync(new CadastroPacientePage(),false);
        }
    }
}
