/*
 * Builds a registration and profile form in code and binds every field to a CadastroViewModel,
 * which holds the data and the save commands. The parameterless constructor serves both a new user
 * and the user already held in Configuracoes.Usuario, while the Usuario constructor hides the
 * password fields. Choosing a state awaits RetornaCidades on the model and refills the city
 * picker, and choosing a city stores its Id on the model. Leaving the CEP field awaits
 * EnderecoCEP, and each time the page appears, populate is awaited. The estados list, the cidades
 * list and both pickers are fields, because the two picker handlers map picker indexes back to
 * those lists.
 */
using Atendimento.Model;
using static Atendimento.Model.Enum.Enuns;
using Mobile.Behaviors;
using Mobile.Converters;
using Mobile.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.Pages
{
    public class CadastroPage : BaseContentPage
    {
        /// <summary>
        /// Shared by the layout bindings and every handler; each constructor assigns it before
        /// LoadLayout runs, because LoadLayout sets it as the BindingContext.
        /// </summary>
        private readonly CadastroViewModel _model;
        /// <summary>
        /// The getter builds a new Command on each read; it is read once, when the toolbar item is
        /// created.
        /// </summary>
        public ICommand AdicionarFichaMedicaCommand => new Command(AdicionarFichaMedica);

        /// <summary>
        /// Starts empty and untitled; only PickerEstado_SelectedIndexChanged fills it and gives it
        /// a title.
        /// </summary>
        private readonly Picker pickerCidade = new Picker();
        private readonly Picker pickerEstado = new Picker() { Title = "Estado" };
        /// <summary>
        /// Kept in the same order as pickerEstado.Items, so a picker index is also an index into
        /// this list.
        /// </summary>
        readonly List<Estado> estados = new List<Estado>();
        /// <summary>
        /// Replaced on every state selection; its order matches pickerCidade.Items, which
        /// PickerCidade_SelectedIndexChanged relies on when it maps an index to an Id.
        /// </summary>
        List<Cidade> cidades = new List<Cidade>();

        /// <summary>
        /// A signed-in user gets the profile form with the "Adicionar Ficha Medica" toolbar item
        /// and a model built from that user; with no user, the model starts empty for a new
        /// registration.
        /// </summary>
        public CadastroPage()
        {
            // The title is set only when ComInternet is true; otherwise it is left unset.
            if (ComInternet)
                Title = "Meus Dados";

            if (Configuracoes.Usuario != null)
            {
                this.ToolbarItems.Add(new ToolbarItem { Text = "Adicionar Ficha Medica", Icon = ("ic_ficha_medica"), Order = ToolbarItemOrder.Primary, Command = AdicionarFichaMedicaCommand });
                _model = new CadastroViewModel(Configuracoes.Usuario);
            }
            else
                _model = new CadastroViewModel();

            LoadLayout();
        }

        /// <summary>
        /// Builds the model from the given user and passes true to LoadLayout, so the password
        /// entries and the change-password label are created hidden.
        /// </summary>
        public CadastroPage(Usuario usuario)
        {
            if (ComInternet)
                Title = "Cadastro";

            _model = new CadastroViewModel(usuario);
            LoadLayout(true);
        }

        /// <summary>
        /// populate is awaited each time the page appears, including on return from
        /// AlterarSenhaPage or FichaMedicaPage, so the model is reloaded after those pages close.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _model.populate();
        }

        /// <summary>
        /// Builds the whole view tree; field visibility, the email lock and the save command all
        /// depend on isfacebookLogin and on whether Configuracoes.Usuario is set when this runs.
        /// </summary>
        void LoadLayout(bool isfacebookLogin = false)
        {
            // All string paths passed to SetBinding below resolve against this model once each
            // view joins the page.
            BindingContext = _model;

            #region[Logo]      
            Image imgLogo = new Image
            {
                Source = ImageSource.FromFile("logo_main"),
                WidthRequest = 213,
                HeightRequest = 123,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };

            #endregion

            #region [Formulario]
            var entryNome = new Entry
            {
                Placeholder = "Nome",
                Keyboard = Keyboard.Default
            };
            entryNome.SetBinding(Entry.TextProperty, "Nome");
            entryNome.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 100 });

            var entryEmail = new Entry
            {
                Placeholder = "Email",
                Keyboard = Keyboard.Email,
                IsEnabled = Configuracoes.Usuario == null
            };
            entryEmail.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryEmail.SetBinding(Entry.TextProperty, "Email");

            var entrySenha = new Entry
            {
                Placeholder = "Senha",
                Keyboard = Keyboard.Default,
                IsPassword = true,
                IsVisible = !isfacebookLogin
            };
            entrySenha.SetBinding(Entry.TextProperty, "Senha");

            var entryConfirmaSenha = new Entry
            {
                Placeholder = "Confirmar Senha",
                Keyboard = Keyboard.Default,
                IsPassword = true,
                IsVisible = !isfacebookLogin
            };
            entryConfirmaSenha.SetBinding(Entry.TextProperty, "ConfirmarSenha");

            var labelAlterarSenha = new Label
            {
                Text = "Toque para alterar sua senha",
                IsVisible = !isfacebookLogin
            };
            var ChangePasswordGesture = new TapGestureRecognizer();
            // Opens AlterarSenhaPage with a LoginViewModel that carries the current email and
            // password. The cast requires MainPage to be a MasterDetailPage; any exception is
            // written to the console and then rethrown.
            ChangePasswordGesture.Tapped += async (s, e) =>
            {
                try
                {
                    var viewModel = new LoginViewModel { Email = _model.Email, Senha = _model.Senha };
                    await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new AlterarSenhaPage(viewModel), false);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    throw;
                }
            };
            labelAlterarSenha.GestureRecognizers.Add(ChangePasswordGesture);

            var entryDDD = new Entry
            {
                Placeholder = "DDD",
                Keyboard = Keyboard.Telephone,
            };
            entryDDD.SetBinding(Entry.TextProperty, "DDD");
            entryDDD.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 2 });

            var entryTelefone = new Entry
            {
                Placeholder = "Telefone",
                Keyboard = Keyboard.Telephone,
            };
            entryTelefone.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 9 });
            entryTelefone.SetBinding(Entry.TextProperty, "Telefone");
            // Moves focus to the phone entry once the area code reaches two characters; for
            // example, typing "1" and then "1" gives a length of 2 and jumps. A null Text gives
            // null, which is not equal to 2.
            entryDDD.TextChanged += (s, e) =>
            {
                if (entryDDD.Text?.Length == 2)
                    entryTelefone.Focus();
            };

            #region [Sexo]
            var pickerSexo = new Picker
            {
                Title = "Sexo",
                FontSize = 16
            };
            // The items are the enum names, so the Sexo binding selects an entry only when the
            // bound value equals one of these two strings.
            pickerSexo.Items.Add(EnumSexo.MASCULINO.ToString());
            pickerSexo.Items.Add(EnumSexo.FEMININO.ToString());

            pickerSexo.SetBinding(Picker.SelectedItemProperty, ("Sexo"));
            #endregion

            #region [Endereco]
            var entryEndereco = new Entry
            {
                Placeholder = "Endereço",
            };
            entryEndereco.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryEndereco.SetBinding(Entry.TextProperty, "Endereco");

            var entryNumero = new Entry
            {
                Placeholder = "Nro",
                Keyboard = Keyboard.Numeric,
            };
            entryNumero.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 10 });
            entryNumero.SetBinding(Entry.TextProperty, "Numero");

            var entryReferenciaComplemento = new Entry
            {
                Placeholder = "Referência / Complemento",
            };
            entryReferenciaComplemento.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryReferenciaComplemento.SetBinding(Entry.TextProperty, "ReferenciaComplemento");

            var entryBairro = new Entry
            {
                Placeholder = "Bairro",

            };
            entryBairro.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 255 });
            entryBairro.SetBinding(Entry.TextProperty, "Bairro");

            var entryCep = new Entry
            {
                Placeholder = "CEP",
                Keyboard = Keyboard.Numeric,
            };
            // The address lookup runs each time the CEP entry loses focus, whatever the length of
            // the text in it.
            entryCep.Unfocused += EntryCep_Unfocused;
            entryCep.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 8 });
            entryCep.SetBinding(Entry.TextProperty, "CEP");

            // Order matters: pickerEstado gets its items from this list in the same order, and
            // PickerEstado_SelectedIndexChanged reads the Id at the picker's SelectedIndex.
            // Adding, removing or reordering a state here keeps the two in step.
            estados.Add(new Estado() { Id = 12, UF = "AC" });
            estados.Add(new Estado() { Id = 27, UF = "AL" });
            estados.Add(new Estado() { Id = 13, UF = "AM" });
            estados.Add(new Estado() { Id = 16, UF = "AP" });
            estados.Add(new Estado() { Id = 29, UF = "BA" });
            estados.Add(new Estado() { Id = 23, UF = "CE" });
            estados.Add(new Estado() { Id = 53, UF = "DF" });
            estados.Add(new Estado() { Id = 32, UF = "ES" });
            estados.Add(new Estado() { Id = 52, UF = "GO" });
            estados.Add(new Estado() { Id = 21, UF = "MA" });
            estados.Add(new Estado() { Id = 31, UF = "MG" });
            estados.Add(new Estado() { Id = 50, UF = "MS" });
            estados.Add(new Estado() { Id = 51, UF = "MT" });
            estados.Add(new Estado() { Id = 15, UF = "PA" });
            estados.Add(new Estado() { Id = 25, UF = "PB" });
            estados.Add(new Estado() { Id = 26, UF = "PE" });
            estados.Add(new Estado() { Id = 22, UF = "PI" });
            estados.Add(new Estado() { Id = 41, UF = "PR" });
            estados.Add(new Estado() { Id = 33, UF = "RJ" });
            estados.Add(new Estado() { Id = 24, UF = "RN" });
            estados.Add(new Estado() { Id = 11, UF = "RO" });
            estados.Add(new Estado() { Id = 14, UF = "RR" });
            estados.Add(new Estado() { Id = 43, UF = "RS" });
            estados.Add(new Estado() { Id = 42, UF = "SC" });
            estados.Add(new Estado() { Id = 28, UF = "SE" });
            estados.Add(new Estado() { Id = 35, UF = "SP" });
            estados.Add(new Estado() { Id = 17, UF = "TO" });

            foreach (var estado in estados)
            {
                pickerEstado.Items.Add(estado.UF);
            }

            pickerEstado.SetBinding(Picker.SelectedItemProperty, ("Estado"));
            // Attached after the binding, so any change of the selected state, whether made by the
            // user or by a bound Estado that matches an item, loads that state's cities.
            pickerEstado.SelectedIndexChanged += PickerEstado_SelectedIndexChanged;

            #endregion

            #region [Data Nascimento]
            var dataNascimentoLabel = new Label { Text = "Data Nascimento:", FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) };

            var entryDataNascimento = new Entry { Keyboard = Keyboard.Numeric };
            // The date is shown as text through DateTimeOffsetToStringConverter, and typed input
            // also passes through DateFormatterBehavior.
            entryDataNascimento.SetBinding(Entry.TextProperty, "DataNascimento", converter: new DateTimeOffsetToStringConverter(), stringFormat: "{0:dd/MM/yyyy}");
            entryDataNascimento.Behaviors.Add(new DateFormatterBehavior());
            #endregion

            #endregion

            #region [Salvar]
            var btnSalvar = new Button { Text = "Salvar" };
            // The command is chosen once, when the layout is built: with no signed-in user, Salvar
            // sends a new registration, otherwise it updates. The Usuario constructor still gets
            // the send command when Configuracoes.Usuario is null.
            btnSalvar.SetBinding(Button.CommandProperty, new Binding(Configuracoes.Usuario == null ? "BtnEnviarCadastroCommand" : "BtnAtualizarCadastroCommand"));
            #endregion


            var layout = new StackLayout
            {
                Padding = new Thickness(15, 20, 15, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Children = {
                    new StackLayout {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(5, 10, 5, 5),
                        Children =
                            {
                                new Image {
                                    Source = ImageSource.FromFile("ic_required"),
                                    WidthRequest = 30,
                                    HeightRequest = 30,
                                    Aspect = Aspect.AspectFill
                                },
                                new Label {
                        FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),
                        Text = "Dados obrigatórios",
                        VerticalOptions = LayoutOptions.Center,
                    }
                            }
                    },

                entryNome,
                
                
            }
            };

            // New users type and confirm a password; signed-in users get the tap-to-change label
            // instead. With isfacebookLogin set, whichever of these is added stays hidden.
            if (Configuracoes.Usuario == null)
            {
                layout.Children.Add(entrySenha);
                layout.Children.Add(entryConfirmaSenha);
            }
            else
            {
                layout.Children.Add(labelAlterarSenha);
            }

            layout.Children.Add(entryEmail);

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        new StackLayout
                        {
                            // The area code takes a fixed narrow column, and the phone entry fills
                            // the rest of the row.
                            WidthRequest = 70,
                            Orientation = StackOrientation.Vertical,
                            Children =
                            {
                                entryDDD
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                entryTelefone
                            }
                        }
                    }
            });

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        new StackLayout
                        {
                            // Fixed width for the label, so the date entry fills the rest of the
                            // row.
                            WidthRequest = 170,
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.Center,
                            Children =
                            {
                                dataNascimentoLabel
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                entryDataNascimento
                            }
                        }
                    }
            });

            layout.Children.Add(pickerSexo);

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 10, 5, 5),
                Children =
                {
                    new Image {
                        Source = ImageSource.FromFile("ic_optional"),
                        WidthRequest = 30,
                        HeightRequest = 30,
                        Aspect = Aspect.AspectFill
                    },
                    new Label {
                        FontSize = Device.GetNamedSize(NamedSize.Medium,typeof(Label)),
                        Text = "Dados opcionais",
                        VerticalOptions = LayoutOptions.Center,
                    }
                 }
            });


            layout.Children.Add(entryCep);

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        new StackLayout
                        {
                            // WidthRequest is only a starting size; FillAndExpand lets the address
                            // take the remaining width, while the number keeps its own size.
                            WidthRequest = 70,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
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
            });

            layout.Children.Add(entryReferenciaComplemento);
            layout.Children.Add(entryBairro);

            layout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        new StackLayout
                        {
                            // The state picker sizes to its content, and the city picker expands
                            // to fill the rest of the row.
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
            });

            layout.Children.Add(new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 0),
                Children = {
						btnSalvar,
					}
            });

            // A 5-unit transparent spacer under the save button, so the button does not sit flush
            // against the bottom of the scroll area.
            layout.Children.Add(new StackLayout
            {
                HeightRequest = 5,
                BackgroundColor = Color.Transparent
            });


            // Wrapping the stack in a ScrollView lets the long form scroll when it is taller than
            // the screen.
            Content = new ScrollView
            {
                Content = layout
            };

            entryNome.Focus();
        }

        async void AdicionarFichaMedica()
        {
            // This toolbar item is added only when a user is signed in, so Configuracoes.Usuario
            // is set here.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new FichaMedicaPage(Configuracoes.Usuario.Id), false);
        }

        /// <summary>
        /// Reloads the city picker for the newly chosen state: it awaits the cities by the state's
        /// Id, rebuilds the items, reattaches the city handler and rebinds Cidade. If anything
        /// throws, for example when SelectedIndex is -1, the remaining steps are skipped and the
        /// title stays "Carregando".
        /// </summary>
        async void PickerEstado_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Shown while RetornaCidades is awaited.
                pickerCidade.Title = "Carregando";
                cidades = await _model.RetornaCidades(estados[pickerEstado.SelectedIndex].Id);
                // Cleared before refilling, so cities from the previous state do not stay in the
                // list.
                pickerCidade.Items.Clear();
                foreach (var cidade in cidades)
                {
                    pickerCidade.Items.Add(cidade.NmCidade);
                }
                pickerCidade.Title = "Cidade";
                // The handler is detached first, so after several state picks one city selection
                // still runs PickerCidade_SelectedIndexChanged once.
                pickerCidade.SelectedIndexChanged -= PickerCidade_SelectedIndexChanged;
                pickerCidade.SelectedIndexChanged += PickerCidade_SelectedIndexChanged;
                // The binding is applied after the new items exist, so a bound Cidade can match
                // one of them.
                pickerCidade.SetBinding(Picker.SelectedItemProperty, ("Cidade"));
                if (_model.Cidade != null)
                {
                    // Only when the model's Id is Guid.Empty, the city is also selected by its
                    // uppercased name. The match is exact, so nothing is selected unless NmCidade
                    // holds that uppercase form.
                    if (_model.Id == Guid.Empty)
                        pickerCidade.SetValue(Picker.SelectedItemProperty, _model.Cidade.ToUpper());
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Maps the chosen city back to its Id through the cidades list; any exception is
        /// swallowed, and idCidade keeps its previous value.
        /// </summary>
        private void PickerCidade_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 while nothing is chosen, for example right after the items
                // are cleared; indexing cidades with -1 would throw.
                if (pickerCidade.SelectedIndex != -1)
                {
                    // cidades is the list that filled pickerCidade, so the selected index maps to
                    // the matching Cidade and its Id is stored in the model.
                    _model.idCidade = cidades[pickerCidade.SelectedIndex].Id;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// async void, so a failure in EnderecoCEP is not caught by this handler.
        /// </summary>
        private async void EntryCep_Unfocused(object sender, EventArgs e)
        {
            await _model.EnderecoCEP();
        }
    }
}
