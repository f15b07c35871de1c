/*
 * Builds the app's main map page when the device is online. The constructor picks a monitoring
 * toggle for the toolbar from App.FlServicoAtivo, then runs three steps in a fixed order.
 * InitializeComponents creates the controls, PrincipalViewModel is created next, SetBinding ties
 * the controls to it, and LoadLayout stacks them over the map in one AbsoluteLayout. Most state
 * lives in the view model: search suggestions, the patient list, the service address and button
 * visibility all reach the page through bindings. OnAppearing and the map-tap handler only ask the
 * view model to look up locations and load patients. IniciarMonitoramento and PararMonitoramento
 * send start or stop messages, flip App.FlServicoAtivo and swap the toolbar toggle.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;
using Mobile.Controls;
using Mobile.Converters;
using Mobile.DataTemplates;
using Mobile.Mensagens;
using Mobile.SAL;
using Mobile.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Pages
{
    /// <summary>
    /// Every control is a public settable property, but only InitializeComponents assigns them. A
    /// control replaced after SetBinding and LoadLayout is unbound and sits outside MainLayout.
    /// </summary>
    public class PrincipalPage : BaseContentPage
    {
        /// <summary>
        /// Assigned only inside the constructor's connectivity branch. SetBinding, OnAppearing and
        /// OnMapTapped all dereference it, so they depend on that branch having run.
        /// </summary>
        private readonly PrincipalViewModel _vm;

        /// <summary>
        /// The expression-bodied getter builds a new Command on every read. Each toolbar item keeps
        /// the instance it received when it was added.
        /// </summary>
        public ICommand IniciarMonitoramentoCommand => new Command(IniciarMonitoramento);
        public ICommand PararMonitoramentoCommand => new Command(PararMonitoramento);

        public Mapa Map { get; set; }
        public SearchBar SearchBar { get; set; }
        public ListView SuggestList { get; set; }
        public ListView PacienteList { get; set; }
        public Button BtnNovoChamado { get; set; }
        public Button BtnDiscar192 { get; set; }
        public AbsoluteLayout MainLayout { get; set; }
        public StackLayout SearchLayout { get; set; }
        public DataTemplate SuggestListDataTemplate { get; set; }
        public DataTemplate PacienteListDataTemplate { get; set; }

        public StackLayout PacienteFormLayout { get; set; }
        public StackLayout PacienteLayout { get; set; }
        public StackLayout PacienteIdadeSexoLayout { get; set; }
        public Label PacienteLabel { get; set; }
        public Label IdadeLabel { get; set; }
        public Label SexoLabel { get; set; }
        public Label LocalAtendimentoLabel { get; set; }
        public Label EnderecoLabel { get; set; }
        public Entry PacienteNomeEditor { get; set; }
        public Entry PacienteIdadeEditor { get; set; }
        public Picker PacienteSexoPicker { get; set; }
        public Picker PacienteTipoIdadePicker { get; set; }
        public Image PacientImage { get; set; }
        public TapGestureRecognizer PacientImageGR { get; set; }
        public Frame BackgroundPacientImage { get; set; }

        public Image PosicaoAtualImage { get; set; }
        public TapGestureRecognizer PosicaoAtualImageGR { get; set; }

        public PrincipalPage()
        {
            // Without connectivity nothing below runs, so _vm and every control stay null, and
            // OnAppearing does nothing.
            if (ComInternet)
            {
                // Clearing first leaves exactly the label item and the toggle item built below.
                // IniciarMonitoramento and PararMonitoramento repeat the same clear-and-add
                // pattern.
                ToolbarItems.Clear();
                // When the service is already running, the toggle shows the "ON" icon and stops it
                // when tapped. Otherwise it shows "OFF" and starts it.
                if (App.FlServicoAtivo)
                {
                    // A text-only item with no command, so tapping it does nothing.
                    ToolbarItems.Add(new ToolbarItem
                    {
                        Text = "Monitoramento"
                    });

                    ToolbarItems.Add(new ToolbarItem
                    {
                        Icon = "ON",
                        Order = ToolbarItemOrder.Primary,
                        Command = PararMonitoramentoCommand
                    });
                }
                else
                {
                    ToolbarItems.Add(new ToolbarItem
                    {
                        Text = "Monitoramento"
                    });

                    ToolbarItems.Add(new ToolbarItem
                    {
                        Icon = "OFF",
                        Order = ToolbarItemOrder.Primary,
                        Command = IniciarMonitoramentoCommand
                    });
                }

                // Order matters here. SetBinding needs both the controls and _vm to exist, and
                // LoadLayout puts the already bound controls into their containers.
                InitializeComponents();

                // SetBinding uses _vm.Atendimento.Paciente and _vm.EnderecoAtendimento directly as
                // binding contexts. The objects held at that moment stay bound, so if the view
                // model later swaps in new instances, those controls keep showing the old ones.
                _vm = new PrincipalViewModel();

                SetBinding();
                LoadLayout();

                Content = MainLayout;

                // Sent once per page construction with the AtendimentoNotificacoes type and key.
                // The constructor does not wait for any subscriber.
                MessagingCenter.Send(new AtendimentoNotificacoes(), "AtendimentoNotificacoes");
            }
        }

        /// <summary>
        /// Only creates the controls and sets their fixed properties. Bindings and placement come
        /// later, and the map tap handler is the one event wired here.
        /// </summary>
        private void InitializeComponents()
        {
            Map = new Mapa();
            Map.Tapped += OnMapTapped;

            SearchBar = new SearchBar();

            SuggestList = new ListView();
            // A TextCell template; the text binding that SetBinding adds to it applies to every
            // suggestion cell created from it.
            SuggestListDataTemplate = new DataTemplate(typeof(TextCell));

            BtnNovoChamado = new Button { Text = " Solicitar atendimento ", BackgroundColor = Color.Red, TextColor = Color.White };
            BtnDiscar192 = new Button { Text = " Fora da área de cob. Discar 192 ", BackgroundColor = Color.OrangeRed, TextColor = Color.White };

            MainLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 5, 5, 7)
            };

            SearchLayout = new StackLayout();

            PacienteList = new ListView();
            PacienteListDataTemplate = new DataTemplate(typeof(PacienteAtendimentoCellDataTemplate));

            // The recognizer has no command yet; SetBinding links it to the view model's show/hide
            // patients command.
            PacientImage = new Image { Source = "icone_dados_paciente" };
            PacientImageGR = new TapGestureRecognizer();
            PacientImage.GestureRecognizers.Add(PacientImageGR);

            BackgroundPacientImage = new Frame
            {
                HasShadow = true,
                Content = PacientImage,
                CornerRadius = 35
            };

            PacienteLabel = new Label
            {
                Text = "Informar o paciente",
                FontSize = 24
            };
            IdadeLabel = new Label
            {
                Text = "Idade",
                FontSize = 16
            };
            SexoLabel = new Label
            {
                Text = "Sexo",
                FontSize = 16
            };
            LocalAtendimentoLabel = new Label
            {
                Text = "Local do atendimento",
                FontSize = 24
            };

            EnderecoLabel = new Label();
            PacienteNomeEditor = new Entry
            {
                Placeholder = "Paciente",
                FontSize = 16
            };
            PacienteIdadeEditor = new Entry
            {
                Placeholder = "Idade",
                FontSize = 16
            };
            var opcSexo = new ObservableCollection<string>();
            // Picker items are the Description() strings of each EnumSexo value, in the order
            // Enum.GetValues returns. SelectedItem is therefore one of these strings, and
            // EnunSexoValueConverter translates it to and from EnumSexo.
            foreach (EnumSexo value in Enum.GetValues(typeof(EnumSexo)))
            {
                opcSexo.Add(value.Description());
            }
            PacienteSexoPicker = new Picker
            {
                Title = "Sexo",
                FontSize = 16,
                ItemsSource = opcSexo
            };
            var opcTipoIdade = new ObservableCollection<string>();
            // Same as for sex: each EnumTipoIdade description becomes one item, and
            // EnunTipoIdadeValueConverter maps the selected string to an enum value.
            foreach (EnumTipoIdade value in Enum.GetValues(typeof(EnumTipoIdade)))
            {
                opcTipoIdade.Add(value.Description());
            }
            PacienteTipoIdadePicker = new Picker
            {
                Title = "Tipo da Idade",
                FontSize = 12,
                ItemsSource = opcTipoIdade
            };
            PacienteFormLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            PacienteLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
            };

            PacienteIdadeSexoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Tapping this image runs the view model's current-location lookup, through the
            // command bound in SetBinding.
            PosicaoAtualImageGR = new TapGestureRecognizer();
            PosicaoAtualImage = new Image { Source = "position" };
            PosicaoAtualImage.GestureRecognizers.Add(PosicaoAtualImageGR);
        }

        /// <summary>
        /// Binding paths are strings resolved at runtime against each control's BindingContext.
        /// Renaming a view model or Paciente property without updating the path here silently
        /// leaves the control unbound.
        /// </summary>
        private void SetBinding()
        {
            SearchBar.BindingContext = _vm;
            SearchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchBarCommand");
            SearchBar.SetBinding(SearchBar.TextProperty, "SearchBarText");

            SuggestList.BindingContext = _vm;
            SuggestList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "SugestoesEndereco");
            SuggestList.SetBinding(ListView.SelectedItemProperty, "SugestaoEnderecoSelected");
            SuggestList.SetBinding(IsVisibleProperty, "SugestoesEnderecoIsVisible");
            SuggestList.SetBinding(HeightRequestProperty, "SugestoesHeight");
            SuggestList.ItemTapped += OnItemTapped;
            // The negative top margin pulls the suggestion list 5 units up against the search bar
            // above it.
            SuggestList.Margin = new Thickness(0, -5, 0, 0);

            SuggestListDataTemplate.SetBinding(TextCell.TextProperty, "EnderecoExibicao");

            // The patient name, age, sex and age-type inputs all bind to the same Paciente object.
            // Each one is enabled only while its OutroPaciente is true.
            PacienteNomeEditor.BindingContext = _vm.Atendimento.Paciente;
            PacienteNomeEditor.SetBinding(Entry.TextProperty, "Nome", BindingMode.TwoWay);
            PacienteNomeEditor.SetBinding(IsEnabledProperty, "OutroPaciente", BindingMode.OneWay);

            PacienteIdadeEditor.BindingContext = _vm.Atendimento.Paciente;
            // IntValueConverter sits between the entry's text and the Idade property for both
            // directions of the TwoWay binding.
            PacienteIdadeEditor.SetBinding(Entry.TextProperty, "Idade", BindingMode.TwoWay, new IntValueConverter());
            PacienteIdadeEditor.SetBinding(IsEnabledProperty, "OutroPaciente", BindingMode.OneWay);
            PacienteIdadeEditor.SetBinding(IsVisibleProperty, "IdadeIsVisible", BindingMode.OneWay);

            PacienteSexoPicker.BindingContext = _vm.Atendimento.Paciente;
            // IdSexo is written twice: once by this TwoWay binding and again by
            // PacienteSexoPicker_SelectedIndexChanged. Both routes use the same converter type.
            PacienteSexoPicker.SetBinding(Picker.SelectedItemProperty, "IdSexo", BindingMode.TwoWay, new EnunSexoValueConverter());
            PacienteSexoPicker.SetBinding(IsEnabledProperty, "OutroPaciente", BindingMode.OneWay);
            PacienteSexoPicker.SelectedIndexChanged += PacienteSexoPicker_SelectedIndexChanged;

            PacienteTipoIdadePicker.BindingContext = _vm.Atendimento.Paciente;
            PacienteTipoIdadePicker.SetBinding(Picker.SelectedItemProperty, "IdTipoIdade", BindingMode.TwoWay, new EnunTipoIdadeValueConverter());
            PacienteTipoIdadePicker.SetBinding(IsEnabledProperty, "OutroPaciente", BindingMode.OneWay);
            PacienteTipoIdadePicker.SelectedIndexChanged += PacienteTipoIdadePicker_SelectedIndexChanged;

            // The address label, and the map marker further down, read EnderecoAtendimento rather
            // than the view model itself.
            EnderecoLabel.BindingContext = _vm.EnderecoAtendimento;
            EnderecoLabel.SetBinding(Label.TextProperty, "EnderecoExibicao", BindingMode.OneWay);
            EnderecoLabel.SetBinding(WidthRequestProperty, "MaxWidth");

            PacienteList.BindingContext = _vm;
            PacienteList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Pacientes");
            PacienteList.SetBinding(ListView.SelectedItemProperty, "PacienteSelected");
            PacienteList.SetBinding(HeightRequestProperty, "PacientesHeight");
            PacienteList.SetBinding(WidthRequestProperty, "PacientesWidth");
            // Both lists share OnItemTapped. A tap first sets SelectedItem, which reaches the
            // bound view model property, and the handler then clears it so the same row can be
            // selected again.
            PacienteList.ItemTapped += OnItemTapped;

            PacienteLayout.BindingContext = _vm;
            PacienteLayout.SetBinding(IsVisibleProperty, "PacientesIsVisible");

            PacientImageGR.BindingContext = _vm;
            PacientImageGR.SetBinding(TapGestureRecognizer.CommandProperty, "ExibirEsconderPacientesCommand");

            PosicaoAtualImageGR.BindingContext = _vm;
            PosicaoAtualImageGR.SetBinding(TapGestureRecognizer.CommandProperty, "BuscarLocalizacaoAtualCommand");

            BtnNovoChamado.BindingContext = _vm;
            BtnNovoChamado.SetBinding(Button.CommandProperty, "NovoChamadoCommand");
            BtnNovoChamado.SetBinding(IsVisibleProperty, "NovoChamadoCommandIsVisible");

            BtnDiscar192.BindingContext = _vm;
            BtnDiscar192.SetBinding(Button.CommandProperty, "Discar192Command");
            BtnDiscar192.SetBinding(IsVisibleProperty, "Discar192CommandIsVisible");

            MainLayout.BindingContext = _vm;
            // OneWayToSource sends the layout's actual width to PageWidth; nothing the view model
            // writes there flows back to the layout.
            MainLayout.SetBinding(WidthProperty, "PageWidth", BindingMode.OneWayToSource);

            Map.BindingContext = _vm.EnderecoAtendimento;
            Map.SetBinding(Mapa.SingleMarkerAddressProperty, "EnderecoExibicao");
            // TwoWay through LatLngToPositionConverter: a marker position change made on the map
            // side is written back into LatLng.
            Map.SetBinding(Mapa.SingleMarkerPositionProperty, "LatLng", BindingMode.TwoWay, new LatLngToPositionConverter());
            Map.SetBinding(Mapa.SingleMarkerLabelProperty, "Local");
            // The single marker is shown only while EnderecoValido is true.
            Map.SetBinding(Mapa.SingleMarkerIsVisibleProperty, "EnderecoValido");
        }

        /// <summary>
        /// Relies on the picker's BindingContext being the Paciente set in SetBinding. It converts
        /// the selected description string back with invariant culture and casts the result to
        /// EnumSexo.
        /// </summary>
        private void PacienteSexoPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            (((Picker)sender).BindingContext as Paciente).IdSexo = (EnumSexo)new EnunSexoValueConverter().ConvertBack(((Picker)sender).SelectedItem, typeof(EnumSexo), null, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same conversion as the sex picker, writing IdTipoIdade from the selected age-type
        /// description.
        /// </summary>
        private void PacienteTipoIdadePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            (((Picker)sender).BindingContext as Paciente).IdTipoIdade = (EnumTipoIdade)new EnunTipoIdadeValueConverter().ConvertBack(((Picker)sender).SelectedItem, typeof(EnumTipoIdade), null, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Positions use AbsoluteLayout proportions. For example, Rectangle(0.5, 1, AutoSize,
        /// AutoSize) with PositionProportional centers a button horizontally with its bottom edge
        /// on the layout's bottom.
        /// </summary>
        public void LoadLayout()
        {

            // Mapa
            AbsoluteLayout.SetLayoutBounds(Map, new Rectangle(.0, .0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Map, AbsoluteLayoutFlags.All);

            // Botões 
            AbsoluteLayout.SetLayoutBounds(BtnNovoChamado, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(BtnNovoChamado, AbsoluteLayoutFlags.PositionProportional);
            BtnNovoChamado.HorizontalOptions = LayoutOptions.Center;
            BtnNovoChamado.VerticalOptions = LayoutOptions.End;

            // Both buttons share the same bounds and overlap; their bound IsVisible flags decide
            // which one shows.
            AbsoluteLayout.SetLayoutBounds(BtnDiscar192, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(BtnDiscar192, AbsoluteLayoutFlags.PositionProportional);
            BtnDiscar192.HorizontalOptions = LayoutOptions.Center;
            BtnDiscar192.VerticalOptions = LayoutOptions.End;

            // Posição atual
            AbsoluteLayout.SetLayoutBounds(PosicaoAtualImage, new Rectangle(0.96, 0.8, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(PosicaoAtualImage, AbsoluteLayoutFlags.PositionProportional);
            PosicaoAtualImage.HorizontalOptions = LayoutOptions.End;
            PosicaoAtualImage.VerticalOptions = LayoutOptions.Start;

            // Sugestão de endereços 
            SearchBar.HorizontalOptions = LayoutOptions.FillAndExpand;
            SearchBar.VerticalOptions = LayoutOptions.Start;
            SearchBar.BackgroundColor = Color.White;

            SuggestList.HorizontalOptions = LayoutOptions.FillAndExpand;
            SuggestList.VerticalOptions = LayoutOptions.Start;
            SuggestList.BackgroundColor = Color.White;
            SuggestList.ItemTemplate = SuggestListDataTemplate;

            SearchLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            SearchLayout.VerticalOptions = LayoutOptions.Start;
            SearchLayout.Children.Add(SearchBar);
            SearchLayout.Children.Add(SuggestList);
            SearchLayout.Orientation = StackOrientation.Vertical;

            // A width of 1 under WidthProportional spans the full width of MainLayout.
            AbsoluteLayout.SetLayoutBounds(SearchLayout, new Rectangle(0.5, .0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(SearchLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutFlags(SearchLayout, AbsoluteLayoutFlags.WidthProportional);

            // Campos do paciente

            AbsoluteLayout.SetLayoutBounds(PacienteFormLayout, new Rectangle(1, 0.1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(PacienteFormLayout, AbsoluteLayoutFlags.PositionProportional);

            BackgroundPacientImage.Margin = new Thickness(0);
            BackgroundPacientImage.VerticalOptions = LayoutOptions.Start;
            BackgroundPacientImage.HorizontalOptions = LayoutOptions.End;
            BackgroundPacientImage.Margin = new Thickness(0);
            BackgroundPacientImage.Padding = new Thickness(1);
            BackgroundPacientImage.HeightRequest = 45;
            BackgroundPacientImage.WidthRequest = 60;
            BackgroundPacientImage.MinimumWidthRequest = 30;

            IdadeLabel.HorizontalOptions = LayoutOptions.Start;
            IdadeLabel.VerticalOptions = LayoutOptions.Center;
            PacienteLabel.Margin = new Thickness(10, 0, 0, 0);
            PacienteIdadeEditor.HorizontalOptions = LayoutOptions.FillAndExpand;
            PacienteIdadeEditor.MinimumWidthRequest = 45;
            PacienteIdadeEditor.WidthRequest = 45;
            // The numeric keyboard plus MaxLength 3 limit the typed age to three characters, such
            // as 120, before IntValueConverter reads it.
            PacienteIdadeEditor.Keyboard = Keyboard.Numeric;
            PacienteIdadeEditor.MaxLength = 3;
            PacienteTipoIdadePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            PacienteTipoIdadePicker.MinimumWidthRequest = 70;
            PacienteTipoIdadePicker.WidthRequest = 70;
            PacienteTipoIdadePicker.FontSize = Device.GetNamedSize(NamedSize.Small, PacienteTipoIdadePicker);
            SexoLabel.VerticalOptions = LayoutOptions.Center;
            SexoLabel.HorizontalOptions = LayoutOptions.End;
            PacienteSexoPicker.WidthRequest = 80;
            PacienteSexoPicker.HorizontalOptions = LayoutOptions.End;
            PacienteSexoPicker.FontSize = Device.GetNamedSize(NamedSize.Small, PacienteTipoIdadePicker);
            PacienteIdadeSexoLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            PacienteIdadeSexoLayout.Children.Add(PacienteIdadeEditor);
            PacienteIdadeSexoLayout.Children.Add(PacienteTipoIdadePicker);
            PacienteIdadeSexoLayout.Children.Add(PacienteSexoPicker);
            PacienteList.ItemTemplate = PacienteListDataTemplate;

            PacienteLayout.VerticalOptions = LayoutOptions.Start;
            PacienteLayout.Children.Add(PacienteLabel);
            PacienteLayout.Children.Add(PacienteNomeEditor);
            PacienteLayout.Children.Add(PacienteIdadeSexoLayout);
            PacienteLayout.Children.Add(LocalAtendimentoLabel);
            PacienteLayout.Children.Add(EnderecoLabel);
            PacienteLayout.Children.Add(PacienteList);
            // An alpha of 125 out of 255 makes the panel roughly half-transparent white, so the
            // map stays visible behind it.
            PacienteLayout.BackgroundColor = Color.FromRgba(255, 255, 255, 125);
            // The -20 left margin slides the panel under the image frame, and the 15 left padding
            // keeps its contents clear of that overlap.
            PacienteLayout.Margin = new Thickness(-20, 0, 0, 0);
            PacienteLayout.Padding = new Thickness(15, 0, 0, 0);
            PacienteFormLayout.Children.Add(BackgroundPacientImage);
            PacienteFormLayout.Children.Add(PacienteLayout);

            // Children added later draw on top. The map goes first as the background, and the
            // patient panel goes last so it sits above everything else.
            MainLayout.Children.Add(Map);
            MainLayout.Children.Add(BtnNovoChamado);
            MainLayout.Children.Add(BtnDiscar192);
            MainLayout.Children.Add(PosicaoAtualImage);
            MainLayout.Children.Add(SearchLayout);
            MainLayout.Children.Add(PacienteFormLayout);
        }

        /// <summary>
        /// Returns early when offline, because _vm was never created. Otherwise it awaits the
        /// current-location lookup before loading the patient list, so the two never run at the
        /// same time.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!ComInternet)
                return;

            await _vm.BuscarLocalizacaoAtual(true);
            await _vm.CarregarListaDePacientes();
        }

        /// <summary>
        /// Hands the tapped coordinates to the view model, which looks up that position.
        /// </summary>
        private async void OnMapTapped(object sender, MapTapEventArgs e)
        {
            await _vm.BuscarLocalizacaoPosicao(e.Position);
        }

        /// <summary>
        /// The pattern match ignores any sender that is not a ListView.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (sender is ListView listView)
            {
                listView.SelectedItem = null;
            }
        }

        /// <summary>
        /// Mirrors the constructor's active branch. It sends the start message, marks the service
        /// as active, logs the event, and then swaps the toggle to "ON" wired to
        /// PararMonitoramentoCommand.
        /// </summary>
        private void IniciarMonitoramento()
        {
            // Inicia o serviço de monitoramento em background
            MessagingCenter.Send(new StartServicoMonitoramento(), "StartServicoMonitoramento");

            App.FlServicoAtivo = true;

            // Logs the user id, the app version and a platform-tagged text, such as the runtime
            // platform name followed by " - Start Monitoramento".
            apiUsuario.LogUtilizacao(Configuracoes.Usuario.Id, Configuracoes.Versao, $"{Device.RuntimePlatform} - Start Monitoramento");

            ToolbarItems.Clear();
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Monitoramento"
            });

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "ON",
                Order = ToolbarItemOrder.Primary,
                Command = PararMonitoramentoCommand
            });
        }

        /// <summary>
        /// Reverses IniciarMonitoramento. It sends the stop message, clears App.FlServicoAtivo,
        /// logs the stop, and then restores the "OFF" toggle wired to IniciarMonitoramentoCommand.
        /// </summary>
        private void PararMonitoramento()
        {
            // Para o serviço de monitoramento em background
            MessagingCenter.Send(new StopServicoMonitoramento(), "StopServicoMonitoramento");

            App.FlServicoAtivo = false;

            // Same log call as the start path, with " - Stop Monitoramento" after the platform
            // name.
            apiUsuario.LogUtilizacao(Configuracoes.Usuario.Id, Configuracoes.Versao, $"{Device.RuntimePlatform} - Stop Monitoramento");

            ToolbarItems.Clear();
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Monitoramento"
            });

            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "OFF",
                Order = ToolbarItemOrder.Primary,
                Command = IniciarMonitoramentoCommand
            });
        }
    }
}
