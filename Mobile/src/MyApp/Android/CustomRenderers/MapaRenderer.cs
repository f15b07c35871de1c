/*
 * Android renderer for the Mapa control that forwards Google Maps clicks to it. A short click
 * calls Mapa.OnTap and a long click calls Mapa.OnDoubleTap, each with the clicked latitude and
 * longitude as a Position. OnElementChanged asks the native control for its map through
 * GetMapAsync, and OnMapReady stores that map and attaches both handlers.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Android.Gms.Maps.Model;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps;
using Android.Support.V4.Content;
using Mobile.Controls;

[assembly: ExportRenderer(typeof(Mapa), typeof(MyApp.Android.CustomRenderers.MapaRenderer))]
namespace MyApp.Android.CustomRenderers
{
    public class MapaRenderer : MapRenderer, IOnMapReadyCallback
    {
        /// <summary>
        /// Keeps the map from the latest OnMapReady so OnElementChanged can detach the handlers
        /// from it.
        /// </summary>
        GoogleMap _map;

        public MapaRenderer(Context context) : base(context)
        {
        }

        protected override void OnMapReady(GoogleMap googleMap)
        {
            base.OnMapReady(googleMap);

            _map = googleMap;
            if (_map != null)
            {
                _map.MapClick += googleMap_MapClick;
                _map.MapLongClick += googleMap_MapLongClick;
            }
        }

        /// <summary>
        /// The click handlers are detached before the element changes so a reused map doesn't
        /// raise OnTap or OnDoubleTap twice; GetMapAsync later calls OnMapReady, which attaches
        /// them again.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Maps.Map> e)
        {
            if (_map != null)
            {
                _map.MapClick -= googleMap_MapClick;
                _map.MapLongClick -= googleMap_MapLongClick;
            }

            base.OnElementChanged(e);

            if (Control != null)
                Control.GetMapAsync(this);            
        }
        /// <summary>
        /// The cast relies on ExportRenderer registering this renderer only for Mapa elements.
        /// </summary>
        private void googleMap_MapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            ((Mapa)Element).OnTap(new Position(e.Point.Latitude, e.Point.Longitude));
        }

        /// <summary>
        /// A long press on the map is reported to Mapa as a double tap.
        /// </summary>
        private void googleMap_MapLongClick(object sender, GoogleMap.MapLongClickEventArgs e)
        {
            ((Mapa)Element).OnDoubleTap(new Position(e.Point.Latitude, e.Point.Longitude));
        }
    }
}
