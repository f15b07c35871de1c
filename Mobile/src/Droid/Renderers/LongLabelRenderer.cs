/*
 * Renderer applied to every Xamarin.Forms Label on Android, lifting the line limit so that text
 * wraps fully.
 */
using Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Label), typeof(LongLabelRenderer))]
namespace Mobile.Droid.Renderers
{
    public class LongLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            Control?.SetMaxLines(int.MaxValue);
        }
    }
}
