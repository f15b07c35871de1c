/*
 * Base for list screens, adding pull-to-refresh state and a refresh command. Refresh clears the
 * list through the subclass's ClearList, then awaits PopulateList, whose base version resets the
 * side menu items on the main thread.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Mobile.Pages;

namespace Mobile.ViewModels
{
    public abstract class BaseListagemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Map zoom value shared with subclasses.
        /// </summary>
        protected const double ZOOM_MAPA = 0.1;
        private bool _isRefreshing = false;

        public abstract void ClearList();

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                // Each read creates a new Command that runs Refresh.
                return new Command(Refresh);
            }
        }

        /// <summary>
        /// IsRefreshing ends false whether loading succeeds or fails; exceptions from ClearList or
        /// PopulateList are swallowed.
        /// </summary>
        private async void Refresh(object obj)
        {
            IsRefreshing = true;
            try
            {
                ClearList();
                await PopulateList();
                IsRefreshing = false;
            }
            catch
            {
                IsRefreshing = false;
            }
            IsRefreshing = false;
        }

        public virtual async Task PopulateList()
        {
            // Queued to the main thread and not awaited, so the method returns before the menu is
            // reset.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Application.Current.MainPage is MasterDetailPage masterDetail)
                    if (masterDetail.Master is MenuPage menuPage)
                        menuPage.Menu.ItemsSource = new MenuListData();
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
