/*
 * Builds the cancellation screen: a multi-line editor for the reason and a save button, both bound
 * to a CancelarAtendimentoViewModel. Both constructors create the view model and layout no matter
 * what; ComInternet only decides whether the title is set. On each appearance the page hands
 * itself to the view model through _parent, then awaits Populate with the stored attendance id
 * before calling the base handler.
 */
using Mobile.ViewModels;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class CancelarAtendimentoPage : BaseContentPage
    {
        private readonly CancelarAtendimentoViewModel _model;
        /// <summary>
        /// Stays 0 when the parameterless constructor is used, and that 0 is what Populate
        /// receives.
        /// </summary>
        private readonly int _idAtendimento;

        public CancelarAtendimentoPage()
        {
            if (ComInternet)
            {
                Title = "Cancelar Atendimento";
            }
            _model = new CancelarAtendimentoViewModel();

            LoadLayout();
        }

        public CancelarAtendimentoPage(int idAtendimento)
        {
            if (ComInternet)
            {
                Title = "Cancelar Atendimento";
            }

            _model = new CancelarAtendimentoViewModel();
            _idAtendimento = idAtendimento;

            LoadLayout();
        }

        protected override async void OnAppearing()
        {
            // Set before Populate so the view model already holds this page while it loads.
            _model._parent = this;

            await _model.Populate(_idAtendimento);

            // Runs only after Populate finishes, so the base appearance handling waits on the
            // load.
            base.OnAppearing();
        }

        private void LoadLayout()
        {
            BindingContext = _model;

            var imgLogo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };

            var lblDsMotivo = new Label
            {
                Text = "Descreva o motivo do cancelamento:",
                TextColor = Color.Black,
            };

            var etMotivo = new Editor()
            {
                HeightRequest = 100,
                BackgroundColor = Color.LightCyan,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Editor))
            };

            // Editor text binds two-way by default, so the typed reason lands in DsMotivo on the
            // view model.
            etMotivo.SetBinding(Editor.TextProperty, "DsMotivo");

            var btnSalvar = new Button
            {
                Text = "Salvar",
            };
            // Save runs the view model's BtnEnviarCommand. Unlike the confirm page, no Clicked
            // handler disables this button.
            btnSalvar.SetBinding(Button.CommandProperty, "BtnEnviarCommand");

            var viewWrap = new StackLayout
            {
                Padding = new Thickness(15, 20, 15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout {
                                // Gives the reason block a fixed width of 250, centred vertically
                                // inside the horizontal row.
                                Orientation = StackOrientation.Vertical,
                                WidthRequest = 250,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    lblDsMotivo,
                                    etMotivo,
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Margin = new Thickness(0, 15, 0, 0),
                        Children =
                        {
                            btnSalvar
                        }
                    }
                }
            };

            Content =
                new ScrollView
                {
                    Content = viewWrap
                };
        }

    }
}
