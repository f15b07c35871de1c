/*
 * Persisted user record that extends Paciente with phone, e-mail, password, Facebook and
 * verification data, plus a set of Paciente entries. Its age is derived lazily from DataNascimento
 * into the inherited _idade and _tipoIdade fields. Changing the birth date clears them, and the
 * Idade and IdTipoIdade getters call CarregarIdade, which computes only while the fields are still
 * 0 and NAO_INFORMADO. Writing IdTipoIdade directly therefore blocks recomputation until the birth
 * date changes.
 */
using static Atendimento.Model.Enum.Enuns;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{

    [DataContract(IsReference = true)]
    [Table("Usuario")]
    public class Usuario : Paciente
    {
        private DateTimeOffset? _dataNascimento;

        public Usuario()
        {
            // Stamps creation with the local clock; the DateTime converts to a DateTimeOffset
            // carrying the local offset.
            this.DataCadastro = DateTime.Now;
            // Starts empty, so patients can be added without a null check.
            this.Pacientes = new HashSet<Paciente>();
        }

        [StringLength(2, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Required]
        public string DDD { get; set; }

        [DataMember]
        [Required]
        [StringLength(9, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Telefone { get; set; }

        [DataMember]
        public DateTimeOffset? DataNascimento
        {
            get { return _dataNascimento; }
            set
            {
                // A new birth date drops the age computed from the old one.
                if (_dataNascimento != value)
                {
                    _idade = 0;
                    _tipoIdade = EnumTipoIdade.NAO_INFORMADO;
                }
                _dataNascimento = value;
                // Recomputes at once, so the cached age matches the new date before any getter
                // runs.
                CarregarIdade();
            }

        }

        [IgnoreDataMember]
        public override int Idade
        {
            get { CarregarIdade(); return _idade; }
        }


        [IgnoreDataMember]
        public override EnumTipoIdade IdTipoIdade
        {
            get { CarregarIdade(); return _tipoIdade; }
            set { _tipoIdade = value; }
        }

        [Required]
        public DateTimeOffset DataCadastro { get; set; }

        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        [EmailAddress(ErrorMessage = "Email inválido.")]
        public string Email { get; set; }

        [DataMember]
        public string FacebookId { get; set; }

        [DataMember]
        public string FacebookAcessTokenId { get; set; }

        [DataMember]
        public string Senha { get; set; }

        [DataMember]
        public string Salt { get; set; }

        [DataMember]
        public bool FlVerificado { get; set; }

        [DataMember]
        public virtual ICollection<Paciente> Pacientes { get; set; }

        /// <summary>
        /// Fills the inherited _idade/_tipoIdade from the birth date. Computes only while they are
        /// still 0/NAO_INFORMADO; a new birth date resets them first. A null or default birth date
        /// resets both.
        /// </summary>
        protected void CarregarIdade()
        {
            if (_dataNascimento != null && _dataNascimento != new DateTime())
            {
                if (_idade == 0 && _tipoIdade == EnumTipoIdade.NAO_INFORMADO)
                {
                    // The subtraction converts Today to a DateTimeOffset and gives the time
                    // elapsed since birth.
                    TimeSpan ts = DateTime.Today - _dataNascimento.Value;

                    // Adding the span to 0001-01-01 turns it into calendar fields, so Year-1,
                    // Month-1 and Day-1 read as whole units elapsed: 400 days gives 0002-02-05,
                    // which is one year, and 45 days gives 0001-02-15, which is one month.
                    DateTime dtRetornoIdade = new DateTime() + ts;
                    if (dtRetornoIdade.Year - 1 > 0)
                    {
                        _idade = dtRetornoIdade.Year - 1;
                        _tipoIdade = EnumTipoIdade.ANOS;
                    }
                    else if (dtRetornoIdade.Month - 1 > 0)
                    {
                        // Whole months elapsed; the days left over are not counted.
                        _idade = dtRetornoIdade.Month - 1;
                        _tipoIdade = EnumTipoIdade.MESES;
                    }
                    else
                    {
                        // Less than one day elapsed leaves Day at 1, and this branch still reports
                        // 1 day, so a birth today and one yesterday both show 1 day.
                        if ((dtRetornoIdade.Day - 1) == 0)
                        {
                            _idade = dtRetornoIdade.Day;
                            _tipoIdade = EnumTipoIdade.DIAS;
                        }
                        else
                        {
                            _idade = dtRetornoIdade.Day - 1;
                            _tipoIdade = EnumTipoIdade.DIAS;
                        }
                    }

                }
            }
            else
            {
                // Without a usable birth date the age is cleared on the next read, including any
                // unit set through IdTipoIdade.
                _idade = 0;
                _tipoIdade = EnumTipoIdade.NAO_INFORMADO;
            }
        }



    }
}
