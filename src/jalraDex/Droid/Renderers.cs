// Registers the Android renderers and platform services with Xamarin.Forms, as an Android app project does.
using TorvoVik.Droid.UI.Container;
using TorvoVik.Droid.UI.Control;
using TorvoVik.Droid.UI.Form.Control;
using TorvoVik.Droid.Utils;
using TorvoVik.Droid.Video;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Picker;
using TorvoVik.UI.Form.Control;
using TorvoVik.Video;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(DXFrame), typeof(DXFrame_Droid))]
[assembly: ExportRenderer(typeof(DXLabel), typeof(DXLabel_Droid))]
[assembly: ExportRenderer(typeof(DXSelector_Control), typeof(DXSelector_Control_Droid))]
[assembly: ExportRenderer(typeof(DXDatePicker), typeof(DXDatePicker_Droid))]
[assembly: ExportRenderer(typeof(DXTimePicker), typeof(DXTimePicker_Droid))]
[assembly: ExportRenderer(typeof(DXStepper_Control), typeof(DXStepper_Control_Droid))]
[assembly: ExportRenderer(typeof(DXTextArea_Control), typeof(DXTextArea_Control_Droid))]
[assembly: ExportRenderer(typeof(DXTextField_Control), typeof(DXTextField_Control_Droid))]
[assembly: ExportRenderer(typeof(DXVideoPlayer), typeof(DXVideoPlayer_Droid))]

[assembly: Dependency(typeof(DXDeviceInterface_Droid))]
[assembly: Dependency(typeof(DXVideoPicker_Droid))]
