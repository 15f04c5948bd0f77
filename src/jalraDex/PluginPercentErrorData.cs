using System.Linq.Expressions;
using Xamarin.Forms;

namespace jalraDex
{
    // Used to sort the grid in PluginPercentErrorGrid.cs
    public class PluginPercentErrorData : PluginData
    {
        public float Attempts { get; set; }
        public float Errors { get; set; }
        public float Count { get; set; }
        public float Percent { get; set; }
    }
}
