/*
 * Static settings backed by Application.Current.Properties. Salvar stores a JSON string under a
 * key and saves the property dictionary, and Recuperar deserializes it back, returning default(T)
 * for a missing key. Usuario, FCMToken and APIToken go through this pair, and Usuario also caches
 * its value in _usuario. The colors, the Facebook client id and the API URL come from a platform
 * ICustomParameters service, with fixed fallbacks for missing keys.
 */
using System;
using Acr.UserDialogs;
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Mobile.Pages;
using Mobile.SAL;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Mobile
{
    public static class Configuracoes
    {
        /// <summary>
        /// Filled only by the Usuario setter; while it is null, each read of Usuario deserializes
        /// the stored value again.
        /// </summary>
        private static Usuario _usuario;
        public static Usuario Usuario
        {
            get
            {
                return _usuario ?? Recuperar<Usuario>("usuario");
            }

            set
            {
                // The value is read back after being stored, so _usuario holds a deserialized copy
                // rather than the caller's object. Setting null stores the JSON text "null", which
                // reads back as null and clears the cache.
                Salvar("usuario", JsonConvert.SerializeObject(value));
                _usuario = Recuperar<Usuario>("usuario");
            }
        }
        /// <summary>
        /// Returns void, so callers get no task to await; the stored user changes only when the
        /// request completes.
        /// </summary>
        public static async void AtualizarUsuario()
        {
            Usuario = await apiUsuario.GetUsuario(Usuario.Id);
        }

        /// <summary>
        /// Reads the VersionName of this app's own package through the Android context.
        /// </summary>
        public static string Versao => Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0).VersionName;

        public static string FCMToken
        {
            get
            {
                return Recuperar<string>("fcmToken");
            }
            set
            {
                Salvar("fcmToken", JsonConvert.SerializeObject(value));
            }
        }

        public static APIAuthToken APIToken
        {
            get
            {
                return Recuperar<APIAuthToken>("apiToken");
            }
            set
            {
                Salvar("apiToken", JsonConvert.SerializeObject(value));
            }
        }

        public static Color backgroundColor
        {
            get
            {
                // The service is resolved and its parameters fetched on every read, and nothing is
                // cached. For example, with no "backgroundColor" key the result is
                // Color.FromHex("#ffffff"), which is white.
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();

                return Color.FromHex(parameters.ContainsKey("backgroundColor") ? parameters["backgroundColor"] : "#ffffff");
            }
        }
        public static Color barbackgroundColor
        {
            get
            {
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();

                return Color.FromHex(parameters.ContainsKey("barbackgroundColor") ? parameters["barbackgroundColor"] : "#ffffff");
            }
        }
        public static Color loginLabelColor
        {
            get
            {
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();

                return Color.FromHex(parameters.ContainsKey("loginLabelColor") ? parameters["loginLabelColor"] : "#00708e");
            }
        }

        public static Color textColor
        {
            get
            {
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();

                return Color.FromHex(parameters.ContainsKey("textColor") ? parameters["textColor"] : "#00708e");

            }
        }

        public static Color labelColor
        {
            get
            {
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();

                return Color.FromHex(parameters.ContainsKey("labelColor") ? parameters["labelColor"] : "#00708e");

            }
        }

        public static string SaltImg => "<IMAGE_SALT>";

        public static string FacebookClientId
        {
            get
            {
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();
                if (parameters.ContainsKey("FacebookClientId"))
                    return parameters["FacebookClientId"];
                else
                    return "<FACEBOOK_APP_ID>";
            }
        }

        public static string APIUrl
        {
            get
            {
                // Without an "APIUrl" parameter, the address defined in Constantes is used.
                var parameters = DependencyService.Get<DependencyServiceInterfaces.ICustomParameters>().GetCustomParameters();
                if (parameters.ContainsKey("APIUrl"))
                    return parameters["APIUrl"];
                else
                    return Constantes.APIUrl;
            }
        }

        /// <summary>
        /// Properties is updated before the await, so Recuperar sees the new value at once. The
        /// caller returns before SavePropertiesAsync finishes writing it to storage.
        /// </summary>
        public static async void Salvar(string key, string value)
        {
            var app = Xamarin.Forms.Application.Current;

            app.Properties[key] = value;

            await app.SavePropertiesAsync();
        }
        /// <summary>
        /// A missing key gives default(T), which is null for the reference types read here. Values
        /// are expected to be JSON strings written by Salvar.
        /// </summary>
        public static T Recuperar<T>(string key)
        {
            if (!Application.Current.Properties.ContainsKey(key))
                return default(T);

            return JsonConvert.DeserializeObject<T>(Application.Current.Properties[key].ToString());
        }
    }
}
