/*
 * Maps the Cliente table, holding a name, an API URL, authentication credentials, an optional
 * cached token with its expiry, an active flag and the cities it serves. It derives from Cidade,
 * so it carries all of Cidade's members as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Atendimento.Model
{
    [Table("Cliente")]
    [DataContract(IsReference = true)]
    public class Cliente : Cidade
    {
        /// <summary>
        /// CidadesAtendidas starts as an empty set so cities can be added without a null check.
        /// </summary>
        public Cliente()
        {
            CidadesAtendidas = new HashSet<Cidade>();
        }

        /// <summary>
        /// Limited to 40 characters; Atendimento.ClienteNome_IdSSO builds its text from it.
        /// </summary>
        [Required]
        [DataMember]
        [StringLength(40, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string Nome { get; set; }


        [Required]
        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string UrlAPI { get; set; }

        [Required]
        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string AuthUserName { get; set; }

        [Required]
        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string AuthPassword { get; set; }
        
        /// <summary>
        /// AuthToken and AuthTokenExpires are optional, so a client can be saved before any token
        /// is held.
        /// </summary>
        [DataMember]
        [StringLength(8000, ErrorMessage = "Máximo de caracteres é: {1}")]
        public string AuthToken { get; set; }

        [DataMember]
        public DateTimeOffset? AuthTokenExpires { get; set; }

        /// <summary>
        /// Defaults to false, so a new Cliente is inactive until this is set.
        /// </summary>
        [DataMember]
        public bool FlAtivo { get; set; }

        /// <summary>
        /// Not virtual, so Entity Framework does not lazy-load it; it is filled only when included
        /// in a query or set by code.
        /// </summary>
        [DataMember]
        public ICollection<Cidade> CidadesAtendidas { get; set; }
    }
}
