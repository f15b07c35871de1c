/*
 * Backs the medical record form for one patient: each bindable property reads and writes a field
 * of the FichaMedica held in _fichaMedica and raises PropertyChanged with its own name. Most
 * conditions come as a pair: a yes/no flag and a text describing it. The text survives saving only
 * while its flag is set. Populate must run after construction to load the record for the patient
 * Id passed in; it replaces the whole object and refreshes every binding at once. Salvar
 * validates, blanks the text of every unset flag, posts the record and returns to the previous
 * page.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;
using FluentValidation;
using Mobile.SAL;
using System.ComponentModel;
using System.Windows.Input;
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Mobile.Validators;

namespace Mobile.ViewModels
{
    public class FichaMedicaViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created as FichaMedicaPageValidation in both constructors; Salvar checks it before
        /// touching any field.
        /// </summary>
        readonly IValidator<FichaMedica> _validator;
        /// <summary>
        /// Populate replaces this whole object, as does Salvar with the object the API returns. The
        /// constructor's copy only carries IdPaciente for the first load.
        /// </summary>
        FichaMedica _fichaMedica;
        
        public int IdPaciente;

        //Propriedades de exibição na tela
        public string NrSUS
        {
            get
            {
                return _fichaMedica.NrSUS;
            }
            set
            {
                _fichaMedica.NrSUS = value;
                OnPropertyChanged("NrSUS");
            }
        }        
        public string TipoSanguineo
        {
            get
            {
                // Unlike TipoIdade on the patient form, NAO_INFORMADO is not hidden here: the
                // getter returns its Description like any other blood type.
                return _fichaMedica.IdTipoSanguineo.Description();
            }
            set
            {
                // Blank text stores NAO_INFORMADO; other text is matched against the enum
                // Descriptions, the same strings the getter returns.
                _fichaMedica.IdTipoSanguineo = string.IsNullOrWhiteSpace(value) ? EnumTipoSanguineo.NAO_INFORMADO : value.GetValueFromDescription<EnumTipoSanguineo>();
                OnPropertyChanged("TipoSanguineo");
            }
        }
        /// <summary>
        /// Gates NmPlano, NrPlano and TelefonePlano: Salvar clears all three when this is false.
        /// </summary>
        public bool FlPossuiPlanoSaude
        {
            get
            {
                return _fichaMedica.FlPossuiPlanoSaude;
            }
            set
            {
                _fichaMedica.FlPossuiPlanoSaude = value;
                OnPropertyChanged("FlPossuiPlanoSaude");
            }
        }
        public string NmPlano
        {
            get
            {
                return _fichaMedica.NmPlano;
            }
            set
            {
                _fichaMedica.NmPlano = value;
                OnPropertyChanged("NmPlano");
            }
        }
        public string NrPlano
        {
            get
            {
                return _fichaMedica.NrPlano;
            }
            set
            {
                _fichaMedica.NrPlano = value;
                OnPropertyChanged("NrPlano");
            }
        }
        public string TelefonePlano
        {
            get
            {
                return _fichaMedica.TelefonePlano;
            }
            set
            {
                _fichaMedica.TelefonePlano = value;
                OnPropertyChanged("TelefonePlano");
            }
        }
        /// <summary>
        /// While this is false, Salvar clears NmMedicamento before posting.
        /// </summary>
        public bool FlUsoMedicamento
        {
            get
            {
                return _fichaMedica.FlUsoMedicamento;
            }
            set
            {
                _fichaMedica.FlUsoMedicamento = value;
                OnPropertyChanged("FlUsoMedicamento");
            }
        }
        public string NmMedicamento
        {
            get
            {
                return _fichaMedica.NmMedicamento;
            }
            set
            {
                _fichaMedica.NmMedicamento = value;
                OnPropertyChanged("NmMedicamento");
            }
        }
        /// <summary>
        /// Each Fl flag from here on pairs with the Nm text right after it the same way: Salvar
        /// nulls the text whenever its flag is false.
        /// </summary>
        public bool FlAlergiaMedicamento
        {
            get
            {
                return _fichaMedica.FlAlergiaMedicamento;
            }
            set
            {
                _fichaMedica.FlAlergiaMedicamento = value;
                OnPropertyChanged("FlAlergiaMedicamento");
            }
        }
        public string NmAlergiaMedicamento
        {
            get
            {
                return _fichaMedica.NmAlergiaMedicamento;
            }
            set
            {
                _fichaMedica.NmAlergiaMedicamento = value;
                OnPropertyChanged("NmAlergiaMedicamento");
            }
        }
        public bool FlAlergiaAlimentar
        {
            get
            {
                return _fichaMedica.FlAlergiaAlimentar;
            }
            set
            {
                _fichaMedica.FlAlergiaAlimentar = value;
                OnPropertyChanged("FlAlergiaAlimentar");
            }
        }
        public string NmAlergiaAlimentar
        {
            get
            {
                return _fichaMedica.NmAlergiaAlimentar;
            }
            set
            {
                _fichaMedica.NmAlergiaAlimentar = value;
                OnPropertyChanged("NmAlergiaAlimentar");
            }
        }
        public bool FlAlergiaAnimais
        {
            get
            {
                return _fichaMedica.FlAlergiaAnimais;
            }
            set
            {
                _fichaMedica.FlAlergiaAnimais = value;
                OnPropertyChanged("FlAlergiaAnimais");
            }
        }
        public string NmAlergiaAnimais
        {
            get
            {
                return _fichaMedica.NmAlergiaAnimais;
            }
            set
            {
                _fichaMedica.NmAlergiaAnimais = value;
                OnPropertyChanged("NmAlergiaAnimais");
            }
        }
        public bool FlAlergiaProdutosQuimicos
        {
            get
            {
                return _fichaMedica.FlAlergiaProdutosQuimicos;
            }
            set
            {
                _fichaMedica.FlAlergiaProdutosQuimicos = value;
                OnPropertyChanged("FlAlergiaProdutosQuimicos");
            }
        }
        public string NmAlergiaProdutosQuimicos
        {
            get
            {
                return _fichaMedica.NmAlergiaProdutosQuimicos;
            }
            set
            {
                _fichaMedica.NmAlergiaProdutosQuimicos = value;
                OnPropertyChanged("NmAlergiaProdutosQuimicos");
            }
        }
        public bool FlDeficienciaMotora
        {
            get
            {
                return _fichaMedica.FlDeficienciaMotora;
            }
            set
            {
                _fichaMedica.FlDeficienciaMotora = value;
                OnPropertyChanged("FlDeficienciaMotora");
            }
        }
        public string NmDeficienciaMotora
        {
            get
            {
                return _fichaMedica.NmDeficienciaMotora;
            }
            set
            {
                _fichaMedica.NmDeficienciaMotora = value;
                OnPropertyChanged("NmDeficienciaMotora");
            }
        }
        public bool FlDeficienciaAuditiva
        {
            get
            {
                return _fichaMedica.FlDeficienciaAuditiva;
            }
            set
            {
                _fichaMedica.FlDeficienciaAuditiva = value;
                OnPropertyChanged("FlDeficienciaAuditiva");
            }
        }
        public string NmDeficienciaAuditiva
        {
            get
            {
                return _fichaMedica.NmDeficienciaAuditiva;
            }
            set
            {
                _fichaMedica.NmDeficienciaAuditiva = value;
                OnPropertyChanged("NmDeficienciaAuditiva");
            }
        }
        public bool FlDeficienciaFala
        {
            get
            {
                return _fichaMedica.FlDeficienciaFala;
            }
            set
            {
                _fichaMedica.FlDeficienciaFala = value;
                OnPropertyChanged("FlDeficienciaFala");
            }
        }
        public string NmDeficienciaFala
        {
            get
            {
                return _fichaMedica.NmDeficienciaFala;
            }
            set
            {
                _fichaMedica.NmDeficienciaFala = value;
                OnPropertyChanged("NmDeficienciaFala");
            }
        }
        public bool FlDeficienciaVisual
        {
            get
            {
                return _fichaMedica.FlDeficienciaVisual;
            }
            set
            {
                _fichaMedica.FlDeficienciaVisual = value;
                OnPropertyChanged("FlDeficienciaVisual");
            }
        }
        public string NmDeficienciaVisual
        {
            get
            {
                return _fichaMedica.NmDeficienciaVisual;
            }
            set
            {
                _fichaMedica.NmDeficienciaVisual = value;
                OnPropertyChanged("NmDeficienciaVisual");
            }
        }
        public bool FlDoencasCronicas
        {
            get
            {
                return _fichaMedica.FlDoencasCronicas;
            }
            set
            {
                _fichaMedica.FlDoencasCronicas = value;
                OnPropertyChanged("FlDoencasCronicas");
            }
        }
        public string NmDoencasCronicas
        {
            get
            {
                return _fichaMedica.NmDoencasCronicas;
            }
            set
            {
                _fichaMedica.NmDoencasCronicas = value;
                OnPropertyChanged("NmDoencasCronicas");
            }
        }
        /// <summary>
        /// While this is false, Salvar sets SemanasGravidez to null, which the setter stores as no
        /// weeks.
        /// </summary>
        public bool FlGestante
        {
            get
            {
                return _fichaMedica.FlGestante;
            }
            set
            {
                _fichaMedica.FlGestante = value;
                OnPropertyChanged("FlGestante");
            }
        }
        public string SemanasGravidez
        {
            get
            {
                // A stored null prints as an empty string, and an empty string goes back to null
                // through the setter, so an unset value round-trips.
                return _fichaMedica.SemanasGravidez.ToString();
            }
            set
            {
                // Empty text stores null and a whole number stores it: "20" stores 20. Any other
                // text, such as "2.5" or "2 0", keeps the weeks stored before.
                _fichaMedica.SemanasGravidez = string.IsNullOrEmpty(value) ? default(int?) : int.TryParse(value, out var semanas) ? semanas : _fichaMedica.SemanasGravidez;
                OnPropertyChanged("SemanasGravidez");
            }
        }

        //Interações com a tela
        public ICommand BtnSalvarCommand
        {
            // A new Command is built on each read; it starts Salvar without waiting for it to
            // finish.
            get { return new Command(Salvar); }
        }

        //methodo acionado no botão de salvar, os dados são validados e enviados à API para a devida atualização
        private async void Salvar()
        {
            // Validation runs on the record as entered, before the text of unset flags is cleared
            // below.
            var resultValidationErrors = _validator.Validate(_fichaMedica);
            if (resultValidationErrors.IsValid)
            {
                UserDialogs.Instance.ShowLoading("Aguarde...");

                try
                {
                    // Clearing goes through the property setters, so the form empties these fields
                    // too and raises change notifications. Text typed and then switched off is
                    // therefore never saved.
                    if (!FlPossuiPlanoSaude)
                    {
                        NmPlano = null;
                        NrPlano = null;
                        TelefonePlano = null;
                    }
                    if (!FlUsoMedicamento)
                    {
                        NmMedicamento = null;
                    }
                    if (!FlAlergiaMedicamento)
                    {
                        NmAlergiaMedicamento = null;
                    }
                    if (!FlAlergiaAlimentar)
                    {
                        NmAlergiaAlimentar = null;
                    }
                    if (!FlAlergiaAnimais)
                    {
                        NmAlergiaAnimais = null;
                    }
                    if (!FlAlergiaProdutosQuimicos)
                    {
                        NmAlergiaProdutosQuimicos = null;
                    }
                    if (!FlDeficienciaMotora)
                    {
                        NmDeficienciaMotora = null;
                    }
                    if (!FlDeficienciaAuditiva)
                    {
                        NmDeficienciaAuditiva = null;
                    }
                    if (!FlDeficienciaFala)
                    {
                        NmDeficienciaFala = null;
                    }
                    if (!FlDeficienciaVisual)
                    {
                        NmDeficienciaVisual = null;
                    }
                    if (!FlDoencasCronicas)
                    {
                        NmDoencasCronicas = null;
                    }
                    if (!FlGestante)
                    {
                        // Through the setter, null stores no weeks instead of keeping the previous
                        // number, as unparsable text would.
                        SemanasGravidez = null;
                    }

                    // The API response replaces the local record; the page is popped next, so its
                    // values are not displayed here.
                    _fichaMedica = await apiPaciente.SalvarFichaMedica(_fichaMedica);

                    // Pops without animation before hiding the dialog; a failure here or in the
                    // post lands in the catch.
                    await (((MasterDetailPage)App.Current.MainPage).Detail).Navigation.PopAsync(false);
                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception e)
                {
                    // On failure, the cleared text fields stay cleared both on _fichaMedica and in
                    // the form, and the user stays on the page to retry.
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                // Only the first error message is shown, exactly as the validator wrote it, with
                // no translation.
                UserDialogs.Instance.Toast(resultValidationErrors.Errors[0].ErrorMessage);
            }
        }

        //métodos utilizados para atualizar a exibição na tela de acordo com a mudança das propriedades da viewmodel
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// Leaves IdPaciente at Guid.Empty, so Populate would request the record for an empty Id.
        /// </summary>
        public FichaMedicaViewModel()
        {
            _validator = new FichaMedicaPageValidation();
            _fichaMedica = new FichaMedica();
        }

        /// <summary>
        /// Only the patient Id is set here; the remaining fields come from Populate.
        /// </summary>
        public FichaMedicaViewModel(Guid idPaciente)
        {
            _validator = new FichaMedicaPageValidation();
            _fichaMedica = new FichaMedica
            {
                IdPaciente = idPaciente,
            };
        }

        //método para preenchimento inicial dos atributos, que requer acesso da internet
        public async Task Populate()
        {
            // Requests the record by the Id on the current object and replaces that object
            // entirely; the empty name in the notification makes every binding reread.
            _fichaMedica = await apiPaciente.GetFichaMedica(_fichaMedica.IdPaciente);
            OnPropertyChanged("");
        }

    }
}
