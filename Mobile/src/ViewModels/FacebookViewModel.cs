/*
 * Keeps the Facebook profile for binding and raises PropertyChanged each time it is replaced.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Atendimento.Model.Auxiliares;
using Mobile.SAL;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Holds the Facebook profile read with the access token of the sign-in.
    /// </summary>
    public class FacebookViewModel : INotifyPropertyChanged
    {
        FacebookProfile _facebookProfile;

        public FacebookProfile FacebookProfile
        {
            get { return _facebookProfile; }
            set
            {
                _facebookProfile = value;
                OnPropertyChanged("FacebookProfile");
            }
        }

        public async Task SetFacebookUserProfileAsync(string accessToken)
        {
            // Assigns through the property setter, so listeners are notified only after the
            // profile request completes.
            FacebookProfile = await new apiFacebook().GetFacebookProfileAsync(accessToken);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
