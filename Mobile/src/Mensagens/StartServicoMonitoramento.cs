/*
 * Holds no state; its parameterless constructor does nothing.
 */
using Atendimento.Model;

namespace Mobile.Mensagens
{
    class StartServicoMonitoramento
    {
        public StartServicoMonitoramento()
        {
        }
    }
}
