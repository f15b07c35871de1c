using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;

namespace Atendimento.Model
{
	/// <summary>
	/// Classe de tipo sanguineo
	/// </summary>
	public class TipoSanguineo
	{
		/// <summary>
		/// Construtor
		/// </summary>
		/// <param name="enum">Enum de tipo sanguineo</param>
		public TipoSanguineo(EnumTipoSanguineo @enum)
		{
			// Fills Id, Nome and Descricao from a single enum value, so this lookup row matches
			// the IdTipoSanguineo used by FichaMedica.
			this.Carregar(@enum);
		}

		/// <summary>
		/// Construtor sem parametro (Utilizado pelo EF e não é deixado public)
		/// </summary>
		protected TipoSanguineo()
		{
		}

		/// <summary>
		/// Id do tipo sanguineo
		/// </summary>
		[Key]
		[DatabaseGenerated(DatabaseGeneratedOption.None)]
		public EnumTipoSanguineo Id { get; set; }

		/// <summary>
		/// Nome do tipo sanguineo
		/// </summary>
		[Required]
		[MaxLength(100)]
		public string Nome { get; set; }

		/// <summary>
		/// Descrição do tipo sanguineo
		/// </summary>
		[MaxLength(100)]
		public string Descricao { get; set; }

		/// <summary>
		/// Carrega o objeto a partir do enum
		/// </summary>
		/// <param name="enum">Enum de tipo sanguineo</param>
		private void Carregar(EnumTipoSanguineo @enum)
		{
			// Id is the enum itself and is not database-generated. It is also the target of
			// FichaMedica.IdTipoSanguineo, so the enum's numeric values are the foreign key
			// values.
			this.Id = @enum;
			// Nome takes the member identifier and Descricao takes its Description text. Both are
			// limited to 100 characters.
			this.Nome = @enum.ToString();
			this.Descricao = @enum.Description();
		}
	}
}
