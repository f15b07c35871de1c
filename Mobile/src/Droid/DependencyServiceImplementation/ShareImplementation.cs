/*
 * Shares content on Android by building a send intent and opening the system chooser. Image bytes,
 * when given, are written to share.png in the public Downloads directory and attached as a PNG
 * stream; otherwise the intent is plain text.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Mobile.DependencyServiceInterfaces;

namespace Mobile.Droid.DependencyServiceImplementation
{
    public class ShareImplementation : Activity, IShare
    {
        public void Share(string subject, string message, string url, byte[] image)
        {
            // Any exception from writing the file or starting the chooser is caught and dropped,
            // so the caller gets no error.
            try
            {
                var intent = new Intent(Intent.ActionSend);
                string messageText;

                if (image != null)
                {
                    var localFile = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "share.png");
                    System.IO.File.WriteAllBytes(localFile.ToString(), image);

                    intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(localFile));
                    intent.SetType("image/png");
                }
                else
                {
                    intent.SetType("text/plain");
                }

                // Subject, message and the optional link are joined with blank lines, e.g. "Hi",
                // "Body" and no url give "Hi\r\n\r\nBody".
                messageText = subject + "\r\n\r\n" + message;
                if (!string.IsNullOrEmpty(url))
                {
                    messageText += "\r\n\r\n" + url;
                }
                intent.PutExtra(Intent.ExtraText, messageText);
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "Share"));
            }
            catch (System.Exception)
            {
            }
        }
    }
}
