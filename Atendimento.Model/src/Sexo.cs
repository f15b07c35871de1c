namespace Atendimento.Model
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using global::Atendimento.Model.Auxiliares;
    using static global::Atendimento.Model.Enum.Enuns;

    /// <summary>
    /// Classe de sexo
    /// </summary>
    public class Sexo
    {
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="enum">Enum de sexo</param>
        public Sexo(EnumSexo @enum)
        {
            // Fills Id, Nome and Descricao from a single enum value, so a lookup row always
            // matches its enum. These rows can be built straight from the enum values.
            this.Carregar(@enum);
        }

        /// <summary>
        /// Construtor sem parametro (Utilizado pelo EF e não é deixado public)
        /// </summary>
        protected Sexo()
        {
        }

        /// <summary>
        /// Id do sexo
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public EnumSexo Id { get; set; }

        /// <summary>
        /// Nome do sexo
        /// </summary>
        [Required]
        [MaxLength(100)]
        public string Nome { get; set; }

        /// <summary>
        /// Descrição do sexo
        /// </summary>
        [MaxLength(100)]
        public string Descricao { get; set; }

        /// <summary>
        /// Carrega o objeto a partir do enum
        /// </summary>
        /// <param name="enum">Enum de sexo</param>
        private void Carregar(EnumSexo @enum)
        {
            // Id is the enum itself, and it is not database-generated. The stored key is therefore
            // the enum's numeric value, and changing the numbers in the enum changes the keys.
            this.Id = @enum;
            // Nome is the enum member's identifier, so renaming a member changes the stored Nome.
            // Nome is limited to 100 characters.
            this.Nome = @enum.ToString();
            this.Descricao = @enum.Description();
        }
    }
}
