/*
 * Binds the form for opening a SAMU care request to one Atendimento model and submits it. The
 * bound properties read and write straight through to the wrapped _atendimento or its Paciente,
 * and most setters raise PropertyChanged so the page stays in step. The send command validates the
 * model, posts it through apiAtendimento and branches on the reply. With an IdSSO it shows the
 * request number and pops the page. With an empty IdSSO it offers a retry loop or a call to 192.
 * Validation and connection failures rebuild the page around the same model so the entered data is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;

using Mobile.Validators;
using Mobile.Pages;

using Acr.UserDialogs;

using Atendimento.Model;
using static Atendimento.Model.Enum.Enuns;
using Mobile.SAL;
using Atendimento.Model.Auxiliares;
using System.Text.RegularExpressions;

namespace Mobile.ViewModels
{
    public class AtendimentoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Checks the whole model before any network call; it is built once, in the constructor, as
        /// an AtendimentoPageValidation.
        /// </summary>
        readonly FluentValidation.IValidator<Atendimento.Model.Atendimento> _validator;
        internal AtendimentoPage _parent;
        /// <summary>
        /// Keeps the passed model itself, so every later edit and post act on this instance, which
        /// is also handed to a new AtendimentoPage when the form is rebuilt.
        /// </summary>
        public AtendimentoViewModel(Atendimento.Model.Atendimento atendimento)
        {
            _validator = new AtendimentoPageValidation();

            // When the age field is hidden, the age is forced to 0 so whatever value it held is
            // not sent.
            if (!atendimento.Paciente.IdadeIsVisible)
                atendimento.Paciente.Idade = 0;

            _atendimento = atendimento;

            // Requester name and phone always come from Configuracoes.Usuario, replacing whatever
            // the model carried; the phone is built from DDD followed by Telefone.
            _atendimento.NmSolicitante = Configuracoes.Usuario.Nome;
            _atendimento.NrTelefoneSolicitante = Configuracoes.Usuario.DDD + Configuracoes.Usuario.Telefone;

            BtnEnviarCadastroCommand = new Command(EnviarCadastro);
        }

        public ICommand BtnEnviarCadastroCommand
        {
            get;
            set;
        }

        public string LocalAtendimento
        {
            get
            {
                return _atendimento.LocalAtendimento;
            }
        }
        public string Nome
        {
            get
            {
                return _atendimento.Paciente.Nome;
            }
            set
            {
                _atendimento.Paciente.Nome = value;
                OnPropertyChanged("Nome");
            }
        }
        public int Idade
        {
            get
            {
                return _atendimento.Paciente.Idade;
            }
            set
            {
                _atendimento.Paciente.Idade = value;
                OnPropertyChanged("Idade");
            }
        }
        public string Tipo_Idade
        {
            // Read-only text joining the age and the IdTipoIdade enum value with a space; no
            // setter raises a change event for it.
            get { return _atendimento.Paciente.Idade + " " + _atendimento.Paciente.IdTipoIdade; }
        }
        public string TipoIdade
        {
            get
            {
                // NAO_INFORMADO maps to null so a picker shows no selection; other values are
                // shown by their Description() text.
                return _atendimento.Paciente.IdTipoIdade == EnumTipoIdade.NAO_INFORMADO ? null : _atendimento.Paciente.IdTipoIdade.Description();
            }
            set
            {
                // Reverses the getter: blank text gives NAO_INFORMADO, and any other text is
                // looked up by its description.
                _atendimento.Paciente.IdTipoIdade = string.IsNullOrWhiteSpace(value)
                            ? EnumTipoIdade.NAO_INFORMADO
                            : value.GetValueFromDescription<EnumTipoIdade>();
                OnPropertyChanged("TipoIdade");
            }
        }
        public string Sexo
        {
            get
            {
                // Unlike TipoIdade, sex round-trips through the enum member name, not a
                // description.
                return _atendimento.Paciente.IdSexo == EnumSexo.NAO_INFORMADO ? null : _atendimento.Paciente.IdSexo.ToString();
            }
            set
            {
                // Enum.Parse throws ArgumentException for text that is not a member name of
                // EnumSexo.
                _atendimento.Paciente.IdSexo = string.IsNullOrWhiteSpace(value)
                        ? EnumSexo.NAO_INFORMADO
                        : (EnumSexo)Enum.Parse(typeof(EnumSexo), value);

                OnPropertyChanged("Sexo");
            }
        }
        public string Endereco
        {
            get
            {
                return _atendimento.Endereco;
            }
            set
            {
                _atendimento.Endereco = value;
                OnPropertyChanged("Endereco");
            }
        }
        public string Numero
        {
            get
            {
                return _atendimento.Numero;
            }
            set
            {
                _atendimento.Numero = value;
                OnPropertyChanged("Numero");
            }
        }
        public string ReferenciaComplemento
        {
            get
            {
                return _atendimento.ReferenciaComplemento;
            }
            set
            {
                _atendimento.ReferenciaComplemento = value;
                OnPropertyChanged("ReferenciaComplemento");
            }
        }
        public string Bairro
        {
            get
            {
                return _atendimento.Bairro;
            }
            set
            {
                _atendimento.Bairro = value;
                OnPropertyChanged("Bairro");
            }
        }
        public string CEP
        {
            get
            {
                return _atendimento.CEP;
            }
            set
            {
                _atendimento.CEP = value;
                OnPropertyChanged("CEP");
            }
        }
        public string QueixaPrimaria
        {
            get
            {
                return _atendimento.QueixaPrimaria;
            }
            set
            {
                _atendimento.QueixaPrimaria = value;
                OnPropertyChanged("QueixaPrimaria");
            }
        }
        /// <summary>
        /// The setter writes the patient id without raising PropertyChanged.
        /// </summary>
        public Guid IdPaciente
        {
            get
            {
                return _atendimento.Paciente.Id;
            }
            set
            {
                _atendimento.Paciente.Id = value;
            }
        }

        Paciente _paciente;
        Atendimento.Model.Atendimento _atendimento;

        public async Task Populate()
        {
            // Raises a single event with an empty name instead of one event per property.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Passes the state id straight to apiUsuario.GetCidades and returns its list.
        /// </summary>
        public async Task<List<Cidade>> RetornaCidades(int idEstado)
        {
            return await apiUsuario.GetCidades(idEstado);
        }

        /// <summary>
        /// Runs from BtnEnviarCadastroCommand; being async void, callers cannot await it, and the
        /// try below covers only the valid-model branch.
        /// </summary>
        private async void EnviarCadastro()
        {
            // Validation runs before any dialog or network work; on failure only the first error
            // is shown.
            var result = _validator.Validate(_atendimento);
            if (result.IsValid)
            {
                try
                {
                    Atendimento.Model.Atendimento response;

                    // The loading overlay covers only the first post; disposing it at the end of
                    // the using block hides it before any alert appears.
                    using (UserDialogs.Instance.Loading("Aguarde...", null, null, true))
                    {
                        // A non-empty patient Guid is copied to the top-level IdPaciente; with
                        // Guid.Empty, IdPaciente is left as it was.
                        if (_atendimento.Paciente.Id != Guid.Empty)
                            _atendimento.IdPaciente = _atendimento.Paciente.Id;

                        // Stamped once here; the retries below post the same model again, so they
                        // carry this first timestamp.
                        _atendimento.DtAberturaAtendimento = DateTimeOffset.Now;

                        // Three outcomes follow: a null response, a response with an empty IdSSO,
                        // and a response with an IdSSO.
                        response = await apiAtendimento.Post(_atendimento);
                    }

                    //Falha de comunicação
                    if (response == null)
                    {
                        await UserDialogs.Instance.AlertAsync("Ocorreu um problema na solicitação, tente novamente!", "Solicitação", "Ok");
                    }
                    else
                    {
                        //Falha de comunicação interna
                        if (string.IsNullOrEmpty(response.IdSSO))
                        {
                            // The empty string fills the destructive slot and null the
                            // cancellation token; the returned button text is compared with the
                            // two labels below, and any other choice, such as Cancelar, ends the
                            // method with the form still shown.
                            string opcao = await UserDialogs.Instance.ActionSheetAsync("Ocorreu um problema no envio do atendimento para o SAMU."
                                                                                            , "Cancelar", ""
                                                                                            , null
                                                                                            , "Tentar Novamente"
                                                                                            , "Ligar SAMU");
                            // These labels must match the strings passed to ActionSheetAsync
                            // exactly, or the branch is never taken.
                            if (opcao == "Tentar Novamente")
                            {
                                // There are at most three retries, each preceded by a 5 s wait, so
                                // about 15 s pass before giving up. Success needs a non-empty
                                // IdSSO, as on the first attempt.
                                var contador = 1;
                                do
                                {
                                    await Task.Delay(5000);
                                    // Shows attempt numbers 1, 2 and 3 in turn as contador
                                    // advances.
                                    UserDialogs.Instance.ShowLoading($"Tentativa {contador} de 3.");
                                    response = await apiAtendimento.Post(_atendimento);
                                    UserDialogs.Instance.HideLoading();

                                    // The null-conditional turns a null response from a retry into
                                    // a failure, the same as an empty IdSSO.
                                    if (!string.IsNullOrEmpty(response?.IdSSO))
                                    {
                                        await AtendimentoAbertoComSucesso(response);
                                        return;
                                    }

                                    contador++;
                                } while (contador <= 3);

                                // Reached only after all three retries fail; the form is popped
                                // whether or not the user chooses to dial.
                                if (await UserDialogs.Instance.ConfirmAsync("Não foi possível confirmar o atendimento! Falha de conexão ou serviço indisponível, ligue para o SAMU 192 para solicitar o atendimento.", "Atenção!", "Discar 192"))
                                    Device.OpenUri(new Uri("tel:192"));

                                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopAsync();
                            }
                            else if(opcao == "Ligar SAMU")
                            {
                                // Opens the phone dialer with 192 and leaves the form at once.
                                Device.OpenUri(new Uri("tel:192"));
                                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await AtendimentoAbertoComSucesso(response);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Hides any loading still shown, such as a retry's ShowLoading when Post
                    // throws mid-loop.
                    UserDialogs.Instance.HideLoading();

                    UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                    await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopAsync();
                    // Popping and then pushing without animation rebuilds the form around the same
                    // _atendimento, so the entered data is kept.
                    await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new AtendimentoPage(_atendimento), false);
                }
            }
            else
            {
                // HideLoading runs here even though this branch never showed a loading overlay.
                UserDialogs.Instance.HideLoading();

                // Only the two English phrases are swapped for Portuguese text; for example
                // "'Nome' should not be empty" becomes "'Nome' não pode ser vazio.", and other
                // messages pass through unchanged.
                UserDialogs.Instance.Toast(result.Errors[0].ErrorMessage
                                                                .Replace("should not be empty", "não pode ser vazio.")
                                                                .Replace("should not be equal to","não pode ser vazio"));

                // Same rebuild as in the catch, so the user lands on a fresh form still holding
                // their input.
                await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopAsync();
                await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new AtendimentoPage(_atendimento), false);

            }
        }

        /// <summary>
        /// Shows the IdSSO in each of the three status cases; the title and message change only for
        /// DUPLICADO and EM_ANDAMENTO, and the page is popped whatever the user chooses.
        /// </summary>
        private async Task AtendimentoAbertoComSucesso(Atendimento.Model.Atendimento result)
        {
            var atendimentoTitulo = "Solicitação aberta com sucesso!";
            var atendimentoMensagemAviso = $"Para prosseguir com o atendimento ligue para o SAMU 192 e informe o Nº {FormatarIdSSO(result.IdSSO)}.";

            if (result.StatusApi == EnumAtendimentoStatusApi.DUPLICADO)
            {
                atendimentoTitulo = "Atendimento em andamento!";
                atendimentoMensagemAviso = $"Já existe um atendimento em andamento Nº {FormatarIdSSO(result.IdSSO)} aberto pelo seu usuário. Verifique a lista de atendimentos ou disque 192 para mais informações.";
            }
            if (result.StatusApi == EnumAtendimentoStatusApi.EM_ANDAMENTO)
            {
                atendimentoTitulo = "Atendimento em andamento!";
                atendimentoMensagemAviso = $"Já existe um atendimento aberto para o paciente informado. Entre em contato com o SAMU 192 e informe o Nº {FormatarIdSSO(result.IdSSO)} para mais informações.";
            }

            // ConfirmAsync returns true for "Discar 192", which opens the dialer with tel:192.
            if (await UserDialogs.Instance.ConfirmAsync(atendimentoMensagemAviso, atendimentoTitulo, "Discar 192", null))
                Device.OpenUri(new Uri("tel:192"));

            (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PopAsync();
        }

        string FormatarIdSSO(string idSSO)
        {
            // Working right to left, each group of three characters gets a leading space:
            // "12345678" becomes "12 345 678", while "123456" becomes " 123 456", starting with a
            // space.
            return Regex.Replace(idSSO, ".{3}", " $0", RegexOptions.RightToLeft);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
