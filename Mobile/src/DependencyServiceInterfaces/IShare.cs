/*
 * Contract for platform code that shares a subject, message, link and image bytes.
 */
namespace Mobile.DependencyServiceInterfaces
{
    public interface IShare
    {
        void Share(string subject, string message, string url, byte[] image);
    }
}
