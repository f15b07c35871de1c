/*
 * Persisted record mapped to the Atendimento table, serialized through DataContract. It links a
 * Paciente, a Cliente and a status by foreign keys, and stores requester name and phone, complaint
 * text, notes and open and receipt dates. It also holds an address block with street fields, a
 * city key and coordinates. Several members are NotMapped: some are still serialized, while others
 * live only in memory.
 */
using static Atendimento.Model.Enum.Enuns;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
    /// <summary>
    /// IsReference = true makes the DataContract serializer write each object once and refer back
    /// to it, so cyclic object graphs serialize without looping.
    /// </summary>
    [DataContract(IsReference = true)]
    [Table("Atendimento")]
    public class Atendimento : Interface.IEndereco
    {
        [DataMember]
        [Key]
        public int Id { get; set; }

        [DataMember]
        [ForeignKey("Paciente")]
        public Guid IdPaciente { get; set; }
        [DataMember]
        public virtual Paciente Paciente { get; set; }

        /// <summary>
        /// The enum itself is the foreign key to AtendimentoStatus, so its numeric values must
        /// match the keys of that table's rows.
        /// </summary>
        [DataMember]
        [Required]
        [ForeignKey("AtendimentoStatus")]
        public EnumAtendimentoStatus IdAtendimentoStatus { get; set; }
        /// <summary>
        /// Has no DataMember, so the status row is left out of serialized output and only
        /// IdAtendimentoStatus travels.
        /// </summary>
        public virtual AtendimentoStatus AtendimentoStatus { get; set; }
        [DataMember]
        [ForeignKey("Cliente")]
        public int IdCliente { get; set; }
        [DataMember]
        public Cliente Cliente { get; set; }

        /// <summary>
        /// In these StringLength messages, {1} is filled with the maximum length, 8000 here.
        /// </summary>
        [DataMember]
        [Required]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string NmSolicitante { get; set; }

        [DataMember]
        [Required]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string NrTelefoneSolicitante { get; set; }

        [DataMember]
        [Required]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string QueixaPrimaria { get; set; }

        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Observacoes { get; set; }
        #region Endereco

        /// <summary>
        /// NotMapped and without DataMember, so it is neither stored nor serialized and exists only
        /// in memory.
        /// </summary>
        [NotMapped]
        public string LocalAtendimento { get; set; }


        /// <summary>
        /// No DataMember, so the city object is not serialized; IdCidade carries the link.
        /// </summary>
        public Cidade Cidade { get; set; }

        [DataMember]
        [Required]
        public DateTimeOffset DtAberturaAtendimento { get; set; }
        /// <summary>
        /// Nullable, unlike DtAberturaAtendimento, so a row can be saved before this date is known.
        /// </summary>
        [DataMember]
        public DateTimeOffset? DtRecebimentoAtendimento { get; set; }


        [DataMember]
        [StringLength(14, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string IdSSO { get; set; }

        /// <summary>
        /// Read-only computed text that is serialized but not stored. Cliente is not virtual, so
        /// Entity Framework does not lazy-load it, and if it was not loaded this yields null.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string ClienteNome_IdSSO
        {
            get
            {
                // Returns null when Cliente or its Nome is null.
                if (this.Cliente?.Nome == null)
                    return null;
                if (IdSSO == null)
                    return Cliente.Nome;
                // Example: Nome "Central" and IdSSO "12345" give "Central - 12345".
                return Cliente.Nome  + " - " + IdSSO;
            }
        }
        /// <summary>
        /// Not stored, but serialized, so it only holds what code sets in memory.
        /// </summary>
        [DataMember]
        [NotMapped]
        public EnumAtendimentoStatusApi StatusApi { get; set; }

        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Endereco { get; set; }

        [DataMember]
        [StringLength(10, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Numero { get; set; }

        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Bairro { get; set; }

        [DataMember]
        [StringLength(8, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string CEP { get; set; }

        /// <summary>
        /// Nullable yet Required, so validation rejects a null city key.
        /// </summary>
        [DataMember]
        [Required]
        [ForeignKey("Cidade")]
        public int? IdCidade { get; set; }

        /// <summary>
        /// IgnoreDataMember plus NotMapped means NmCidade and UF are neither stored nor serialized.
        /// </summary>
        [IgnoreDataMember]
        [NotMapped]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string NmCidade { get; set; }

        [IgnoreDataMember]
        [NotMapped]
        [StringLength(2, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string UF { get; set; }

        [DataMember]
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string ReferenciaComplemento { get; set; }

        /// <summary>
        /// Lat and Lng are nullable but Required, so validation fails while either is null.
        /// </summary>
        [DataMember]
        [Required]
        public double? Lat { get; set; }

        [DataMember]
        [Required]
        public double? Lng { get; set; }
        #endregion
    }
}
