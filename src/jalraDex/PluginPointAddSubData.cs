/*
 * Row data for add/subtract point stats: subtraction and addition tallies, a count and a running
 * total.
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginPointAddSubData : PluginData
    {
        public float Subs { get; set; }
        public float Adds { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
