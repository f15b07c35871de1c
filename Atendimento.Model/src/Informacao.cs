namespace Atendimento.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;

    /// <summary>
    /// Classe de informações do plano
    /// </summary>
    [DataContract(IsReference = true)]
    [Table(nameof(Informacao))]
    public class Informacao
    {
        /// <summary>
        /// Id da informação
        /// </summary>
        [Key]
        [DataMember]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Int32 Id { get; set; }
       
        /// <summary>
        /// Nome da informação
        /// </summary>
        [StringLength(25, ErrorMessage = "Máximo de caracteres é: {1}")]
        [Required]
        [DataMember]
        public string Nome { get; set; }
        
        /// <summary>
        /// Conteúdo da informação
        /// </summary>
        [Required]
        [DataMember]
        public string Conteudo { get; set; }
    }
}
