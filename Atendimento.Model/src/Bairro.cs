/*
 * Maps the Bairro table, where each district name belongs to one Cidade through IdCidade and holds
 * a collection of Logradouro entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
    [DataContract(IsReference = true)]
    [Table("Bairro")]
    public class Bairro 
    {
        /// <summary>
        /// Starts with an empty set so Logradouros can be added to without a null check.
        /// </summary>
        public Bairro()
        {
            Logradouros = new HashSet<Logradouro>();
        }

        /// <summary>
        /// The database does not generate this key, so every new row must be given its Id before
        /// saving.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [DataMember]
        public int Id { get; set; }

        public virtual Cidade Cidade { get; set; }

        [DataMember]
        [ForeignKey("Cidade")]
        public int IdCidade { get; set; }

        [Required]
        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string NmBairro { get; set; }

        [DataMember]
        public virtual ICollection<Logradouro> Logradouros { get; set; }
    }
}
