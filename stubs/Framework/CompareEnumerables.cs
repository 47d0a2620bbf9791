// Stand-in of the host: helpers of the host's foundation library for comparing sequences.
namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    using System;
    using System.Collections.Generic;

    public static class CompareEnumerables
    {
        /// <summary>
        /// True when the sequence has at least count elements; it is read only that far.
        /// </summary>
        public static bool HasAtLeastCountValues<T>(IEnumerable<T> values, int count)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            if (count <= 0)
            {
                return true;
            }

            int seen = 0;
            foreach (T value in values)
            {
                seen++;
                if (seen >= count)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
