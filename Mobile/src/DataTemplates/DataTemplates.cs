using Xamarin.Forms;

namespace Mobile.DataTemplates
{
    /// <summary>
    /// A patient that can be picked for the request: name and age.
    /// </summary>
    public class PacienteAtendimentoCellDataTemplate : TextCell
    {
        public PacienteAtendimentoCellDataTemplate()
        {
            SetBinding(TextProperty, new Binding("Nome"));
        }
    }

    /// <summary>
    /// A side-menu entry: its icon and title.
    /// </summary>
    public class MenuCellDataTemplate : ImageCell
    {
        public MenuCellDataTemplate()
        {
            SetBinding(TextProperty, new Binding("Title"));
            SetBinding(ImageSourceProperty, new Binding("IconSource"));
            TextColor = Configuracoes.labelColor;
        }
    }

    /// <summary>
    /// A request: patient, status and opening date.
    /// </summary>
    public class AtendimentoCellDataTemplate : TextCell
    {
        public AtendimentoCellDataTemplate()
        {
            SetBinding(TextProperty, new Binding("Paciente.Nome"));
            SetBinding(DetailProperty, new MultiBinding
            {
                Bindings = { new Binding("IdAtendimentoStatus"), new Binding("DtAberturaAtendimento") },
                StringFormat = "{0} - {1:dd/MM/yyyy HH:mm}"
            });
        }
    }

    /// <summary>
    /// A nearby hospital: name and address.
    /// </summary>
    public class HospitalCellDataTemplate : TextCell
    {
        public HospitalCellDataTemplate()
        {
            SetBinding(TextProperty, new Binding("Nome"));
            SetBinding(DetailProperty, new Binding("Endereco"));
        }
    }
}
