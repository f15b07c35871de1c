/*
 * Android supplier of named color values as hex strings. Each call builds and returns a new
 * dictionary, so a caller may change it without affecting later calls.
 */
using System.Collections.Generic;
using Mobile.DependencyServiceInterfaces;
namespace Mobile.Droid.DependencyServiceImplementation
{
    public class CustomParametersImplementation : ICustomParameters
    {
        public Dictionary<string, string> GetCustomParameters()
        {
            var dictionary = new Dictionary<string, string>();
            dictionary.Add("backgroundColor", "#ffffff");
            dictionary.Add("barbackgroundColor", "#f0f0f0");
            dictionary.Add("loginLabelColor", "#999999");
            dictionary.Add("labelColor", "#747474");
            dictionary.Add("textColor", "#929292");
            return dictionary;
        }
    }
}
