/*
 * Declares the address fields that implementing types share. Each StringLength message puts the
 * limit into {1}, so an overlong CEP reports "Máximo de caracteres é: 8".
 */
using System.ComponentModel.DataAnnotations;

namespace Atendimento.Model.Interface
{
    public interface IEndereco
    {
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        string Endereco { get; set; }
        [StringLength(10, ErrorMessage = "Máximo de caracteres é: {1}")]
        string Numero { get; set; }
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        string Bairro { get; set; }
        /// <summary>
        /// Eight characters fit a CEP written as digits only, without the hyphen.
        /// </summary>
        [StringLength(8, ErrorMessage = "Máximo de caracteres é: {1}")]
        string CEP { get; set; }
        /// <summary>
        /// IdCidade, Lat and Lng are nullable, so an address may have no city id and no
        /// coordinates.
        /// </summary>
        int? IdCidade { get; set; }
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        string NmCidade { get; set; }
        [StringLength(2, ErrorMessage = "Máximo de caracteres é: {1}")]
        string UF { get; set; }
        [StringLength(255, ErrorMessage = "Máximo de caracteres é: {1}")]
        string ReferenciaComplemento { get; set; }
        double? Lat { get; set; }
        double? Lng { get; set; }
    }
}
