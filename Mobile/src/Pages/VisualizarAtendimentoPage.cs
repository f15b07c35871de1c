/*
 * Shows one request's details read-only, bound to a VisualizarAtendimentoViewModel, and offers a
 * cancel or a resend toolbar action depending on the request's status. Either constructor creates
 * the view model and calls LoadLayout, which builds every label, binds each to a view-model
 * property and creates both toolbar items once. Each time the page appears, OnAppearing has the
 * view model populate itself, then rebuilds the toolbar and recolours the status label from the
 * loaded status. Cancelling pushes a separate page for the same id. Resending posts the request
 * again through SAL.apiAtendimento and, when the response carries an IdSSO, shows a dialog
 * offering to dial 192, then removes this page from the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using Mobile.Converters;
using static Atendimento.Model.Enum.Enuns;
using Mobile.Helpers;
using Mobile.ViewModels;
using Xamarin.Forms;
using Plugin.DeviceInfo;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Mobile.Pages
{
    /// <summary>
    /// Page built entirely in code. Its labels only read from the view model, so nothing on this
    /// page writes data back.
    /// </summary>
    public class VisualizarAtendimentoPage : BaseContentPage
    {
        /// <summary>
        /// One view model for the page's whole lifetime. It is the BindingContext for every label
        /// and the source of IdAtendimentoStatus, which OnAppearing reads after Populate.
        /// </summary>
        private readonly VisualizarAtendimentoViewModel _model;

        /// <summary>
        /// Both toolbar items are created once in LoadLayout and kept, so OnAppearing can add and
        /// remove the same instances on each appearance. They are null until LoadLayout has run.
        /// </summary>
        private ToolbarItem BtnCancelar;
        private ToolbarItem BtnReenviar;

        /// <summary>
        /// Id passed to both toolbar actions. The parameterless constructor leaves it at 0, and
        /// that 0 is what CancelarAtendimentoPage and GetAtendimento then receive.
        /// </summary>
        private readonly int _idAtendimento;

        /// <summary>
        /// Kept as a field, unlike the other value labels, because OnAppearing recolours it after
        /// each load.
        /// </summary>
        private Label labelStatusValue;

        /// <summary>
        /// Each read of these properties builds a new Command. LoadLayout reads each one once and
        /// hands it to its toolbar item, so the items keep those instances.
        /// </summary>
        public ICommand CancelarAtendimentoCommand => new Command(DesativarAtendimento);
        public ICommand ReenviarAtendimentoCommand => new Command(ReenviarAtendimento);

        /// <summary>
        /// Used without an id: the view model is built by its parameterless constructor and
        /// _idAtendimento stays 0. The title is set only when the inherited ComInternet flag is
        /// true, so without it the page has no title.
        /// </summary>
        public VisualizarAtendimentoPage()
        {
            if (ComInternet)
            {
                Title = "Visualizar Atendimento";
            }

            _model = new VisualizarAtendimentoViewModel();
            LoadLayout();
        }

        /// <summary>
        /// Usual entry point. The id goes both into the field used by the toolbar actions and into
        /// the view model that loads the data. LoadLayout must run after _model is assigned,
        /// because it sets _model as the BindingContext.
        /// </summary>
        public VisualizarAtendimentoPage(int idAtendimento)
        {
            if (ComInternet)
            {
                Title = "Visualizar Atendimento";
            }

            _idAtendimento = idAtendimento;

            _model = new VisualizarAtendimentoViewModel(idAtendimento);
            LoadLayout();
        }

        /// <summary>
        /// Runs on every appearance, including a return from CancelarAtendimentoPage, so the data
        /// and toolbar are reloaded each time. The view model receives this page as _parent before
        /// Populate is awaited. The toolbar and colour logic below run only after Populate
        /// completes, so they see the freshly loaded status. Because the method is async void, an
        /// exception from Populate is not caught here.
        /// </summary>
        protected override async void OnAppearing()
        {
            _model._parent = this;
            await _model.Populate();

            // Clearing first means the branches below start from an empty toolbar. An open request
            // shows only Cancelar, a cancelled one shows only Reenviar, and any other status shows
            // neither.
            ToolbarItems.Clear();

            if (_model.IdAtendimentoStatus == EnumAtendimentoStatus.ABERTO)
            {
                ToolbarItems.Add(BtnCancelar);
                ToolbarItems.Remove(BtnReenviar);
            }
            else if (_model.IdAtendimentoStatus == EnumAtendimentoStatus.CANCELADO)
            {
                ToolbarItems.Add(BtnReenviar);
                ToolbarItems.Remove(BtnCancelar);
            }
            else
            {
                if (ToolbarItems.Contains(BtnCancelar))
                {
                    ToolbarItems.Remove(BtnCancelar);
                }

                if (ToolbarItems.Contains(BtnReenviar))
                {
                    ToolbarItems.Remove(BtnReenviar);
                }
            }

            // The colour follows the same status; for example, CANCELADO turns the status text
            // red. Any value not listed here falls back to gray.
            switch (_model.IdAtendimentoStatus)
            {
                case EnumAtendimentoStatus.RECEBIDO:
                    labelStatusValue.TextColor = Color.Black;
                    break;
                case EnumAtendimentoStatus.ABERTO:
                    labelStatusValue.TextColor = Color.Blue;
                    break;
                case EnumAtendimentoStatus.CONCLUIDO:
                    labelStatusValue.TextColor = Color.Green;
                    break;
                case EnumAtendimentoStatus.CANCELADO:
                    labelStatusValue.TextColor = Color.Red;
                    break;
                default:
                    labelStatusValue.TextColor = Color.Gray;
                    break;
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Builds the whole page once per construction. Setting BindingContext here gives every
        /// SetBinding below the view model as its source. The placeholder Text on each value label
        /// is replaced by the bound value.
        /// </summary>
        private void LoadLayout()
        {
            BindingContext = _model;

            // Cancel action, wired to DesativarAtendimento. OnAppearing decides whether it is
            // shown.
            BtnCancelar = new ToolbarItem
            {
                Text = "Cancelar Atendimento",
                Icon = "ic_excluir",
                Order = ToolbarItemOrder.Primary,
                Command = CancelarAtendimentoCommand
            };

            // Resend action, wired to ReenviarAtendimento. OnAppearing shows it only for a
            // cancelled request.
            BtnReenviar = new ToolbarItem
            {
                Text = "Reenviar Atendimento",
                Icon = "ic_required",
                Order = ToolbarItemOrder.Primary,
                Command = ReenviarAtendimentoCommand
            };

            var labelStatus = new Label
            {
                Text = "Status:",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelStatusValue = new Label
            {
                Text = "IdAtendimentoStatus",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };


            // The text comes from the view model's IdAtendimentoStatus, the same value OnAppearing
            // uses to pick this label's colour.
            labelStatusValue.SetBinding(Label.TextProperty, (nameof(VisualizarAtendimentoViewModel.IdAtendimentoStatus)));




            // Each field below follows the same pattern: a bold title label, a plain value label,
            // and a binding from the value label's Text to the view-model property of the same
            // name.
            var labelPacienteTitle = new Label
            {
                Text = "Paciente: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelPacienteValue = new Label
            {
                Text = "NmPaciente",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelPacienteValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.NmPaciente));







            var labelSolicitanteTitle = new Label
            {
                Text = "Solicitante: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelSolicitanteValue = new Label
            {
                Text = "NmSolicitante",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelSolicitanteValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.NmSolicitante));



            var labelTelefoneSolicitanteTitle = new Label
            {
                Text = "Telefone Solicitante: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelTelefoneSolicitanteValue = new Label
            {
                Text = "NrTelefoneSolicitante",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelTelefoneSolicitanteValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.NrTelefoneSolicitante));

            var labelQueixaPrimariaTitle = new Label
            {
                Text = "Queixa Primaria: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelQueixaPrimariaValue = new Label
            {
                Text = "QueixaPrimaria",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelQueixaPrimariaValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.QueixaPrimaria));

            var labelObservacoesTitle = new Label
            {
                Text = "Obs.: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelObservacoesValue = new Label
            {
                Text = "Observacoes",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelObservacoesValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.Observacoes));



            var labelDtAberturaTitle = new Label
            {
                Text = "Dt. Abertura: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelDtAberturaValue = new Label
            {
                Text = "DtAberturaAtendimento",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            // Both dates go through DateTimeOffsetToStringConverter together with a format string.
            // The opening time is shown day/month/year and to the minute.
            labelDtAberturaValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.DtAberturaAtendimento), BindingMode.Default, new DateTimeOffsetToStringConverter(), "{0:dd/MM/yyyy HH:mm}");

            var labelDtRecebimentoCentralTitle = new Label
            {
                Text = "Dt. Recebimento: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelDtRecebimentoCentralValue = new Label
            {
                Text = "DtRecebimentoAtendimento",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            // Same converter as the opening date, but the format adds :ss, so the two date rows
            // differ only in that this one shows seconds.
            labelDtRecebimentoCentralValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.DtRecebimentoAtendimento), BindingMode.Default, new DateTimeOffsetToStringConverter(), "{0:dd/MM/yyyy HH:mm:ss}");

            var labelRecebidoPorTitle = new Label
            {
                Text = "Recebido por: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelRecebidoPorValue = new Label
            {
                Text = "ClienteNome",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelRecebidoPorValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.ClienteNome));


            var labelIdSSOTitle = new Label
            {
                Text = "Nº Atendimento: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelIdSSOValue = new Label
            {
                Text = "IdSSO",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            // The request number is shown exactly as the view model delivers it. Unlike the resend
            // dialog, it is not grouped by FormatarIdSSO here.
            labelIdSSOValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.IdSSO));





            // The address is split up: Endereco gets its own title row, while street, number and
            // CEP get value labels only, with no titles.
            var labelEnderecoTitle = new Label
            {
                Text = "Endereco:",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelEnderecoValue = new Label
            {
                Text = "Endereco",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelEnderecoValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.Endereco));


            // Placed beside the street in one row. On older Android it gets a fixed width of 30
            // instead of the shared width.
            var labelNumeroValue = new Label
            {
                Text = "Numero",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelNumeroValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.Numero));

            var labelBairroValue = new Label
            {
                Text = "Bairro",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelBairroValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.Bairro));

            var labelCEPValue = new Label
            {
                Text = "CEP",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelCEPValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.CEP));

            var labelComplementoTitle = new Label
            {
                Text = "Complemento: ",
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var labelComplementoValue = new Label
            {
                Text = "ReferenciaComplemento",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            labelComplementoValue.SetBinding(Label.TextProperty, nameof(VisualizarAtendimentoViewModel.ReferenciaComplemento));

            var labelDadoPacienteTitle = new Label
            {
                Text = "Dados do Paciente",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            var labelDadosAtendimentoTitle = new Label
            {
                Text = "Dados do Atendimento",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };

            // Content is one vertical StackLayout inside a ScrollView, so long texts scroll
            // instead of being cut off. The padding is 15 on the left and right, 20 on top and 0
            // at the bottom. Rows run in this order: status; a red-ruled patient heading; patient,
            // requester and phone; an orange-ruled request heading; then complaint, both dates,
            // receiver, number, address, complement and notes.
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = new Thickness(15, 20, 15, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Children =
                {
                    new StackLayout
                    {
                        // Status row: title and value side by side, each in its own vertical stack
                        // so both can be centred vertically.
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelStatus,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                   labelStatusValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout { HeightRequest = 2, BackgroundColor = Color.Red }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout {
                                // Section heading, centred horizontally between two red bars. Each
                                // bar is an empty StackLayout 2 units high with a background
                                // colour.
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children = { labelDadoPacienteTitle }
                            }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout { HeightRequest = 2, BackgroundColor = Color.Red }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // Patient row. The requester and phone rows that follow repeat
                                // this title-beside-value structure.
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelPacienteTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelPacienteValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelSolicitanteTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelSolicitanteValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelTelefoneSolicitanteTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelTelefoneSolicitanteValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout { HeightRequest = 2, BackgroundColor = Color.Orange }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout {
                                // Second section heading, framed the same way but with orange
                                // bars.
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children = { labelDadosAtendimentoTitle }
                            }
                        }
                    },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = {
                            new StackLayout { HeightRequest = 2, BackgroundColor = Color.Orange }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // Complaint row. Its value label gets a fixed height of 300 only
                                // on older Android.
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelQueixaPrimariaTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelQueixaPrimariaValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelDtAberturaTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelDtAberturaValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelDtRecebimentoCentralTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelDtRecebimentoCentralValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelRecebidoPorTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelRecebidoPorValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelIdSSOTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelIdSSOValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // Address title alone on its row; the address values follow on the
                                // next rows.
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelEnderecoTitle,
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // Street and number share one row, with the number's stack centred
                                // horizontally.
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelEnderecoValue
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelNumeroValue,
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // CEP on its own row, without a title label.
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelCEPValue,
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelComplementoTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelComplementoValue
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // Notes row. It is last in the list, so it sits at the bottom of
                                // the scrolled content.
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelObservacoesTitle,
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelObservacoesValue
                                }
                            }
                        }
                    }
                }
                }
            };

            // Only on Android with an OS major version of 4 or lower do the value labels get
            // explicit sizes. The width is 70% of the main page's width, read once at this point;
            // for example, a width of 400 gives 280. It is not recomputed if the page size changes
            // later.
            if (Device.RuntimePlatform == Device.Android && CrossDeviceInfo.Current.VersionNumber.Major <= 4)
            {
                double larguraCampo = Application.Current.MainPage.Width * 0.7;

                labelStatusValue.WidthRequest = larguraCampo;

                labelBairroValue.WidthRequest = larguraCampo;
                labelCEPValue.WidthRequest = larguraCampo;
                labelDtAberturaValue.WidthRequest = larguraCampo;
                labelDtRecebimentoCentralValue.WidthRequest = larguraCampo;
                labelEnderecoValue.WidthRequest = larguraCampo;
                labelIdSSOValue.WidthRequest = larguraCampo;
                labelPacienteValue.WidthRequest = larguraCampo;
                labelSolicitanteValue.WidthRequest = larguraCampo;
                labelRecebidoPorValue.WidthRequest = larguraCampo;
                labelTelefoneSolicitanteValue.WidthRequest = larguraCampo;
                // The number gets a narrow fixed width so it fits beside the street on the same
                // row.
                labelNumeroValue.WidthRequest = 30;
                labelObservacoesValue.WidthRequest = larguraCampo;
                labelQueixaPrimariaValue.WidthRequest = larguraCampo;
                labelQueixaPrimariaValue.HeightRequest = 300;
                labelComplementoValue.WidthRequest = larguraCampo;
            }
        }


        /// <summary>
        /// Opens the cancellation page for this id, without animation, on the detail navigation
        /// stack of the main page. Application.Current.MainPage must be a MasterDetailPage, or the
        /// cast throws, and as an async void method nothing here catches that. When the user comes
        /// back, OnAppearing reloads the status.
        /// </summary>
        private async void DesativarAtendimento()
        {
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new CancelarAtendimentoPage(_idAtendimento), false);
        }

        /// <summary>
        /// Resends a cancelled request by reading it fresh from the API and posting it again as a
        /// new submission. Any exception ends the method with the retry alert.
        /// </summary>
        private async void ReenviarAtendimento()
        {
            try
            {
                // Stays null if the fetch returns null, which leads to the failure alert below.
                Atendimento.Model.Atendimento atendimentoPost = null;

                // The request is fetched again rather than taken from the view model, so the post
                // uses the server's current copy.
                Atendimento.Model.Atendimento atendimento = await SAL.apiAtendimento.GetAtendimento(_idAtendimento);

                if (atendimento != null)
                {
                    // The copy has its Cliente cleared before it is sent; every other field goes
                    // out as fetched.
                    atendimento.Cliente = null;
                    atendimentoPost = await SAL.apiAtendimento.Post(atendimento);
                }

                // Success needs both a response and an IdSSO. A null fetch, a null response or a
                // missing IdSSO each end in the same retry alert, as does any exception thrown
                // along the way.
                if (atendimentoPost != null)
                {
                    if (atendimentoPost.IdSSO != null)
                    {
                        // IdSSO is non-null here. FormatarIdSSO relies on that, since
                        // Regex.Replace throws on null input.
                        await AtendimentoAbertoComSucesso(atendimentoPost);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync("Ocorreu um problema na solicitação, tente novamente!", "Solicitação");
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Ocorreu um problema na solicitação, tente novamente!", "Solicitação");
                }
            }
            catch (Exception)
            {
                await UserDialogs.Instance.AlertAsync("Ocorreu um problema na solicitação, tente novamente!", "Solicitação");
            }
        }

        /// <summary>
        /// Shows the outcome of a post and then leaves the page. The message starts as the plain
        /// success text and is replaced when StatusApi reports DUPLICADO or EM_ANDAMENTO; a single
        /// enum value can match at most one of those two checks. Every message includes the IdSSO
        /// grouped by FormatarIdSSO. Whatever the user answers, the page then removes itself from
        /// the detail navigation stack.
        /// </summary>
        private async Task AtendimentoAbertoComSucesso(Atendimento.Model.Atendimento result)
        {
            string Titulo = "Solicitação aberta com sucesso!";
            string Mensagem = $"Para prosseguir com o atendimento ligue para o SAMU 192 e informe o Nº {FormatarIdSSO(result.IdSSO)}.";

            if (result.StatusApi == EnumAtendimentoStatusApi.DUPLICADO)
            {
                Titulo = "Atendimento em andamento!";
                Mensagem = $"Já existe um atendimento em andamento Nº {FormatarIdSSO(result.IdSSO)} aberto pelo seu usuário. Verifique a lista de atendimentos ou disque 192 para mais informações.";
            }

            if (result.StatusApi == EnumAtendimentoStatusApi.EM_ANDAMENTO)
            {
                Titulo = "Atendimento em andamento!";
                Mensagem = $"Já existe um atendimento aberto para o paciente informado. Entre em contato com o SAMU 192 e informe o Nº {FormatarIdSSO(result.IdSSO)} para mais informações.";
            }

            // ConfirmAsync returns true only when the Discar 192 button is chosen; dismissing the
            // dialog skips the dial.
            var yesno = await UserDialogs.Instance.ConfirmAsync(Mensagem, Titulo, "Discar 192");

            if (yesno)
            {
                // Hands the tel: URI to the platform, which opens the phone dialer with 192.
                Device.OpenUri(new Uri("tel:192"));
            }

            ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.RemovePage(this);
        }

        /// <summary>
        /// Inserts a space before each group of three characters, counting from the right. Matching
        /// right to left, 1234567 yields the matches 567 and 234 and leaves 1, so the result is 1
        /// 234 567. When the length is a multiple of three, the result also starts with a space:
        /// 123456 becomes " 123 456".
        /// </summary>
        private string FormatarIdSSO(string idSSO)
        {
            return Regex.Replace(idSSO, ".{3}", " $0", RegexOptions.RightToLeft);
        }
    }
}
