/*
 * Holds basketball category names and an empty metric list, which Sports returns for basketball.
 */
using System.Collections.Generic;

namespace jalraDex
{
    public static class Basketball
    {
        public const string Offense = "offense";
        public const string Defense = "defense";

        public static List<Metric> CreateMetrics()
        {
            return new List<Metric>();
        }
    }
}
