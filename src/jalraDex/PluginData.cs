/*
 * Holds one grid row. PluginGrid sets Player and Label for each player, and its name column binds
 * to Label.
 */
using TorvoVik;
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginData
    {
        public Player Player { get; set; }
        public string Label { get; set; }

        public PluginData()
        {
        }
    }
}
