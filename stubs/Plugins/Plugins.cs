// Stand-ins for Plugin.Connectivity, Plugin.Permissions, Plugin.Geolocator and Plugin.DeviceInfo
// (not served here): connectivity is the phone stand-in's network state; permission prompts are
// asked on its screen and remembered; the geolocator gives its last and current GPS fix (a wait
// with no fix times out with none); device info gives the Android version.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Stubs;

namespace Plugin.Connectivity
{
    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }
    }

    public static class CrossConnectivity
    {
        public static bool IsSupported => true;
        public static IConnectivity Current { get; } = new RedeDoAparelho();
        public static void Dispose() { }

        class RedeDoAparelho : IConnectivity
        {
            public bool IsConnected => Aparelho.RedeLigada;
            public void Dispose() { }
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// The enum has only two members, while the real Plugin.Permissions enum also lists others such
    /// as Camera, Contacts and Storage, so the numeric values differ as well.
    /// </summary>
    public enum Permission { Unknown, Location }
    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissoesDoAparelho();

        class PermissoesDoAparelho : IPermissions
        {
            static string Arquivo => System.IO.Path.Combine(Aparelho.Armazenamento ?? System.IO.Path.GetTempPath(), "permissoes");

            /// <summary>The answers, kept in the phone's storage as Android keeps them.</summary>
            static Dictionary<string, string> respostas
            {
                get
                {
                    if (Aparelho.Permissoes.Count == 0 && System.IO.File.Exists(Arquivo))
                        foreach (var linha in System.IO.File.ReadAllLines(Arquivo))
                            Aparelho.Permissoes[linha.Split('=')[0]] = linha.Split('=')[1];
                    return Aparelho.Permissoes;
                }
            }

            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
                Task.FromResult(respostas.TryGetValue(permission.ToString(), out var s) ? Enum.Parse<PermissionStatus>(s) : PermissionStatus.Unknown);

            public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
                Task.FromResult(respostas.GetValueOrDefault(permission.ToString()) == nameof(PermissionStatus.Denied));

            public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var resultado = new Dictionary<Permission, PermissionStatus>();
                foreach (var p in permissions)
                {
                    if (respostas.GetValueOrDefault(p.ToString()) != nameof(PermissionStatus.Granted))
                    {
                        var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                        Aparelho.MostrarDialogo(new Dialogo
                        {
                            Mensagem = "Permitir que o app acesse " + (p == Permission.Location ? "a localização deste aparelho?" : p + "?"),
                            Botoes = { "Permitir", "Negar" },
                            Responder = r => tcs.SetResult(r)
                        });
                        respostas[p.ToString()] = (await tcs.Task == "Permitir" ? PermissionStatus.Granted : PermissionStatus.Denied).ToString();
                        System.IO.File.WriteAllLines(Arquivo, respostas.Select(r => r.Key + "=" + r.Value));
                    }
                    resultado[p] = Enum.Parse<PermissionStatus>(respostas[p.ToString()]);
                }
                return resultado;
            }
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Speed { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<Position> GetLastKnownLocationAsync();
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GpsDoAparelho();

        class GpsDoAparelho : IGeolocator
        {
            /// <summary>
            /// This stub always answers true, unlike the real geolocator, which reports whether the
            /// device's location services are on.
            /// </summary>
            public bool IsGeolocationEnabled => true;

            /// <summary>
            /// Timestamp is the moment of the call, not the time of the fix as the real plugin
            /// gives it.
            /// </summary>
            static Position Fixo() => Aparelho.Gps is var (lat, lng, v)
                ? new Position { Latitude = lat, Longitude = lng, Speed = v, Timestamp = DateTimeOffset.Now }
                : null;

            public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Fixo());

            /// <summary>
            /// The token and includeHeading are ignored here, so a wait cannot be cancelled. With
            /// no fix, the method returns null once the timeout passes, which is 30 s when none is
            /// given.
            /// </summary>
            public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                var limite = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
                while (Fixo() == null)
                {
                    if (DateTime.UtcNow > limite) return null;
                    await Task.Delay(100);
                }
                return Fixo();
            }
        }
    }
}

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        Version VersionNumber { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new Info();

        class Info : IDeviceInfo
        {
            public Version VersionNumber => new Version(Android.OS.Build.VERSION.Release + ".0");
        }
    }
}
