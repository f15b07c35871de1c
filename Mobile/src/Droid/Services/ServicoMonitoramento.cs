/*
 * Runs as an Android foreground service that watches GPS speed and the accelerometer, and turns a
 * hard impact into an emergency request or a call to 192. OnStartCommand shows the ongoing
 * notification, creates one LocationListener and one AccelerometerListener, registers them through
 * Monitoramento, and publishes itself on mainActivity.aplicativo. The accelerometer listener sorts
 * each reading by g-force. Above 25 g it opens a request at once with AbrirChamado(true). Between
 * 5 and 25 g it asks the user through ConfirmarChamado. When a DNS lookup fails, it falls back to
 * a call or a call prompt instead. The listener and the dialogs share the flags
 * AberturaChamadoAndamento and LigacaoAndamento, so a second request or call prompt does not start
 * while one is in progress.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Atendimento.Model;
using Mobile.Droid.Renderers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Mobile.Droid.Services
{
    [Service( Label="Monitoramento")]
    public class ServicoMonitoramento : Service
    {
        MainActivity mainActivity;
        /// <summary>
        /// Passed to RequestLocationUpdates as the minimum time between GPS updates in
        /// milliseconds; LOCATION_DISTANCE is the minimum movement in metres.
        /// </summary>
        private static int LOCATION_INTERVAL = 1000;
        private static float LOCATION_DISTANCE = 10f;
        LocationManager mLocationManager;
        SensorManager mSensorManager;
        Atendimento.Model.Atendimento _atendimento;
        /// <summary>
        /// Latest speed in km/h, written by LocationListener.OnLocationChanged.
        /// </summary>
        double mVelocidadeMedia;
        /// <summary>
        /// Each array holds a single listener. Element 0 is what Monitoramento registers and what
        /// OnDestroy and the next OnStartCommand unregister.
        /// </summary>
        LocationListener[] mLocationListeners;
        AccelerometerListener[] mAccelerometerListeners;
        public Notification.Builder notification;
        /// <summary>
        /// Notification id passed to StartForeground; Android requires it to be non-zero.
        /// </summary>
        public const int SERVICE_RUNNING_NOTIFICATION_ID = 10000;
        /// <summary>
        /// True while ConfirmarLigacao's dialog is open; AccelerometerListener offers no new call
        /// prompt meanwhile.
        /// </summary>
        public bool LigacaoAndamento;
        /// <summary>
        /// True while a request is being confirmed or opened. AbrirChamado's finally block resets
        /// it, and so does ConfirmarChamado on cancel or error.
        /// </summary>
        public bool AberturaChamadoAndamento;
        /// <summary>
        /// When true, ConfirmarChamado asks through DialogMessageActivity instead of an in-app
        /// dialog, and AbrirChamado's error path shows no dialog.
        /// </summary>
        public bool AppLostFocus;
        public IGeolocator locator;
        /// <summary>
        /// Returns no binder, so clients reach the service through the reference OnStartCommand
        /// stores on mainActivity.aplicativo.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// Each start rebuilds the foreground notification, swaps in fresh listeners and registers
        /// them. Returning Sticky asks Android to recreate the service after it is killed. If the
        /// app is gone by then, the MainActivity check stops the service.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            AberturaChamadoAndamento = false;       
            notification = new Notification.Builder(this);

            // Restarted by the system without the app's MainActivity, the service has no app to
            // serve and stops.
            mainActivity = Forms.Context as MainActivity;
            if (mainActivity == null)
            {
                StopSelf();
                return StartCommandResult.NotSticky;
            }

            Intent mainIntent = new Intent(mainActivity, typeof(MainActivity));
            PendingIntent mainPendingIntent = PendingIntent.GetActivity(mainActivity, 0, mainIntent, PendingIntentFlags.UpdateCurrent);

            // Android O and later need a notification channel, which CreateNotificationChannel
            // supplies; older versions use the builder without a channel.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            { 
                notification = new Notification.Builder(this, CreateNotificationChannel())
                    .SetContentTitle("192 Online")
                    .SetContentText("Estamos cuidando de você.")
                    .SetSmallIcon(Resource.Drawable.notification_icon)
                    .SetOngoing(true);
            }
            else
            {
                notification = new Notification.Builder(this)
                    .SetContentTitle("192 Online")
                    .SetContentText("Estamos cuidando de você.")
                    .SetSmallIcon(Resource.Drawable.notification_icon)
                    .SetOngoing(true);
            }

            // Promotes the service to the foreground with the ongoing notification, so the system
            // treats it as user-visible work while monitoring.
            StartForeground(SERVICE_RUNNING_NOTIFICATION_ID, notification.Build());

            // A start of the running service replaces the listeners the last start registered.
            if (mLocationListeners != null)
            {
                mLocationManager.RemoveUpdates(mLocationListeners[0]);
                mSensorManager.UnregisterListener(mAccelerometerListeners[0]);
            }

            mLocationListeners = new LocationListener[]
            {
                new LocationListener(LocationManager.PassiveProvider, this)                          
            };

            // The listener gets this service so it can read and set the shared flags and call
            // AbrirChamado, ConfirmarChamado, ConfirmarLigacao and LigaSAMU.
            mAccelerometerListeners = new AccelerometerListener[] { new AccelerometerListener(notification, this) };

            // Must run after both arrays are built, because Monitoramento registers element 0 of
            // each.
            Monitoramento();
            // Publishes this instance to the app, since OnBind offers no other way in.
            mainActivity.aplicativo.servicoMonitoramento = this;

            return StartCommandResult.Sticky;
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnDestroy()
        {
            // A service stopped before its first start has no listeners to remove.
            mLocationManager?.RemoveUpdates(mLocationListeners[0]);
            mSensorManager?.UnregisterListener(mAccelerometerListeners[0]);
            base.OnDestroy();
        }

        /// <summary>
        /// Called only on O and later, and returns the channel id the builder needs. Creating a
        /// channel whose id already exists on a later start does not reset its settings.
        /// </summary>
        private String CreateNotificationChannel()
        {
            String NOTIFICATION_CHANNEL_ID = "servicoMonitoramento";
            var NOTIFICATION_CHANNEL_NAME = "Servico de monitoramento";
            // Importance Low keeps the persistent notification from making sound or popping up.
            NotificationChannel servicoChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, NOTIFICATION_CHANNEL_NAME, NotificationImportance.Low);
            servicoChannel.LockscreenVisibility = NotificationVisibility.Public;
            var notificationManager = (GetSystemService(Context.NotificationService) as NotificationManager);
            notificationManager.CreateNotificationChannel(servicoChannel);
            return NOTIFICATION_CHANNEL_ID;
        }

        /// <summary>
        /// Looks up the system services once and keeps them for later starts and for OnDestroy.
        /// </summary>
        private void InicializaLocationManager()
        {
            if (mLocationManager == null)
            {
                mLocationManager = (LocationManager)this.GetSystemService(Context.LocationService);
            }
            if (mSensorManager == null)
            {
                mSensorManager = (SensorManager)this.GetSystemService(Context.SensorService);
            }
        }

        /// <summary>
        /// Registers for GPS updates every 1 s and 10 m, and for the default accelerometer at
        /// normal rate. Any exception from registration propagates to OnStartCommand.
        /// </summary>
        private void Monitoramento()
        {
            InicializaLocationManager();
            try
            {
                mLocationManager.RequestLocationUpdates(LocationManager.GpsProvider, LOCATION_INTERVAL, LOCATION_DISTANCE, mLocationListeners[0]);


                Sensor sensorAccelerometer = mSensorManager.GetDefaultSensor(SensorType.Accelerometer);
                mSensorManager.RegisterListener(mAccelerometerListeners[0], sensorAccelerometer, SensorDelay.Normal);


            }
            catch (System.Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Forces in-call audio with the speakerphone on, then places a direct call to 192. NewTask
        /// is needed because the activity starts from a service context. If the direct call throws,
        /// for example without call permission, it opens the tel: URI instead.
        /// </summary>
        public void LigaSAMU()
        {
            try
            {
                //ControlAudio de maneira forçada, para melhorar a qualidade do áudio de envio.
                var audioManager = (AudioManager)GetSystemService(Context.AudioService);
                audioManager.Mode = Mode.InCall;
                audioManager.SpeakerphoneOn = true;

                //Fim do controle.

                var callIntent = Intent.ActionCall;
                var uri = Android.Net.Uri.Parse("tel:192");
                var intent = new Intent(callIntent);
                intent.SetFlags(ActivityFlags.NewTask);
                intent.SetData(uri);
            
                StartActivity(intent);
            }
            catch (System.Exception)
            {
                Device.OpenUri(new Uri("tel:192"));
            }
        }

        /// <summary>
        /// Only tests that a DNS lookup for a public host (Constantes.HostTesteInternet) succeeds;
        /// any exception counts as offline. The lookup blocks the calling thread.
        /// </summary>
        public bool IsInternetAvailable()
        {
            try
            {
                Dns.GetHostEntry(Atendimento.Model.Auxiliares.Constantes.HostTesteInternet);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Async void, so callers do not wait. LigacaoAndamento stays true only while the dialog is
        /// shown and is cleared whatever the answer.
        /// </summary>
        public async void ConfirmarLigacao()
        {
            LigacaoAndamento = true;
            if (await UserDialogs.Instance.ConfirmAsync("Não foi possível conectar com a internet, deseja ligar para o SAMU?", "Conexão", "Ligar SAMU", "Cancelar"))
                LigaSAMU();
            LigacaoAndamento = false;
        }

        /// <summary>
        /// Asks whether to open a request after a moderate impact. With the app in front, an in-app
        /// dialog's answer decides. In the background, the question goes to DialogMessageActivity
        /// and this method returns without opening anything itself.
        /// </summary>
        public async void ConfirmarChamado()
        {
            try
            {
                bool confirma = false;
                if (!AppLostFocus)
                    confirma = await UserDialogs.Instance.ConfirmAsync("Foi detectado uma possivel colisão, deseja abrir um chamado?", "", "Abrir Chamado", "Cancelar");
                else
                {
                    var intent = new Intent(this, typeof(DialogMessageActivity));
                    intent.PutExtra("mensagem", "Foi detectado uma possivel colisão, deseja abrir um chamado?");

                    // Forms.Context must be a MainActivity here; otherwise the cast throws and the
                    // catch resets AberturaChamadoAndamento.
                    var currentActivity = (MainActivity)Forms.Context;
                    // Started from a service, the activity always needs NewTask; ClearTop is added
                    // when MainActivity is alive on O or later.
                    if (currentActivity.IsDestroyed)
                        intent.SetFlags(ActivityFlags.NewTask);
                    else if (Build.VERSION.SdkInt >= BuildVersionCodes.O) 
                        intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    else
                        intent.SetFlags(ActivityFlags.NewTask);

                    StartActivity(intent);
                    return;
                }

                if (confirma)
                    AbrirChamado(false);
                else
                    AberturaChamadoAndamento = false;
            }
            catch (Exception)
            {
                AberturaChamadoAndamento = false;
            }

        }

        /// <summary>
        /// Builds a request from the logged-in user's data, adds the position and resolved city,
        /// and posts it, retrying on failure. Success means a response with a non-empty IdSSO.
        /// AbreDireto marks the automatic path after a severe impact: there every failure, and also
        /// an immediate success, ends in a direct call to 192. The manual path instead shows
        /// dialogs that offer to dial.
        /// </summary>
        public async Task AbrirChamado(bool AbreDireto = false)
        {
            try
            {
                using (UserDialogs.Instance.Loading("Aguarde..."))
                {
                    _atendimento = new Atendimento.Model.Atendimento()
                    {
                        DtAberturaAtendimento = DateTime.Now,
                        IdAtendimentoStatus = Atendimento.Model.Enum.Enuns.EnumAtendimentoStatus.ABERTO,
                        IdPaciente = Configuracoes.Usuario.Id,
                        NmCidade = Configuracoes.Usuario.NmCidade,
                        NmSolicitante = Configuracoes.Usuario.Nome,
                        ReferenciaComplemento = Configuracoes.Usuario.ReferenciaComplemento,
                        NrTelefoneSolicitante = Configuracoes.Usuario.DDD + Configuracoes.Usuario.Telefone,
                    };

                    if (AbreDireto)
                        _atendimento.QueixaPrimaria = "*URGENTE* CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA FORTE COLISÃO.(25G+)";
                    else
                        _atendimento.QueixaPrimaria = "CHAMADO ABERTO AUTOMATICAMENTE DEVIDO UMA POSSÍVEL COLISÃO.";

                    // Takes a fresh fix with a 10 s timeout when geolocation is enabled. It falls
                    // back to the last known fix if that throws or if geolocation is disabled.
                    Position position = null;
                    var locator = CrossGeolocator.Current;
                    if (locator.IsGeolocationEnabled)
                    {
                        int testeException = 0;
                        try
                        {
                            position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                        }
                        catch (Exception ex)
                        {
                            testeException = 1;
                        }

                        if (testeException == 1)
                            position = await locator.GetLastKnownLocationAsync();
                    }
                    else
                    {
                        position = await locator.GetLastKnownLocationAsync();
                    }


                    // Without any position the request is only logged and abandoned; on the
                    // automatic path 192 is called instead.
                    if (position == null)
                    {
                        await Mobile.SAL.apiUsuario.LogUtilizacao(Configuracoes.Usuario.Id, Configuracoes.Versao, Device.RuntimePlatform + " - Atendimento não concluido(Localização não habilitada)");
                        if (AbreDireto)
                            LigaSAMU();
                        return;
                    }
                    // The city comes from a reverse lookup; BuscarLocalizacaoAtual returns null on
                    // any failure.
                    _atendimento.Cidade = await BuscarLocalizacaoAtual(position);
                    _atendimento.IdCidade = _atendimento.Cidade?.Id;
                    _atendimento.IdCliente = (int)_atendimento.Cidade?.IdCliente;
                    _atendimento.Lat = position.Latitude;
                    _atendimento.Lng = position.Longitude;


                    var result = await Mobile.SAL.apiAtendimento.Post(_atendimento);

                    // On a null response, it retries up to three times, 2 s apart. If a retry
                    // returns a reply without IdSSO, up to three more retries follow, 5 s apart.
                    // After those, the automatic path calls 192 and the manual path offers to;
                    // declining continues the outer loop. Example: null, null, then a reply
                    // without IdSSO runs three 5 s retries inside the third outer attempt.
                    if (result == null)
                    {
                        for (int contador = 1; contador <= 3; contador++)
                        {
                            await Task.Delay(2000);
                            UserDialogs.Instance.ShowLoading("Tentativa " + contador + " de 3.");
                            result = await Mobile.SAL.apiAtendimento.Post(_atendimento);
                            UserDialogs.Instance.HideLoading();

                            if (!string.IsNullOrEmpty(result?.IdSSO))
                            {
                                await AtendimentoAbertoComSucesso(result);
                                return;
                            }

                            if (result != null)
                            {
                                for (int contador2 = 1; contador2 <= 3; contador2++)
                                {
                                    await Task.Delay(5000);
                                    UserDialogs.Instance.ShowLoading("Tentativa " + contador2 + " de 3.");
                                    result = await Mobile.SAL.apiAtendimento.Post(_atendimento);
                                    UserDialogs.Instance.HideLoading();

                                    if (!string.IsNullOrEmpty(result?.IdSSO))
                                    {
                                        await AtendimentoAbertoComSucesso(result);
                                        return;
                                    }
                                }

                                if (AbreDireto)
                                {
                                    LigaSAMU();
                                    return;
                                }
                                else
                                {
                                    if (await UserDialogs.Instance.ConfirmAsync("Não foi possível confirmar o atendimento! Falha de conexão ou serviço indisponível, ligue para o SAMU 192 para solicitar o atendimento.", "Atenção!", "Discar 192"))
                                    {
                                        LigaSAMU();
                                        return;
                                    }
                                }
                            }
                        }

                        // Every outer retry ended without an IdSSO.
                        if (AbreDireto)
                        {
                            LigaSAMU();
                            return;
                        }
                        else
                        {
                            if (await UserDialogs.Instance.ConfirmAsync("Não foi possível abrir o atendimento! Falha de conexão ou serviço indisponível, ligue para o SAMU 192 para solicitar o atendimento.", "Atenção!", "Discar 192"))
                            {
                                LigaSAMU();
                                return;
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(result.IdSSO))
                    {
                        for (int contador = 1; contador <= 3; contador++)
                        {
                            await Task.Delay(5000);
                            UserDialogs.Instance.ShowLoading("Tentativa " + contador + " de 3.");
                            result = await Mobile.SAL.apiAtendimento.Post(_atendimento);
                            UserDialogs.Instance.HideLoading();

                            if (!string.IsNullOrEmpty(result?.IdSSO))
                            {
                                await AtendimentoAbertoComSucesso(result);
                                return;
                            }
                        }

                        if (AbreDireto)
                        {
                            LigaSAMU();
                            return;
                        }
                        else
                        {
                            if (await UserDialogs.Instance.ConfirmAsync("Não foi possível confirmar o atendimento! Falha de conexão ou serviço indisponível, ligue para o SAMU 192 para solicitar o atendimento.", "Atenção!", "Discar 192"))
                            {
                                LigaSAMU();
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (AbreDireto)
                        {
                            LigaSAMU();
                            return;
                        }
                        else
                        {
                            await AtendimentoAbertoComSucesso(result);
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the flow above lands here. The automatic path calls 192; the
                // manual path offers the call only while the app has focus.
                if (AbreDireto)
                {
                    LigaSAMU();
                    return;
                }
                else
                {
                    if (!AppLostFocus)
                    {
                        if (await UserDialogs.Instance.ConfirmAsync("Não foi possível abrir o atendimento! Falha de conexão ou serviço indisponível, ligue para o SAMU 192 para solicitar o atendimento.", "Atenção!", "Discar 192"))
                        {
                            LigaSAMU();
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, so a later impact can trigger a new request.
                AberturaChamadoAndamento = false;
            }
        }

        /// <summary>
        /// Reverse-geocodes the position to a city name and UF, then looks up the matching Cidade
        /// on the server. Returns null on any exception.
        /// </summary>
        public async Task<Atendimento.Model.Cidade> BuscarLocalizacaoAtual(Position position)
        {
            try
            {
                var endereco = await Mobile.SAL.apiEndereco.GetEnderecoLatLng(position.Latitude, position.Longitude);
                var cidade = new Cidade()
                {
                    NmCidade = endereco.NmCidade,
                    Estado = new Atendimento.Model.Estado() { UF = endereco.UF }
                };

                return await Mobile.SAL.apiAtendimento.GetCidade(cidade);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Picks title and message by StatusApi. DUPLICADO means the user already has an open
        /// request, EM_ANDAMENTO means the patient has one, and any other value is a new request.
        /// Each dialog shows the formatted number and offers to dial 192.
        /// </summary>
        private async Task AtendimentoAbertoComSucesso(Atendimento.Model.Atendimento result)
        {
            
            var titulo ="Solicitação aberta com sucesso!";
            var mensagem = "Para prosseguir com o atendimento ligue para o SAMU 192 e informe o Nº " + FormatarIdSSO(result.IdSSO) + ".";
            if (result.StatusApi == Atendimento.Model.Enum.Enuns.EnumAtendimentoStatusApi.DUPLICADO)
            {
                titulo = "Atendimento em andamento!";
                mensagem = "Já existe um atendimento em andamento Nº " + FormatarIdSSO(result.IdSSO) + " aberto pelo seu usuário. Verifique a lista de atendimentos ou disque 192 para mais informações.";
            }
            else if (result.StatusApi == Atendimento.Model.Enum.Enuns.EnumAtendimentoStatusApi.EM_ANDAMENTO)
            {
                titulo = "Atendimento em andamento!";
                mensagem = "Já existe um atendimento aberto para o paciente informado. Entre em contato com o SAMU 192 e informe o Nº " + FormatarIdSSO(result.IdSSO) + " para mais informações.";
            }

            try
            {
                if (await UserDialogs.Instance.ConfirmAsync(mensagem, titulo, "Discar 192"))
                {
                    LigaSAMU();
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão, tente novamente mais tarde!", 2000);
            }
            
        }

        /// <summary>
        /// Inserts a space before each group of three characters counted from the right, so 1234567
        /// becomes 1 234 567. A length that is a multiple of three also gains a leading space:
        /// 123456 becomes a space followed by 123 456.
        /// </summary>
        private string FormatarIdSSO(string idSSO)
        {
            return System.Text.RegularExpressions.Regex.Replace(idSSO, ".{3}", " $0", System.Text.RegularExpressions.RegexOptions.RightToLeft);
        }

        /// <summary>
        /// Keeps the latest fix and writes its speed to the service. The provider name only labels
        /// the initial empty Location, since Monitoramento registers this listener with the GPS
        /// provider.
        /// </summary>
        public class LocationListener : Java.Lang.Object, ILocationListener
        {
            public Location mLastlocation;
            ServicoMonitoramento _service;
            public LocationListener(string provider, ServicoMonitoramento service)
            {
                _service = service;
                mLastlocation = new Location(provider);
            }

            public void OnLocationChanged(Location location)
            {
                mLastlocation.Set(location);

                // Converts m/s to km/h: 10 m/s × 3600 / 1000 = 36 km/h.
                _service.mVelocidadeMedia = ((location.Speed * 3600) / 1000);
            }
            public void OnProviderDisabled(string provider)
            {


            }
            public void OnProviderEnabled(string provider)
            {

            }
            public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
            {

            }
        }




        public class AccelerometerListener : Handler, ISensorEventListener
        {
            /// <summary>
            /// Highest g-force seen by this listener instance. Each start creates a new listener,
            /// so it begins again at 0.
            /// </summary>
            double maiorGforce = 0;
            Notification.Builder _notification;
            ServicoMonitoramento _service;


            public AccelerometerListener(Notification.Builder notification, ServicoMonitoramento service)
            {
                _notification = notification;
                _service = service;
            }
            
            public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
            {
            }

            public void OnSensorChanged(SensorEvent e)
            {
                // Magnitude of the acceleration vector in units of standard gravity. At rest,
                // gravity alone gives about 9.81 / 9.807 ≈ 1 g, so 25 g needs roughly 245 m/s².
                double gForce = System.Math.Sqrt((e.Values[0] * e.Values[0]) + (e.Values[1] * e.Values[1]) + (e.Values[2] * e.Values[2])) / 9.807;

                if (gForce > maiorGforce)
                {
                    maiorGforce = gForce;
                }

                // Severe impact. With internet, the request opens without asking unless one is
                // already in progress. Without internet, 192 is called directly whatever
                // AberturaChamadoAndamento holds.
                if (gForce > 25)
                {
                    //ControlAudio de maneira forçada, para melhorar a qualidade do áudio de envio.
                    var audioManager = (AudioManager)_service.GetSystemService(Context.AudioService);
                    audioManager.Mode = Mode.InCall;
                    audioManager.SpeakerphoneOn = true;

                    //Fim do controle.

                    if (_service.IsInternetAvailable())
                    {
                        if (!_service.AberturaChamadoAndamento)
                        {
                            _service.AberturaChamadoAndamento = true;
                            _service.AbrirChamado(true);
                        }
                    }
                    else
                    {
                        _service.LigaSAMU();
                        return;
                    }
                }
                else if((gForce > 5 && gForce < 25) && (!_service.AberturaChamadoAndamento))
                {
                    _service.AberturaChamadoAndamento = true;

                    if (_service.IsInternetAvailable())
                    {
                        _service.ConfirmarChamado();
                    }
                    else
                    {
                        _service.AberturaChamadoAndamento = false;
                        if (!_service.LigacaoAndamento)
                            _service.ConfirmarLigacao();
                    }
                        
                }
            }
        }
    }


}
