// Stand-in for Acr.UserDialogs (not served here): loading, toasts, errors and successes, alerts,
// confirms and action sheets appear on the phone stand-in's screen and wait for its user's answer.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Stubs;

namespace Acr.UserDialogs
{
    public enum MaskType { None, Clear, Black, Gradient }

    public interface IProgressDialog : IDisposable { }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowError(string message, int timeoutMillis = 2000);
        void ShowSuccess(string message, int timeoutMillis = 2000);
        IDisposable Toast(string message, TimeSpan? dismissTimer = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new DialogosNaTela();

        /// <summary>
        /// The body is empty in this stub. The real Init ties the dialogs to the activity, while
        /// here Instance works without it.
        /// </summary>
        public static void Init(Android.App.Activity activity) { }

        class Carregamento : IProgressDialog
        {
            public void Dispose() => Aparelho.Carregando = null;
        }

        class Nada : IDisposable { public void Dispose() { } }

        class DialogosNaTela : IUserDialogs
        {
            public void ShowLoading(string title = null, MaskType? maskType = null) => Aparelho.Carregando = title ?? "";
            public void HideLoading() => Aparelho.Carregando = null;

            public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
            {
                if (show) ShowLoading(title ?? "Loading");
                return new Carregamento();
            }

            public void ShowError(string message, int timeoutMillis = 2000) => Aparelho.Toast("erro: " + message);
            public void ShowSuccess(string message, int timeoutMillis = 2000) => Aparelho.Toast("sucesso: " + message);

            /// <summary>
            /// dismissTimer is ignored, and Dispose on the returned object does nothing, so the
            /// toast cannot be closed early as with the real library.
            /// </summary>
            public IDisposable Toast(string message, TimeSpan? dismissTimer = null)
            {
                Aparelho.Toast(message);
                return new Nada();
            }

            static Task<string> Perguntar(string titulo, string mensagem, params string[] botoes)
            {
                var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                var contexto = SynchronizationContext.Current;
                Aparelho.MostrarDialogo(new Dialogo
                {
                    Titulo = titulo,
                    Mensagem = mensagem,
                    Botoes = botoes.Where(b => !string.IsNullOrEmpty(b)).ToList(),
                    Responder = r => tcs.SetResult(r)
                });
                return tcs.Task;
            }

            /// <summary>
            /// The cancel tokens passed to these methods are never used, so a dialog stays until it
            /// is answered.
            /// </summary>
            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
                Perguntar(title, message, okText ?? "Ok");

            public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            {
                okText = okText ?? "Ok";
                return await Perguntar(title, message, okText, cancelText ?? "Cancel") == okText;
            }

            public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null) =>
                ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText, cancelToken);

            public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons) =>
                Perguntar(title, "", buttons.Concat(new[] { destructive, cancel }).ToArray());
        }
    }
}
