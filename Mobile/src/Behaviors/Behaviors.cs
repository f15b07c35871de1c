using System.Linq;
using Xamarin.Forms;

namespace Mobile.Behaviors
{
    /// <summary>
    /// Reworks an entry's text each time it changes.
    /// </summary>
    public abstract class EntryTextBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var texto = Ajustar(entry.Text ?? "");
            if (texto != (entry.Text ?? ""))
                entry.Text = texto;
        }

        protected abstract string Ajustar(string texto);
    }

    /// <summary>
    /// Cuts the entry's text to MaxLength characters as it is typed.
    /// </summary>
    public class EntryLengthValidatorBehavior : EntryTextBehavior
    {
        public int MaxLength { get; set; }

        protected override string Ajustar(string texto) => texto.Length > MaxLength ? texto.Substring(0, MaxLength) : texto;
    }

    /// <summary>
    /// Formats the digits typed into a date entry as dd/MM/yyyy.
    /// </summary>
    public class DateFormatterBehavior : EntryTextBehavior
    {
        protected override string Ajustar(string texto)
        {
            var digitos = new string(texto.Where(char.IsDigit).Take(8).ToArray());
            if (digitos.Length > 4)
                return digitos.Substring(0, 2) + "/" + digitos.Substring(2, 2) + "/" + digitos.Substring(4);
            if (digitos.Length > 2)
                return digitos.Substring(0, 2) + "/" + digitos.Substring(2);
            return digitos;
        }
    }
}
