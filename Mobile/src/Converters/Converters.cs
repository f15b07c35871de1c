using System;
using System.Globalization;
using Atendimento.Model.Auxiliares;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using static Atendimento.Model.Enum.Enuns;

namespace Mobile.Converters
{
    /// <summary>
    /// A date for the binding's StringFormat to show, or empty text when there is none; typed
    /// text is read back as a date, and anything that is not yet a whole date reads as none.
    /// </summary>
    public class DateTimeOffsetToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTimeOffset data) || data == default(DateTimeOffset))
                return "";
            return data.DateTime;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DateTime.TryParseExact(value as string, new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data))
                return new DateTimeOffset(data);
            return null;
        }
    }

    /// <summary>
    /// An int as text; empty or invalid text reads as 0.
    /// </summary>
    public class IntValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int i && i != 0 ? i.ToString() : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value as string, out var i) ? i : 0;
        }
    }

    /// <summary>
    /// EnumSexo to and from its description, the text the picker lists.
    /// </summary>
    public class EnunSexoValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is EnumSexo sexo && sexo != EnumSexo.NAO_INFORMADO ? sexo.Description() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? EnumSexo.NAO_INFORMADO : ((string)value).GetValueFromDescription<EnumSexo>();
        }
    }

    /// <summary>
    /// EnumTipoIdade to and from its description, the text the picker lists.
    /// </summary>
    public class EnunTipoIdadeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is EnumTipoIdade tipo && tipo != EnumTipoIdade.NAO_INFORMADO ? tipo.Description() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value as string) ? EnumTipoIdade.NAO_INFORMADO : ((string)value).GetValueFromDescription<EnumTipoIdade>();
        }
    }

    /// <summary>
    /// An address's { lat, lng } to and from a map position.
    /// </summary>
    public class LatLngToPositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double[] latLng && latLng.Length == 2 ? new Position(latLng[0], latLng[1]) : default(Position);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Position position ? new[] { position.Latitude, position.Longitude } : null;
        }
    }
}
