using static Atendimento.Model.Enum.Enuns;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Input;
using Atendimento.Model.Interface;

namespace Atendimento.Model
{
    /// <summary>
    /// P1 - Paciente
    /// </summary>
    [DataContract(IsReference = true)]
    [Table("Paciente")]
    public class Paciente : IEndereco, INotifyPropertyChanged
    {
        private string _nome;// nome do paciente como "Joáo" ou nome da mãe caso o paciente seja um RN
        protected int _idade;
        protected EnumTipoIdade _tipoIdade;
        private EnumSexo _idSexo;

        #region Construtores

        /// <summary>
        /// Construtos somente preenche os atributos da classe como padrão
        /// </summary>
        public Paciente()
        {
            // These go through the setters, but no handler can be attached yet, so any
            // notification raised here reaches no one.
            IdSexo = EnumSexo.NAO_INFORMADO;
            IdTipoIdade = EnumTipoIdade.NAO_INFORMADO;
        }

        #endregion

        #region Atributos da Tabela

        /// <summary>
        /// Id da tabela
        /// </summary>
        [ForeignKey("FichaMedica")]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        [ForeignKey("Usuario")]
        public Guid? IdUsuario { get; set; } // usuario que vai criar ou editar o paciente

        public virtual Usuario Usuario { get; set; } // usuario que vai criar ou editar o paciente
        public virtual FichaMedica FichaMedica { get; set; } // FichaMedica

        [DataMember]
        [StringLength(100, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Nome
        {
            get
            {
                return _nome;
            }
            set
            {
                // The guard stops a repeated assignment from raising a notification; strings are
                // compared by value.
                if (_nome != value)
                {
                    _nome = value;
                    OnPropertyChanged();
                }
            }
        } // nome do paciente como "Joáo" ou nome da mãe caso o paciente seja um RN

        [DataMember]
        [Required]
        public virtual int Idade
        {
            get
            {
                return _idade;
            }
            set
            {
                if (_idade != value)
                {
                    _idade = value;
                    OnPropertyChanged();
                }
            }
        }// idade

        [DataMember]
        [ForeignKey("TipoIdade")]
        [Required]
        
        public virtual EnumTipoIdade IdTipoIdade
        {
            get
            {
                return _tipoIdade;
            }

            set
            {
                if (value != _tipoIdade)
                {
                    _tipoIdade = value;
                    OnPropertyChanged();
                    // IdadeIsVisible is derived from IdTipoIdade and has no setter of its own, so
                    // it must be announced here or a bound view keeps the old visibility.
                    OnPropertyChanged("IdadeIsVisible");
                }


            }
        } // id da chave estrangeira  relacionado a tabela TipoIdade
        public virtual TipoIdade TipoIdade { get; set; }

        [Required]
        [DataMember]
        [ForeignKey("Sexo")]
        public EnumSexo IdSexo
        {
            get
            {
                return _idSexo;
            }
            set
            {
                if (_idSexo != value)
                {
                    _idSexo = value;
                    OnPropertyChanged();
                }
            }
        } // id da chave estrangeira  relacionado a tabela Sexo

        public virtual Sexo Sexo { get; set; }

        [DataMember]
        public virtual Cidade Cidade { get; set; }

        /// <summary>
        /// Starts false, so a new Paciente reads as inactive and OutroPaciente is true until Ativo
        /// is set.
        /// </summary>
        private bool _ativo { get; set; } // caso o paciente seja outro apenas desativa o paciente

        [DataMember]
        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                if (_ativo == value) return;
                _ativo = value;
                OnPropertyChanged();
                // OutroPaciente is the negation of Ativo and is only announced from here.
                OnPropertyChanged("OutroPaciente");
            }
        }

        #endregion

        #region Propriedades Calculadas

        [NotMapped]
        public bool OutroPaciente { get { return !Ativo; } }

        [NotMapped]
        public bool IdadeIsVisible { get { return IdTipoIdade != EnumTipoIdade.NAO_INFORMADO; } }

