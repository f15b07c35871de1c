/*
 * Reads the device's last known position as latitude and longitude strings, asking for location
 * permission first. GetLocation can refresh the shared static Status through
 * CheckPermissionLocation, then always calls RequestPermission, which prompts only while Status
 * isn't Granted and stores the answer back in Status. Only a Granted status leads to a location
 * read. Other outcomes, and any exception, show a short error toast on the main thread and return
 * a pair of nulls.
 */
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.Helpers
{
    public class Location
    {
        private static IGeolocator _geolocator;
        static IGeolocator Geolocator => _geolocator ?? (_geolocator = CrossGeolocator.Current);

        private static IPermissions _permissions;
        private static IPermissions Permissions => _permissions ?? (_permissions = CrossPermissions.Current);

        /// <summary>
        /// Shared by all callers and written by both permission methods; GetLocation picks its
        /// branch from this value after RequestPermission returns.
        /// </summary>
        public static PermissionStatus Status;

        public static async Task<(string lat, string lng)> GetLocation(bool permissionChecked = false)
        {
            String lat = null;
            String lng = null;
            try
            {
                // Passing true skips the fresh check, so the request step relies on whatever
                // Status an earlier call left.
                if (!permissionChecked)
                {
                    await CheckPermissionLocation();
                }

                await RequestPermission();

                if (Status == PermissionStatus.Granted)
                {
                    var position = await Geolocator.GetLastKnownLocationAsync();
                    // When no cached position exists, both values stay null and no error message
                    // is shown.
                    if (position != null)
                    {
                        // pt-BR uses a comma as the decimal separator, so a latitude of -23.55
                        // becomes "-23,55".
                        lat = position.Latitude.ToString(new CultureInfo("pt-BR"));
                        lng = position.Longitude.ToString(new CultureInfo("pt-BR"));
                    }
                }
                else if (Status != PermissionStatus.Unknown)
                {
                    // Unknown is the one non-granted status that shows no message.
                    Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.ShowError("Não foi possível obter sua localização", 2000));
                }
            }
            catch
            {
                Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.ShowError("Não foi possível obter sua localização", 2000));
            }
            return (lat, lng);
        }

        public static async Task RequestPermission()
        {
            if (Status != PermissionStatus.Granted)
            {
                // When the platform says a rationale is due, the same error toast is shown before
                // the prompt appears.
                if (await Permissions.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                {
                    Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.ShowError("Não foi possível obter sua localização", 2000));
                }

                var results = await Permissions.RequestPermissionsAsync(Permission.Location);

                Status = results[Permission.Location];
            }
        }

        public static async Task CheckPermissionLocation()
        {
            Status = await Permissions.CheckPermissionStatusAsync(Permission.Location);
        }
    }
}
