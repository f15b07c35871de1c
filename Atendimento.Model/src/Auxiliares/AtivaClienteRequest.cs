/*
 * Request body carrying one client id, a list of city ids and an active flag.
 */
using System.Collections.Generic;

namespace Atendimento.Model.Auxiliares
{
    public class AtivaClienteRequest
    {
        public int IdCliente { get; set; }
        public List<int> IdsCidades { get; set; }
        public bool Ativo { get; set; }
    }
}
