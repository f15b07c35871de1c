using Xamarin.Forms.Maps;

namespace Mobile.Helpers
{
    //Define os métodos de uma classe de geolocalização
    public interface IMapTapConverter
    {
        /// <summary>
        /// tap is passed untyped so each platform can give its own tap object.
        /// </summary>
        Position GetPositionFromTap(object tap);
    }
}
