namespace Mobile.ViewModels
{
    /// <summary>
    /// Binding context of the settings page, which lists its options itself.
    /// </summary>
    public class ConfiguracaoViewModel
    {
    }
}
