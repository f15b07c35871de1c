/*
 * Backs the patient registration screen: each bindable property reads and writes straight through
 * to one Paciente held in _paciente and raises PropertyChanged with its own name. Populate fills
 * the form in one of two ways. When IdPaciente is set it loads that patient; otherwise it
 * reverse-geocodes the device position into state and city. EnderecoCEP and BuscarLocalizacaoAtual
 * write fields on _paciente directly and then raise one empty-name notification so every binding
 * rereads. EnviarCadastro validates, posts the patient and swaps the current page for a new one
 * opened on the returned Id, while DesativarPaciente posts the same record marked inactive and
 * pops the page.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;
using FluentValidation;
using Mobile.Pages;
using Mobile.SAL;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Mobile.ViewModels
{
    public class CadastroPacienteViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created as CadastroPacientePageValidation in both constructors; EnviarCadastro checks
        /// _paciente against it before any network call.
        /// </summary>
        readonly IValidator<Paciente> _validator;
        /// <summary>
        /// The single record behind all bound properties. Populate, EnviarCadastro and
        /// DesativarPaciente replace it with the object the API returns, so a reference taken
        /// earlier no longer reflects the form.
        /// </summary>
        Paciente _paciente;

        /// <summary>
        /// After a successful save, EnviarCadastro removes this page from the detail navigation
        /// stack, so it must point at the page hosting this view model.
        /// </summary>
        internal CadastroPacientePage _parent;

        //Propriedades de exibição na tela
        public string Nome
        {
            get
            {
                return _paciente.Nome;
            }
            set
            {
                _paciente.Nome = value;
                OnPropertyChanged("Nome");
            }
        }
        public int Idade
        {
            get
            {
                return _paciente.Idade;
            }
            set
            {
                _paciente.Idade = value;
                OnPropertyChanged("Idade");
            }
        }
        public string TipoIdade
        {
            get
            {
                // NAO_INFORMADO maps to null so the picker shows no selection; other values are
                // shown by their Description text, which the setter maps back.
                return _paciente.IdTipoIdade == EnumTipoIdade.NAO_INFORMADO ? null : _paciente.IdTipoIdade.Description();
            }
            set
            {
                // Blank text stores NAO_INFORMADO, the value the getter hides as null.
                _paciente.IdTipoIdade = string.IsNullOrWhiteSpace(value) ? EnumTipoIdade.NAO_INFORMADO : value.GetValueFromDescription<EnumTipoIdade>();
                OnPropertyChanged("TipoIdade");
            }
        }
        public string Sexo
        {
            get
            {
                // Unlike TipoIdade, sex travels as the enum member name, so picker items must
                // match EnumSexo names exactly.
                return _paciente.IdSexo == EnumSexo.NAO_INFORMADO ? null : _paciente.IdSexo.ToString();
            }
            set
            {      
                // Enum.Parse throws ArgumentException for a name that is not an EnumSexo member.
                _paciente.IdSexo = string.IsNullOrWhiteSpace(value) ? EnumSexo.NAO_INFORMADO : ((EnumSexo)Enum.Parse(typeof(EnumSexo), value));
                OnPropertyChanged("Sexo");
            }
        }
        public string Endereco
        {
            get
            {
                return _paciente.Endereco;
            }
            set
            {
                _paciente.Endereco = value;
                OnPropertyChanged("Endereco");
            }
        }
        public string Numero
        {
            get
            {
                return _paciente.Numero;
            }
            set
            {
                _paciente.Numero = value;
                OnPropertyChanged("Numero");
            }
        }
        public string ReferenciaComplemento
        {
            get
            {
                return _paciente.ReferenciaComplemento;
            }
            set
            {
                _paciente.ReferenciaComplemento = value;
                OnPropertyChanged("ReferenciaComplemento");
            }
        }
        public string Bairro
        {
            get
            {
                return _paciente.Bairro;
            }
            set
            {
                _paciente.Bairro = value;
                OnPropertyChanged("Bairro");
            }
        }
        public string CEP
        {
            get
            {
                return _paciente.CEP;
            }
            set
            {
                _paciente.CEP = value;
                OnPropertyChanged("CEP");
            }
        }
        public string Cidade
        {
            get
            {
                return _paciente.NmCidade;
            }
            set
            {
                _paciente.NmCidade = value;
                OnPropertyChanged("Cidade");
            }
        }
        public int? idCidade
        {
            get
            {
                return _paciente.IdCidade;
            }
            set
            {
                _paciente.IdCidade = value;
                OnPropertyChanged("idCidade");
            }
        }
        public string Estado
        {
            get
            {
                return _paciente.UF;
            }
            set
            {
                _paciente.UF = value;
                OnPropertyChanged("Estado");
            }
        }
        /// <summary>
        /// Setting this raises no PropertyChanged. Populate treats a non-empty value as an existing
        /// patient to load instead of locating a new one.
        /// </summary>
        public Guid IdPaciente {
            get
            {
                return _paciente.Id;
            }
            set
            {
                _paciente.Id = value;
            }
        }

        //Interações com a tela
        public ICommand BtnEnviarCadastroCommand
        {
            // Builds a new Command on each read; it starts EnviarCadastro without waiting for it
            // to finish.
            get { return new Command((EnviarCadastro)); }
        }

        //método acionado no botão de salvar dados, que valida as colunas para envio e 
        //requer preenchimento de dados obrigatórios para continuar. Os dados são enviados para a API e os dados do paciente recebidos incluem seu ID.
        private async void EnviarCadastro()
        {

            // Validation runs before the loading dialog appears, so an invalid form never reaches
            // the API.
            var resultValidationErrors = _validator.Validate(_paciente);
            if (resultValidationErrors.IsValid)
            {
                UserDialogs.Instance.ShowLoading("Aguarde...");

                try
                {
                    // Stamps the record with the logged-in user and marks it active before
                    // posting.
                    _paciente.IdUsuario = Configuracoes.Usuario.Id;
                    _paciente.Ativo = true;
                    // The nested Cidade object is dropped before posting, while the flat IdCidade,
                    // NmCidade and UF fields stay set.
                    _paciente.Cidade = null;

                    _paciente = await apiPaciente.Post(_paciente);                    

                    // Pushes a page for the saved patient without animation, then removes this
                    // form from the stack so Back skips the form just submitted.
                    await (((MasterDetailPage)App.Current.MainPage).Detail).Navigation.PushAsync(new CadastroPacientePage(_paciente.Id), false);
                    ((MasterDetailPage)App.Current.MainPage).Detail.Navigation.RemovePage(_parent);

                    UserDialogs.Instance.HideLoading();                    
                }
                catch (Exception e)
                {
                    // If the post or navigation fails, the dialog closes and a two-second error
                    // shows. The IdUsuario, Ativo and Cidade changes made above stay on _paciente.
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                // Only the first validation error is shown, with English default phrases swapped
                // for Portuguese; for example "'Nome' should not be empty" becomes "'Nome' não
                // pode ser vazio.".
                UserDialogs.Instance.Toast(resultValidationErrors.Errors[0].ErrorMessage.Replace("should not be empty", "não pode ser vazio.").Replace("should not be equal to", "não pode ser vazio"));
            }
        }

        //método de desativar o paciente, espécie de "deletar paciente" do banco de dados, mas mantendo-o na tabela
        public async Task DesativarPaciente()
        {
            UserDialogs.Instance.ShowLoading("Aguarde...");

            try
            {
                // Deactivation posts the whole record with Ativo false instead of deleting it;
                // Cidade is dropped as in EnviarCadastro.
                _paciente.Ativo = false;
                _paciente.Cidade = null;

                _paciente = await apiPaciente.Post(_paciente);

                UserDialogs.Instance.HideLoading();

                // Pops only after the post succeeds; on failure the user stays on the form.
                await (((MasterDetailPage)App.Current.MainPage).Detail).Navigation.PopAsync();
            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }

        //método de busca de endereço quando digitado o CEP
        public async Task EnderecoCEP()
        {
            try
            {
                // The lookup runs only for exactly 8 characters, such as "12345678"; a formatted
                // "12345-678" has 9 and is ignored. A null CEP throws here, and the empty catch
                // swallows it like any failed lookup, leaving the address unchanged.
                if (_paciente.CEP.Length == 8)
                {
                    // Disposing the loading handle hides the dialog even when the lookup throws.
                    using (UserDialogs.Instance.Loading())
                    {
                        var endereco = await apiEndereco.GetEnderecoCEP(_paciente.CEP);

                        _paciente.UF = endereco.UF;
                        _paciente.NmCidade = endereco.NmCidade.ToUpper();
                        _paciente.Bairro = endereco.Bairro;
                        _paciente.Endereco = endereco.Logradouro;

                        // The fields were set on _paciente directly, bypassing the setters, so an
                        // empty property name tells bindings to reread every property.
                        OnPropertyChanged("");
                    }
                }
            }
            catch
            {
            }
        }

        //método de busca de endereço quando digitado o Lat/Lng
        public async Task BuscarLocalizacaoAtual(Position position)
        {
            try
            {
                // Only state and city come from the position; street and district stay as they
                // were. A null position fails inside this try and is swallowed like a failed
                // lookup.
                var endereco = await apiEndereco.GetEnderecoLatLng(position.Latitude, position.Longitude);

                _paciente.UF = endereco.UF;
                _paciente.NmCidade = endereco.NmCidade;

                OnPropertyChanged("");
            }
            catch
            {
            }
        }

        //métodos utilizados para atualizar a exibição na tela de acordo com a mudança das propriedades da viewmodel
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public CadastroPacienteViewModel()
        {
            _validator = new Mobile.Validators.CadastroPacientePageValidation();
            _paciente = new Paciente();
        }

        /// <summary>
        /// Only the Id is set here; the patient's data arrives when Populate runs.
        /// </summary>
        public CadastroPacienteViewModel(Guid idPaciente)
        {
            _validator = new Mobile.Validators.CadastroPacientePageValidation();
            _paciente = new Paciente();
            IdPaciente = idPaciente;
        }
        //método para preenchimento inicial dos atributos, que requer acesso da internet
        public async Task Populate()
        {
            if (IdPaciente != default(Guid))
            {
                _paciente = await apiPaciente.GetPaciente(IdPaciente);

                // Copies state and city from the nested Cidade into the flat fields the form binds
                // to; a patient without Cidade gets null for both.
                Estado = _paciente.Cidade?.Estado.UF;
                Cidade = _paciente.Cidade?.NmCidade;
            }
            else
            {
                var locator = CrossGeolocator.Current;
                Position position;
                try
                {            
                    // Waits up to 10 seconds for a fresh fix. On any failure it falls back to the
                    // last known location, which may be older.
                    position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, false);
                }
                catch (Exception e)
                {
                    position = await locator.GetLastKnownLocationAsync();                    
                }

                await BuscarLocalizacaoAtual(position);
            }
            
            // Both branches end with one full refresh, since _paciente may have been replaced
            // entirely.
            OnPropertyChanged("");
        }

        //método para popular a lsta de cidades baseada no estado recebido
        public async Task<List<Cidade>> RetornaCidades(int idEstado)
        {
            // Returns the API's city list for the given state id unchanged.
            return await apiUsuario.GetCidades(idEstado);
        }
    }
}
