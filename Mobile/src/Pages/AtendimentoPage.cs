/*
 * Builds the screen that concludes an attendance. It shows patient and location data read from an
 * AtendimentoViewModel, and collects a reference/complement and a primary complaint before the
 * user confirms. The constructor creates the view model and the layout only when ComInternet is
 * true. LoadLayout then makes the view model the binding context, so every string path below is
 * resolved against it. OnAppearing asks the view model to fill itself through Populate each time
 * the page shows. The confirm button runs the view model's BtnEnviarCadastroCommand, and its
 * Clicked handler disables the button.
 */
using System;
using Xamarin.Forms;
using Mobile.ViewModels;
using Atendimento.Model;
using Acr.UserDialogs;
using Mobile.Behaviors;

namespace Mobile.Pages
{
	public class AtendimentoPage : BaseContentPage
    {
        /// <summary>
        /// Null when the page was built without internet; OnAppearing checks this before using it.
        /// </summary>
        private readonly AtendimentoViewModel _model;

        public AtendimentoPage(Atendimento.Model.Atendimento atendimento)
        {
            // Without internet, no title, view model or content is set, so the page stays empty
            // and _model stays null.
            if (ComInternet)
            {
                Title = "Conclusão de atendimento";

                _model = new AtendimentoViewModel(atendimento);

                LoadLayout();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Skips loading when the constructor had no internet and so created no view model.
            if (_model == null)
                return;
            // Runs on every appearance, so coming back to this page from another one reloads the
            // data.
            await _model.Populate();
        }

        /// <summary>
        /// Disables the tapped button. The same tap also executes the bound command, so this stops
        /// further taps from sending again. Nothing on this page turns the button back on.
        /// </summary>
        private void BtnSalvar_Clicked(object sender, EventArgs e)
        {
            ((Button)sender).IsEnabled = false;
        }

        private void LoadLayout()
        {
            // Set before any binding is made. Child views inherit this context, so paths such as
            // "Nome" and "Sexo" are looked up as properties on _model.
            BindingContext = _model;

            var imgLogo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };

            var lblDadosAtendimento = new Label
            {
                Text = "Dados do atendimento",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var lblObservacao = new Label
            {
                Text = "*Retorne para alterar os dados do Paciente e local do atendimento!",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var lblPaciente = new Label
            {
                Text = "Paciente: ",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var lblNomePaciente = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Path strings must match view-model property names exactly. A misspelled path is not
            // a compile error; it just leaves the label empty.
            lblNomePaciente.SetBinding(Label.TextProperty, "Nome");

            var lblSexo = new Label
            {
                Text = "Sexo: ",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var lblSexoCerto = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            lblSexoCerto.SetBinding(Label.TextProperty, "Sexo");

            var lblIdade = new Label
            {
                Text = "Idade:",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var lblIdadeCerta = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The age value shown comes from the Tipo_Idade property.
            lblIdadeCerta.SetBinding(Label.TextProperty, "Tipo_Idade");

            var lblLocal = new Label
            {
                Text = "Local do atendimento",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start
            };

            var lblLocalCerto = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // This is the same object the page already supplies through inheritance, so the
            // binding resolves the same way.
            lblLocalCerto.BindingContext = _model;

            lblLocalCerto.SetBinding(Label.TextProperty, "LocalAtendimento");

            var etRefComplemento = new Entry
            {
                Placeholder = "Ref/Complemento"
            };
            // Entry.Text binds two-way by default, so typing writes straight back into the view
            // model.
            etRefComplemento.SetBinding(Entry.TextProperty, "ReferenciaComplemento");


            var etQueixaPrimaria = new Entry
            {
                Placeholder = "Queixa Primaria"
            };
            etQueixaPrimaria.SetBinding(Entry.TextProperty, "QueixaPrimaria");

            // Attaches the project's length validator to the complaint entry with a limit of 100
            // characters.
            etQueixaPrimaria.Behaviors.Add(new EntryLengthValidatorBehavior()
            {
                MaxLength = 100
            });

            var btnConfirma = new Button
            {
                Text = "Confirmar Solicitação",
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };

            // Tapping invokes the view model's BtnEnviarCadastroCommand; no CommandParameter is
            // passed.
            btnConfirma.SetBinding(Button.CommandProperty, new Binding("BtnEnviarCadastroCommand"));
            btnConfirma.Clicked += BtnSalvar_Clicked;


            // The outer stack pads 15 on each side and 20 on top, with no bottom padding.
            var viewWrap = new StackLayout
            {
                Padding = new Thickness(15, 20, 15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,

                Children =
                {
                    new StackLayout
                    {
                        // Spacing of 20 separates each row; age and sex share one horizontal row.
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 20,
                        Children =
                        {
                            lblDadosAtendimento,
                            lblObservacao,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    lblPaciente,
                                    lblNomePaciente
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    lblIdade,
                                    lblIdadeCerta,
                                    lblSexo,
                                    lblSexoCerto,
                                }
                            },
                            lblLocal,
                            lblLocalCerto,
                            etRefComplemento,
                            etQueixaPrimaria,
                            btnConfirma,
                        }
                    },
                }
            };
            // Wrapped in a ScrollView so the whole form stays reachable on small screens or when
            // the keyboard covers part of it.
            Content = new ScrollView { Content = viewWrap };
        }
    }
}
