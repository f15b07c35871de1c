using System.Linq;
using Xamarin.Forms;

namespace Mobile.Behaviors
{
    /// <summary>
    /// Cuts the entry's text to MaxLength characters as it is typed.
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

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
            if (entry.Text != null && entry.Text.Length > MaxLength)
                entry.Text = entry.Text.Substring(0, MaxLength);
        }
    }

    /// <summary>
    /// Formats the digits typed into a date entry as dd/MM/yyyy.
    /// </summary>
    public class DateFormatterBehavior : Behavior<Entry>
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
            var digitos = new string((entry.Text ?? "").Where(char.IsDigit).Take(8).ToArray());
            var texto = digitos;
            if (digitos.Length > 4)
                texto = digitos.Substring(0, 2) + "/" + digitos.Substring(2, 2) + "/" + digitos.Substring(4);
            else if (digitos.Length > 2)
                texto = digitos.Substring(0, 2) + "/" + digitos.Substring(2);

            if (texto != entry.Text)
                entry.Text = texto;
        }
    }
}
