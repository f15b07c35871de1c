/*
 * Maps the Cancelamento table, recording a required reason and cancellation date for one
 * Atendimento linked by IdAtendimento.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
    [Table("Cancelamento")]
    [DataContract(IsReference = true)]
    public class Cancelamento
    {
        [DataMember]
        [Key]
        public int Id { get; set; }
        [ForeignKey("Atendimento")]
        [DataMember]
        public int IdAtendimento { get; set; }
        [DataMember]
        public virtual Atendimento Atendimento { get; set; }
        [Required]
        [DataMember]
        public string DsMotivo { get; set; }
        [DataMember]
        [Required]
        public DateTimeOffset DtCancelamento { get; set; }
        /// <summary>
        /// Nullable, unlike the required DtCancelamento, so a row can be saved before this date is
        /// known.
        /// </summary>
        [DataMember]
        public DateTimeOffset? DtRecebimentoCancelamento { get; set; }
    }
}
