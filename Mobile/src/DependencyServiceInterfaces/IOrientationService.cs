/*
 * Contract for platform code that forces landscape or portrait orientation, or resets it.
 */
namespace Mobile.DependencyServiceInterfaces
{
    public interface IOrientationService
    {
        void Reset();
        void Landscape();
        void Portrait();
    }
}
