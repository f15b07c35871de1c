namespace Atendimento.Model
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;

    /// <summary>
    /// Classe de logradouro
    /// </summary>
    [DataContract(IsReference = true)]
    [Table(nameof(Logradouro))]
    public class Logradouro
    {
        /// <summary>
        /// CEP do logradouro
        /// </summary>
        [Key]
        [DataMember]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int CEP { get; set; }

        /// <summary>
        /// Id da cidade
        /// </summary>
        [DataMember]
        [ForeignKey(nameof(Cidade))]
        public int IdCidade { get; set; }

        /// <summary>
        /// Cidade
        /// </summary>
        public virtual Cidade Cidade { get; set; }

        /// <summary>
        /// Id do bairro
        /// </summary>
        [ForeignKey(nameof(Bairro))]
        [DataMember]
        public int? IdBairro { get; set; }

        /// <summary>
        /// Bairro
        /// </summary>
        public virtual Bairro Bairro { get; set; }

        /// <summary>
        /// Nome do logradouro
        /// </summary>
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Required]
        public string NmLogradouro { get; set; }
    }
}
