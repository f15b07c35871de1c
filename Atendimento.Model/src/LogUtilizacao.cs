using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
	/// <summary>
	/// Classe que representa o log de utilização do app
	/// </summary>
	[DataContract(IsReference = true)]
	[Table(nameof(LogUtilizacao))]
	public class LogUtilizacao
	{
		/// <summary>
		/// Id do log
		/// </summary>
		[Key]
		[DataMember]
		public int Id { get; set; }

		/// <summary>
		/// Id do usuário
		/// </summary>
		[ForeignKey(nameof(Usuario))]
		[DataMember]
		public Guid IdUsuario { get; set; }

		/// <summary>
		/// Usuário que criou
		/// </summary>
		[DataMember]
		public virtual Usuario Usuario { get; set; }

		/// <summary>
		/// Data criação
		/// </summary>
		[DataMember]
		public DateTimeOffset DataCriacao { get; set; }

		/// <summary>
		/// Versão do app
		/// </summary>
		[Required]
		[DataMember]
		public string Versao { get; set; }

		/// <summary>
		/// Plataforma
		/// </summary>
		[Required]
		[DataMember]
		public string Plataforma { get; set; }
	}
}
