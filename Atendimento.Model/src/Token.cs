using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
	/// <summary>
	/// Classe que representa o token de um usuário
	/// </summary>
	[DataContract(IsReference = true)]
	[Table(nameof(Token))]
	public class Token
	{
		/// <summary>
		/// Id do token
		/// </summary>
		[DataMember]
		[Key]
		public int Id { get; set; }

		/// <summary>
		/// Id do usuario
		/// </summary>
		[ForeignKey(nameof(Usuario))]
		[DataMember]
		public Guid IdUsuario { get; set; }

		/// <summary>
		/// Token
		/// </summary>
		[Required]
		[DataMember]
		[StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
		public string Codigo { get; set; }

		/// <summary>
		/// Data em que o token foi criado
		/// </summary>
		[DataMember]
		public DateTimeOffset DataCriacao { get; set; }

		/// <summary>
		/// Data de validade desse token
		/// </summary>
		[DataMember]
		public DateTimeOffset DataValidade { get; set; }

		/// <summary>
		/// Flag que indica se o token ja foi utilizado para autenticação
		/// </summary>
		[DataMember]
		public bool Utilizado { get; set; }

		/// <summary>
		/// Usuario que foi criado o token
		/// </summary>
		public virtual Usuario Usuario { get; set; }
	}
}
