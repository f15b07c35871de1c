using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Mobile.Controls
{
    /// <summary>
    /// Label styled in App.xaml; its renderer lets long text wrap in full.
    /// </summary>
    public class LongLabel : Label
    {
    }

    /// <summary>
    /// Editor whose Placeholder the Android renderer shows as the native hint.
    /// </summary>
    public class PlaceholderEditor : Editor
    {
    }

    /// <summary>
    /// Switch cell whose text colour the Android renderer applies.
    /// </summary>
    public class CustomSwitchCell : SwitchCell
    {
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomSwitchCell), Color.Default);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
    }

    public class MapTapEventArgs : EventArgs
    {
        public Position Position { get; set; }
    }

    /// <summary>
    /// Map with one marker bound to the care address; the renderer reports taps and long presses
    /// as positions.
    /// </summary>
    public class Mapa : Map
    {
        const double ZOOM_MAPA = 0.01;

        public static readonly BindableProperty SingleMarkerAddressProperty = BindableProperty.Create(nameof(SingleMarkerAddress), typeof(string), typeof(Mapa), null, propertyChanged: AtualizarMarcador);
        public static readonly BindableProperty SingleMarkerPositionProperty = BindableProperty.Create(nameof(SingleMarkerPosition), typeof(Position), typeof(Mapa), default(Position), BindingMode.TwoWay, propertyChanged: AtualizarMarcador);
        public static readonly BindableProperty SingleMarkerLabelProperty = BindableProperty.Create(nameof(SingleMarkerLabel), typeof(string), typeof(Mapa), null, propertyChanged: AtualizarMarcador);
        public static readonly BindableProperty SingleMarkerIsVisibleProperty = BindableProperty.Create(nameof(SingleMarkerIsVisible), typeof(bool), typeof(Mapa), false, propertyChanged: AtualizarMarcador);

        public event EventHandler<MapTapEventArgs> Tapped;

        public string SingleMarkerAddress
        {
            get { return (string)GetValue(SingleMarkerAddressProperty); }
            set { SetValue(SingleMarkerAddressProperty, value); }
        }

        public Position SingleMarkerPosition
        {
            get { return (Position)GetValue(SingleMarkerPositionProperty); }
            set { SetValue(SingleMarkerPositionProperty, value); }
        }

        public string SingleMarkerLabel
        {
            get { return (string)GetValue(SingleMarkerLabelProperty); }
            set { SetValue(SingleMarkerLabelProperty, value); }
        }

        public bool SingleMarkerIsVisible
        {
            get { return (bool)GetValue(SingleMarkerIsVisibleProperty); }
            set { SetValue(SingleMarkerIsVisibleProperty, value); }
        }

        public void OnTap(Position position)
        {
            Tapped?.Invoke(this, new MapTapEventArgs { Position = position });
        }

        /// <summary>
        /// A long press picks the place as a tap does.
        /// </summary>
        public void OnDoubleTap(Position position)
        {
            OnTap(position);
        }

        /// <summary>
        /// The marker is rebuilt from the four bound values and the map is centred on it.
        /// </summary>
        static void AtualizarMarcador(BindableObject bindable, object oldValue, object newValue)
        {
            var mapa = (Mapa)bindable;
            mapa.Pins.Clear();
            if (!mapa.SingleMarkerIsVisible)
                return;

            mapa.Pins.Add(new Pin
            {
                Type = PinType.Place,
                Position = mapa.SingleMarkerPosition,
                Label = mapa.SingleMarkerLabel ?? mapa.SingleMarkerAddress ?? "",
                Address = mapa.SingleMarkerAddress
            });
            mapa.MoveToRegion(new MapSpan(mapa.SingleMarkerPosition, ZOOM_MAPA, ZOOM_MAPA));
        }
    }
}
