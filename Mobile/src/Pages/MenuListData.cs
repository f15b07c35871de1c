/*
 * Defines the side menu's fixed entries; the order of the Add calls is the order of the rows. Each
 * TargetType is instantiated by MainMasterDetailPage.NavigateTo through Activator.CreateInstance,
 * so it needs a public parameterless constructor.
 */
using System.Collections.Generic;

namespace Mobile.Pages
{
    /// <summary>
    /// Clasee to map menus items.
    /// </summary>
    public class MenuListData : List<MenuItem>
    {
        public MenuListData()
        {
            Add(new MenuItem()
            {
                Title = "Meus Dados",
                IconSource = "icone_meusdados",
                TargetType = typeof(CadastroPage)
            });

            Add(new MenuItem()
            {
                Title = "Atendimentos",
                IconSource = "icone_ambulancia",
                TargetType = typeof(ListagemAtendimentoPage)
            });

            Add(new MenuItem()
            {
                Title = "Familiares",
                IconSource = "icone_familiares",
                TargetType = typeof(ListagemPacientePage)
            });

            Add(new MenuItem()
            {
                Title = "Hospitais Próximos",
                IconSource = "icone_hospital",
                TargetType = typeof(HospitaisProximosPage)
            });

            Add(new MenuItem()
            {
                Title = "Configurações",
                IconSource = "icone_configuracoes",
                TargetType = typeof(ConfiguracaoPage)
            });

            Add(new MenuItem()
            {
                Title = "Informações",
                IconSource = "icone_sobre",
                TargetType = typeof(SobrePage)
            });

            // Sair opens LoginPage. NavigateTo makes that page the app's root instead of pushing
            // it, and its constructor clears Configuracoes.Usuario.
            Add(new MenuItem()
            {
                Title = "Sair",
                IconSource = "icone_sair",
                TargetType = typeof(LoginPage)
            });

        }
    }
}
