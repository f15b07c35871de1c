/*
 * Android renderer for CustomSwitchCell that builds or recycles a SwitchCellView and keeps its
 * text, text color and checked state in step with the cell. GetCellCore stores the view in a field
 * that the update methods and the property-change handler all write to.
 */
using System.ComponentModel;
using Android.Views;
using View = Android.Views.View;
using Mobile.Controls;
using Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomSwitchCell), typeof(CustomSwitchCellRenderer))]
namespace Mobile.Droid.Renderers
{
    public partial class CustomSwitchCellRenderer : SwitchCellRenderer
    {
        SwitchCellView view;
        protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Android.Content.Context context)
        {
            base.GetCellCore(item, convertView, parent, context);
            var cell = (CustomSwitchCell)Cell;
            

            // Reuses the recycled row view when Android passes a SwitchCellView, otherwise creates
            // one; view must be set before the update calls below, which dereference it.
            if ((view = convertView as SwitchCellView) == null)
            {
                view = new SwitchCellView(context, item);
            }
            view.Cell = cell;
            UpdateTextColor();
            UpdateText();
            UpdateChecked();
            return view;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Each property change refreshes only the matching part of the view, and the base
            // handler runs afterwards.
            if (args.PropertyName == CustomSwitchCell.TextColorProperty.PropertyName)
            {
                UpdateTextColor();
            }
            if (args.PropertyName == SwitchCell.TextProperty.PropertyName)
            {
                UpdateText();
            }
            if (args.PropertyName == SwitchCell.OnProperty.PropertyName)
            {
                UpdateChecked();
            }
            base.OnCellPropertyChanged(sender, args);
        }

        void UpdateTextColor()
        {
            // The cell's single text color is applied to the main text, the detail text and the
            // default main text color.
            view.SetMainTextColor((view.Cell as CustomSwitchCell).TextColor);
            view.SetDetailTextColor((view.Cell as CustomSwitchCell).TextColor);
            view.SetDefaultMainTextColor((view.Cell as CustomSwitchCell).TextColor);
        }

        void UpdateText()
        {
            view.MainText = ((SwitchCell)Cell).Text;
        }
    }
}
