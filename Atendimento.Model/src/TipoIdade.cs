using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;

namespace Atendimento.Model
{
	/// <summary>
	/// Classe de tipo de idade
	/// </summary>
	public class TipoIdade
	{
		/// <summary>
		/// Construtor
		/// </summary>
		/// <param name="enum">Enum de tipo de idade</param>
		public TipoIdade(EnumTipoIdade @enum)
		{
			// Fills Id, Nome and Descricao from a single enum value, so a lookup row always
			// matches its enum. These rows can be built straight from the enum values.
			this.Carregar(@enum);
		}

		/// <summary>
		/// Construtor sem parametro (Utilizado pelo EF e não é deixado public)
		/// </summary>
		protected TipoIdade()
		{
		}

		/// <summary>
		/// id do tipo de idade
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public EnumTipoIdade Id { get; set; }

		/// <summary>
		/// Nome do tipo de idade
		/// </summary>
		[Required]
		[MaxLength(100)]
		public string Nome { get; set; }

		/// <summary>
		/// Descrição do tipo de idade
		/// </summary>
		[MaxLength(100)]
		public string Descricao { get; set; }

		/// <summary>
		/// Carrega o objeto a partir do enum
		/// </summary>
		/// <param name="enum">Enum de tipo de idade</param>
		private void Carregar(EnumTipoIdade @enum)
		{
			// Id is the enum itself and is not database-generated. The key stored is the enum's
			// numeric value.
			this.Id = @enum;
			// Nome takes the member identifier and Descricao takes its Description text. Both are
			// limited to 100 characters.
			this.Nome = @enum.ToString();
			this.Descricao = @enum.Description();
		}
	}
}
