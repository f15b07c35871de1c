/*
 * Builds a Xamarin.Forms form for registering or editing a patient, with every input bound to a
 * CadastroPacienteViewModel that is set as the BindingContext before any binding is made. The
 * parameterless constructor starts a new record, while the Guid constructor loads an existing one
 * and adds toolbar items to deactivate the patient or open a medical record page for it. Each time
 * the page appears, the view model gets a reference to the page and repopulates. Choosing a state
 * asks the view model for that state's cities, refills the city picker and maps the chosen city
 * back to an Id. Leaving the CEP field asks the view model to look up the address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Acr.UserDialogs;
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;
using Mobile.Behaviors;
using Mobile.ViewModels;
using Xamarin.Forms;

namespace Mobile.Pages
{
    /// <summary>
    /// Page whose controls are built in code by LoadLayout rather than in XAML, so every field,
    /// binding and event handler is wired up in that one method.
    /// </summary>
    public class CadastroPacientePage : BaseContentPage
    {
        #region Properties & Propriedades
        /// <summary>
        /// The single view model for this page, created by whichever constructor runs and shared by
        /// all bindings and handlers for the page's lifetime.
        /// </summary>
        private readonly CadastroPacienteViewModel _model;
        /// <summary>
        /// Command for the toolbar item shown only when an existing patient is opened.
        /// </summary>
        public ICommand DesativarPacienteCommand
        {
            get
            {
                // Each read of the getter builds a new Command. The constructor reads it once when
                // it creates the toolbar item.
                return new Command(() => DesativarPaciente());
            }
        }
        /// <summary>
        /// Command behind the toolbar item that opens the medical record page for the loaded
        /// patient.
        /// </summary>
        public ICommand AdicionarFichaMedicaCommand
        {
            get
            {
                return new Command(() => AdicionarFichaMedica());
            }
        }
        /// <summary>
        /// City picker kept as a field, because the state handler clears and refills it and later
        /// binds it.
        /// </summary>
        readonly Picker pickerCidade = new Picker();
        /// <summary>
        /// Its items are filled from estados, in the same order, so a selected index on this picker
        /// is also an index into estados.
        /// </summary>
        readonly Picker pickerEstado = new Picker { Title = "Estado" };
        /// <summary>
        /// Filled once inside LoadLayout, which each constructor calls exactly once, so the list
        /// never holds duplicate states.
        /// </summary>
        readonly List<Estado> estados = new List<Estado>();
        /// <summary>
        /// Replaced on every state change with the cities the view model returns. Its order must
        /// match pickerCidade's items.
        /// </summary>
        List<Cidade> cidades = new List<Cidade>();


        #endregion

        #region Constructors & Construtores
        public CadastroPacientePage()
        {
            // The title is only set when ComInternet is true. Otherwise the page keeps no title.
            if (ComInternet)
            {
                Title = "Cadastro de Paciente";
            }

            // No patient Id is given, so the view model starts an empty record. This leaves
            // IdPaciente at its default, which the city handler uses to tell a new patient from an
            // existing one.
            _model = new CadastroPacienteViewModel();

            LoadLayout();
        }

        public CadastroPacientePage(Guid idPaciente)
        {
            if (ComInternet)
            {
                Title = "Cadastro Paciente";
            }

            // Passing the Id lets the view model load that patient. The toolbar items below are
            // added only on this path, because deactivating a patient and adding a medical record
            // both need an existing patient.
            _model = new CadastroPacienteViewModel(idPaciente);

            var desativarPaciente = new ToolbarItem
            {
                Text = "Desativar Paciente",
                Icon = "ic_excluir",
                Order = ToolbarItemOrder.Primary,
                Command = DesativarPacienteCommand
            };
            ToolbarItems.Add(desativarPaciente);

            var adicionarFichaMedica = new ToolbarItem
            {
                Text = "Adicionar Ficha Medica",
                Icon = "ic_ficha_medica",
                Order = ToolbarItemOrder.Primary,
                Command = AdicionarFichaMedicaCommand
            };
            ToolbarItems.Add(adicionarFichaMedica);

            // Called last, so the toolbar items already exist when the content is built.
            LoadLayout();
        }
        #endregion

        #region Events & Eventos
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The view model is given the page before Populate runs, so anything Populate does
            // that needs the page can reach it.
            _model._parent = this;
            // Runs on every appearance, not only the first, so returning from a pushed page such
            // as the medical record reloads the data.
            await _model.Populate();
        }

        #endregion

        #region Methods & Métodos
        private void LoadLayout()
        {
            // Must come before the SetBinding calls, so each path string resolves against _model.
            BindingContext = _model;
            Image logo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            Xamarin.Forms.Entry entryNome = new Xamarin.Forms.Entry
            {
                Placeholder = "Nome"
            };
            entryNome.SetBinding(Xamarin.Forms.Entry.TextProperty, "Nome");
            entryNome.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 100 });

            Picker pickerSexo = new Picker
            {
                Title = "Sexo"
            };
            // The items are the enum names from ToString. The bound Sexo value is selected by
            // matching one of these strings exactly.
            pickerSexo.Items.Add(EnumSexo.MASCULINO.ToString());
            pickerSexo.Items.Add(EnumSexo.FEMININO.ToString());
            pickerSexo.SetBinding(Picker.SelectedItemProperty, "Sexo");

            Picker pickerTipoIdade = new Picker
            {
                Title = "Tipo Idade"
            };
            // Unlike pickerSexo, these items use Description(), so the bound TipoIdade value has
            // to match the description text rather than the enum name.
            pickerTipoIdade.Items.Add(EnumTipoIdade.ANOS.Description());
            pickerTipoIdade.Items.Add(EnumTipoIdade.MESES.Description());
            pickerTipoIdade.Items.Add(EnumTipoIdade.DIAS.Description());
            pickerTipoIdade.SetBinding(Picker.SelectedItemProperty, "TipoIdade");

            Label labelIdade = new Label
            {
                Text = "Idade:",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            Xamarin.Forms.Entry entryIdade = new Xamarin.Forms.Entry
            {
                Keyboard = Keyboard.Numeric
            };
            entryIdade.SetBinding(Xamarin.Forms.Entry.TextProperty, "Idade");
            // Allows at most three characters, so an age of up to 999 can be typed.
            entryIdade.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 3 });

            Xamarin.Forms.Entry entryEndereco = new Xamarin.Forms.Entry
            {
                Placeholder = "Endereço"
            };
            entryEndereco.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryEndereco.SetBinding(Xamarin.Forms.Entry.TextProperty, "Endereco");

            Xamarin.Forms.Entry entryNumero = new Xamarin.Forms.Entry
            {
                Placeholder = "Nro",
                Keyboard = Keyboard.Numeric
            };
            entryNumero.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 10 });
            entryNumero.SetBinding(Xamarin.Forms.Entry.TextProperty, "Numero");

            Xamarin.Forms.Entry entryReferenciaComplemento = new Xamarin.Forms.Entry
            {
                Placeholder = "Referência / Complemento"
            };
            entryReferenciaComplemento.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryReferenciaComplemento.SetBinding(Xamarin.Forms.Entry.TextProperty, "ReferenciaComplemento");

            Xamarin.Forms.Entry entryBairro = new Xamarin.Forms.Entry
            {
                Placeholder = "Bairro"
            };
            entryBairro.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryBairro.SetBinding(Xamarin.Forms.Entry.TextProperty, "Bairro");

            Xamarin.Forms.Entry entryCep = new Xamarin.Forms.Entry
            {
                Placeholder = "CEP",
                Keyboard = Keyboard.Numeric
            };
            // The lookup runs when the field loses focus, not on every keystroke. The value it
            // uses reaches the view model through the CEP binding.
            entryCep.Unfocused += EntryCep_Unfocused;
            entryCep.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 8 });
            entryCep.SetBinding(Xamarin.Forms.Entry.TextProperty, "CEP");

            // Each Id is the value later passed to RetornaCidades for that state. The list is in
            // alphabetical order of UF, which is the order in which the picker shows the states.
            estados.Add(new Estado { Id = 12, UF = "AC" });
            estados.Add(new Estado { Id = 27, UF = "AL" });
            estados.Add(new Estado { Id = 13, UF = "AM" });
            estados.Add(new Estado { Id = 16, UF = "AP" });
            estados.Add(new Estado { Id = 29, UF = "BA" });
            estados.Add(new Estado { Id = 23, UF = "CE" });
            estados.Add(new Estado { Id = 53, UF = "DF" });
            estados.Add(new Estado { Id = 32, UF = "ES" });
            estados.Add(new Estado { Id = 52, UF = "GO" });
            estados.Add(new Estado { Id = 21, UF = "MA" });
            estados.Add(new Estado { Id = 31, UF = "MG" });
            estados.Add(new Estado { Id = 50, UF = "MS" });
            estados.Add(new Estado { Id = 51, UF = "MT" });
            estados.Add(new Estado { Id = 15, UF = "PA" });
            estados.Add(new Estado { Id = 25, UF = "PB" });
            estados.Add(new Estado { Id = 26, UF = "PE" });
            estados.Add(new Estado { Id = 22, UF = "PI" });
            estados.Add(new Estado { Id = 41, UF = "PR" });
            estados.Add(new Estado { Id = 33, UF = "RJ" });
            estados.Add(new Estado { Id = 24, UF = "RN" });
            estados.Add(new Estado { Id = 11, UF = "RO" });
            estados.Add(new Estado { Id = 14, UF = "RR" });
            estados.Add(new Estado { Id = 43, UF = "RS" });
            estados.Add(new Estado { Id = 42, UF = "SC" });
            estados.Add(new Estado { Id = 28, UF = "SE" });
            estados.Add(new Estado { Id = 35, UF = "SP" });
            estados.Add(new Estado { Id = 17, UF = "TO" });

            foreach (var item in estados)
            {
                pickerEstado.Items.Add(item.UF);
            }
            // The binding is set before the SelectedIndexChanged handler is attached. When
            // Populate later sets Estado, the selection change still fires the handler and loads
            // that state's cities.
            pickerEstado.SetBinding(Picker.SelectedItemProperty, "Estado");
            pickerEstado.SelectedIndexChanged += PickerEstado_SelectedIndexChanged;

            Xamarin.Forms.Button botaoEnviar = new Xamarin.Forms.Button
            {
                Text = "Salvar"
            };
            // Saving is handled entirely by the view model command. Because the page sends no
            // field values, everything to be saved must already have reached the view model
            // through the bindings.
            botaoEnviar.SetBinding(Xamarin.Forms.Button.CommandProperty, "BtnEnviarCadastroCommand");

            StackLayout stackLayout = new StackLayout
            {
                Padding = new Thickness(15, 20, 15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(5,10,5,5),
                        Children =
                        {
                            new Xamarin.Forms.Image
                            {
                                // Icon shown next to the "Dados obrigatórios" heading at the top
                                // of the form.
                                Source = ImageSource.FromFile("ic_required"),
                                WidthRequest = 30,
                                HeightRequest = 30,
                                Aspect = Aspect.AspectFill
                            },
                            new Label
                            {
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                VerticalOptions = LayoutOptions.Center,
                                Text = "Dados obrigatórios"
                            }
                        }
                    },
                    entryNome,
                    pickerSexo,
                    entryCep,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // With FillAndExpand, the address column takes the remaining row
                                // width, and the number column keeps only its natural width.
                                WidthRequest = 70,
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    entryEndereco
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                Children =
                                {
                                    entryNumero
                                }
                            }
                        }
                    },
                    entryReferenciaComplemento,
                    entryBairro,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                // The state column gets its natural width, and the city column
                                // with FillAndExpand takes the rest of the row.
                                Orientation = StackOrientation.Vertical,
                                Children =
                                {
                                    pickerEstado
                                }
                            },
                            new StackLayout
                            {
                                WidthRequest = 200,
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children =
                                {
                                    pickerCidade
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
                                // Fixed width for the "Idade:" label, so the age entry and
                                // age-type picker line up to its right.
                                WidthRequest = 170,
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    labelIdade
                                }
                            },
                            new StackLayout
                            {
                                WidthRequest = 100,
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    entryIdade
                                }
                            },
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.Center,
                                Children =
                                {
                                    pickerTipoIdade
                                }
                            }
                        }
                    },
                    new StackLayout
                    {
                        Margin = new Thickness(0,15,0,0),
                        Children =
                        {
                            botaoEnviar
                        }
                    }
                }
            };

            // Wrapped in a ScrollView, so the whole form can be reached on small screens or when
            // the keyboard covers part of it.
            var scrollView = new ScrollView
            {
                Content = stackLayout
            };

            Content = scrollView;

            // Called after Content is set, so the name entry is already part of the page when it
            // asks for focus.
            entryNome.Focus();
        }

        async void DesativarPaciente()
        {
            // The labels are swapped relative to the usual meaning: OkText is "Não" and CancelText
            // is "Sim". ConfirmAsync returns true for the Ok button, so tapping "Não" gives true
            // and tapping "Sim" gives false.
            var retorno = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
            {
                Message = "Deseja realmente excluir o paciente?",
                CancelText = "Sim",
                OkText = "Não"
            });

            // A false result means the user tapped "Sim", so only that choice deactivates the
            // patient.
            if (retorno is false)
            {
                await _model.DesativarPaciente();
            }
        }
        
        async void AdicionarFichaMedica()
        {
            // This assumes the app's MainPage is a MasterDetailPage and pushes the new page onto
            // its Detail stack without animation. The new page receives the Id of the current
            // patient.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new FichaMedicaPage(_model.IdPaciente), false);
        }

        async void PickerEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows a loading hint while cities are fetched. Any exception is caught by the
                // empty catch below, and the title then stays at "Carregando".
                pickerCidade.Title = "Carregando";

                // Picks the state by the picker's index into estados. For example, index 0 gives
                // AC with Id 12. An index of -1 would throw and end up in the empty catch.
                cidades = await _model.RetornaCidades(estados[pickerEstado.SelectedIndex].Id);

                // Old cities are removed before adding the new ones, so switching states never
                // mixes cities from two states.
                pickerCidade.Items.Clear();
                foreach (var item in cidades)
                {
                    pickerCidade.Items.Add(item.NmCidade);
                }

                pickerCidade.Title = "Cidade";
                // The city binding is set only after the items exist, so the bound Cidade value
                // can be matched to one of them.
                pickerCidade.SetBinding(Picker.SelectedItemProperty, "Cidade");
                // Removing the handler first means it is attached exactly once, however many times
                // the state changes.
                pickerCidade.SelectedIndexChanged -= PickerCidade_SelectedIndexChanged;
                pickerCidade.SelectedIndexChanged += PickerCidade_SelectedIndexChanged;

                // The stored city name is selected only when Cidade is set and the patient is new.
                // It is upper-cased before selecting, so the match against NmCidade items depends
                // on those names being upper case. If no item matches, the picker keeps no
                // selection.
                if (_model.Cidade != null && _model.IdPaciente == default(Guid))
                {
                    pickerCidade.SetValue(Picker.SelectedItemProperty, _model.Cidade.ToUpper());
                }

            }
            catch { }
        }

        /// <summary>
        /// Copies the chosen city's Id into the view model, which saving needs in addition to the
        /// bound city name.
        /// </summary>
        void PickerCidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected, which happens for example after
                // the items are cleared for a new state. Indexing cidades with -1 would throw, so
                // that case is skipped and the previous idCidade is left as it is.
                if (pickerCidade.SelectedIndex != -1)
                {
                    // cidades holds the cities in the same order they were added to pickerCidade,
                    // so the picker's index selects the matching city Id. This holds only while
                    // cidades is not replaced after the items are filled. A later state change
                    // refills both together.
                    _model.idCidade = cidades[pickerCidade.SelectedIndex].Id;
                }
            }
            catch { }
        }

        async void EntryCep_Unfocused(object sender, System.EventArgs e)
        {
            // Runs each time the CEP entry loses focus, and the view model uses the bound CEP
            // value to look up the address.
            await _model.EnderecoCEP();
        }
        #endregion

    }
}
