/*
 * Android renderer for PlaceholderEditor that, when an element is attached, shows its Placeholder
 * as the native hint and sets start gravity, a white background and padding.
 */
using Android.Graphics;
using Android.Views;
using Mobile.Controls;
using Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PlaceholderEditor), typeof(PlaceholderEditorRenderer))]

namespace Mobile.Droid.Renderers
{
    public class PlaceholderEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var element = e.NewElement as PlaceholderEditor;
                this.Control.Hint = element.Placeholder;
                this.Control.Gravity = GravityFlags.Start;
                this.Control.SetBackgroundColor(Android.Graphics.Color.White);
                // SetPadding takes pixels, so this is 15 pixels on every side regardless of screen
                // density.
                this.Control.SetPadding(15, 15, 15, 15);
            }
        }
    }
}
