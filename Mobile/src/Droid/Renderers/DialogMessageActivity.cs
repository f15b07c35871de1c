/*
 * Activity that shows a yes/no dialog for the monitoring service, using the message passed in its
 * starting intent. It reaches the shared monitoring service through the MainActivity held in the
 * Xamarin.Forms context. Either answer clears the service's AberturaChamadoAndamento flag and ends
 * the task; the yes answer first awaits AbrirChamado(false).
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Mobile.Droid.Services;

namespace Mobile.Droid.Renderers
{
    [Activity(Label = "Serviço de Monitoramento", Theme = "@style/MyTheme")]
    public class DialogMessageActivity : Activity
    {
        private ServicoMonitoramento servicoMonitoramento;
        MainActivity mainActivity;
        AlertDialog.Builder builder;
        Dialog dialog;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The starting intent must carry a "mensagem" extra; without it msg is null and the
            // ToString call below throws.
            var msg = Intent.GetSerializableExtra("mensagem"); //recebe a mensagem passada pelo Intent 

            mainActivity = (MainActivity)Xamarin.Forms.Forms.Context;
            servicoMonitoramento = mainActivity.aplicativo.servicoMonitoramento;            

            displayAlert(msg.ToString()); //Exibe o alert
        }

        //Cria um AlertDialog solicitando a abertura de chamado
        public void displayAlert(string msg)
        {
            builder = new AlertDialog.Builder(this);
            builder.SetMessage(msg).SetTitle("Monitoramento");
            builder.SetPositiveButton("Sim", async delegate
            {
                await servicoMonitoramento.AbrirChamado(false);
                // The flag is cleared only after AbrirChamado has finished.
                servicoMonitoramento.AberturaChamadoAndamento = false;
                FinishAndRemoveTask();
            });
            builder.SetNegativeButton("Não", delegate
            {
                servicoMonitoramento.AberturaChamadoAndamento = false;
                FinishAndRemoveTask();
            });
            dialog = builder.Create();
            dialog.Show();
        }
        
    }
}
