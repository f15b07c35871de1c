/*
 * Maps the Erro table, storing a required message and its timestamp, tied by IdUsuario to a
 * Usuario.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
    [DataContract(IsReference = true)]
    [Table("Erro")]
    public class Erro
    {
        [Key]
        [DataMember]
        public int Id { get; set; }
        /// <summary>
        /// A non-nullable Guid, so every error row must name a user.
        /// </summary>
        [ForeignKey("Usuario")]
        [DataMember]
        public Guid IdUsuario { get; set; }
        [DataMember]
        public virtual Usuario Usuario { get; set; }
        [DataMember]
        public DateTimeOffset Data { get; set; }
        [DataMember]
        [Required]
        public string Mensagem { get; set; }
    }
}
