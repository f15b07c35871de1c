/*
 * Extends any non-generic sequence with IndexOf, which gives the zero-based position of an object.
 */
using System.Collections.Generic;
using Atendimento.Model;

namespace Mobile.Helpers
{
    public static class EnumerableExtensions
    {
        public static int IndexOf(this System.Collections.IEnumerable self, object obj)
        {
            var enumerator = self.GetEnumerator();
            int i = 0;
            while (enumerator.MoveNext())
            {
                // This compares references, so two separately boxed equal numbers never match and
                // the method returns -1.
                if (enumerator.Current == obj)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

    }
}