        /// <summary>
        /// Uses only the Cidade navigation, never NmCidade or UF, and raises no change
        /// notification. Example: "Rua A", "10", "Centro", "Recife", "PE" gives "Rua A, 10 -
        /// Centro, Recife- PE". A null Endereco adds nothing to the start.
        /// </summary>
        [NotMapped]
        public string EnderecoExibicao => Endereco + (string.IsNullOrWhiteSpace(Numero) ? "" : ", " + Numero) + (string.IsNullOrWhiteSpace(Bairro) ? "" : " - " + Bairro) + (string.IsNullOrWhiteSpace(Cidade?.NmCidade) ? "" : ", " + Cidade?.NmCidade) + (string.IsNullOrWhiteSpace(Cidade?.Estado?.UF) ? "" : "- " + Cidade?.Estado?.UF); // endereco para exibição

        /// <summary>
        /// Depends only on IdCidade; a street with no city id still counts as no address.
        /// </summary>
        [NotMapped]
        public bool ExisteEndereco => IdCidade.HasValue;

        #endregion

        #region Commands

        public ICommand CarregarEnderecoCommand { get; set; } = null;

        /// <summary>
        /// Returns the instance itself, so a binding can pass the whole patient to
        /// CarregarEnderecoCommand.
        /// </summary>
        public Paciente CarregarEnderecoParameter => this;

        #endregion

        #region Interfaces

        /// <summary>
        /// Endereco do paciente
        /// </summary>
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        public string Endereco { get; set; } = null; // endereco

        /// <summary>
        /// Número do endereco do paciente
        /// </summary>
        [StringLength(10, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        public string Numero { get; set; } = null; // número do endereco

        /// <summary>
        /// Bairro do paciente
        /// </summary>
        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Bairro { get; set; } = null; //bairro

        /// <summary>
        /// CEP do paciente
        /// </summary>
        [DataMember]
        [StringLength(8, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string CEP { get; set; } = null;

        /// <summary>
        /// Id da Cidade que o paciente mora
        /// </summary>
        [ForeignKey("Cidade")]
        [DataMember]
        public int? IdCidade { get; set; } = null;

        /// <summary>
        /// Nome da Cidade que o paciente mora. 
        /// esse campo só é utilizado quando foi usato um WebService de endereco e na cidade não foi encontrado o ID
        /// </summary>
        [IgnoreDataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        [NotMapped]
        public string NmCidade { get; set; }

        /// <summary>
        /// UF do paciente. 
        /// Esse campo só é utilizado quando foi usato um WebService de endereco e na cidade não foi encontrado o ID
        /// </summary>
        [IgnoreDataMember]
        [StringLength(2, ErrorMessage = "Máximo de caracteres é: {1}")]
        [NotMapped]
        public string UF { get; set; }

        /// <summary>
        /// Referência para achar mais facilente o endereco
        /// </summary>
        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string ReferenciaComplemento { get; set; } = null;

        #endregion

        /// <summary>Latitude Longitude</summary>
        [DataMember]
        public double? Lat { get; set; } = null;

        /// <summary>Latitude Longitude</summary>
        [DataMember]
        public double? Lng { get; set; } = null;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Preenche o paciente 
        /// </summary>
        /// <param name="paciente"></param>
        public void SetPaciente(Paciente paciente)
        {
            Id = paciente.Id;
            // A source named exactly "Outro paciente" is copied with an empty name. Only Id, name,
            // sex, age, age type and active flag are copied; address, city, coordinates and user
            // are left as they were. A null argument throws here, before anything is copied. Each
            // value goes through its setter, so only the fields that change raise notifications.
            Nome = paciente.Nome == "Outro paciente" ? "" : paciente.Nome;
            IdSexo = paciente.IdSexo;
            Idade = paciente.Idade;
            IdTipoIdade = paciente.IdTipoIdade;
            Ativo = paciente.Ativo;
        }
    }
}
