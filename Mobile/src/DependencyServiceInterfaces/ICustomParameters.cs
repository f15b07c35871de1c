/*
 * Contract through which platform code supplies named string values as key-value pairs.
 */
using System.Collections.Generic;


namespace Mobile.DependencyServiceInterfaces
{
    public interface ICustomParameters
    {
        Dictionary<string, string> GetCustomParameters();
    }
}
