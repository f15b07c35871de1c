/*
 * Lists the MenuListData entries in 70-unit rows, each drawn by MenuCellDataTemplate.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Mobile.Pages
{
    /// <summary>
    /// Class to initialize the menu application
    /// </summary>
    public class MenuListView : ListView
    {
        public MenuListView()
        {
            List<MenuItem> data = new MenuListData();

            RowHeight = 70;
            ItemsSource = data;
            VerticalOptions = LayoutOptions.FillAndExpand;
            // The factory lambda creates a fresh cell for each row.
            ItemTemplate = new DataTemplate(() => new DataTemplates.MenuCellDataTemplate());
        }
    }
}
