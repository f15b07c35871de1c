/*
 * Shows an HTML text from an InformacaoViewModel in a full-page WebView, titled at construction.
 * Each time the page appears, it calls Populate, binds the model and builds a new WebView whose
 * source takes its HTML from the model's Conteudo.
 */
using Mobile.ViewModels;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class InformacaoPage : BaseContentPage
    {
        private readonly InformacaoViewModel _model;
        private WebView _browser;

        public InformacaoPage(InformacaoViewModel model) : base()
        {
            if (ComInternet)
            {
                _model = model;

                Title = _model.Titulo;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!ComInternet)
                return;

            // Populate runs before the binding context is set, on every appearance.
            _model.Populate();
            BindingContext = _model;

            var htmlSource = new HtmlWebViewSource();
            htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "Conteudo");

            _browser = new WebView
            {
                Source = htmlSource,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // HtmlWebViewSource is not part of the visual tree, so it gets no inherited binding
            // context. This copies the WebView's context to it, letting Conteudo resolve against
            // the model.
            _browser.BindingContextChanged += (sender, args) =>
            {
                htmlSource.BindingContext = _browser.BindingContext;
            };

            var stackPage = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { _browser }
            };

            // Content is replaced on each appearance, so the earlier WebView is discarded.
            Content = stackPage;
        }
    }
}
