/*
 * A popup for choosing a height in whole inches through two wheels, feet and inches, with an OK
 * button. Set MaxFeet and optionally Height, then call Init to fill the wheels; Show anchors the
 * popup to a view. SelectValue splits a height into wheel positions, and OnOkTapped joins the
 * wheels back into inches and passes the total to Selected; closing the popup raises Cancelled.
 * selectedHeight holds the last value that was set or confirmed.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using SF_Picker = Syncfusion.SfPicker.XForms;
using TorvoVik.Utils;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Container;

namespace TorvoVik.UI.Control.Picker {
	public class DXHeightPicker {

		//============================================================================
		// member data

		private const int DefaultMaxFeet = 99;
		private readonly DXGridLayout layout;
		private readonly DXButton okBtn;
		private readonly DXPopup popup;
		private readonly SF_Picker.SfPicker picker;
		private readonly ObservableCollection<Object> columns;
		private readonly ObservableCollection<Object> feetList;
		private readonly ObservableCollection<Object> inchesList;
		private int selectedHeight;

		//============================================================================
		// construction

		public DXHeightPicker() {
			this.MaxFeet = DefaultMaxFeet;
			this.columns = new ObservableCollection<object>();
			this.feetList = new ObservableCollection<Object>();
			this.inchesList = new ObservableCollection<Object>();

			this.layout = new DXGridLayout {
				BackgroundColor = DXStyle.Light2,
				Padding = 0,
				RowSpacing = 0
			};

			this.picker = new SF_Picker.SfPicker {
				PickerMode = SF_Picker.PickerMode.Default,
				PickerWidth = 200,
				PickerHeight = 200,
				ShowHeader = false,
				ShowFooter = false,
				EnableLooping = false,
				SelectedItemTextColor = DXStyle.Dark1,
				SelectedItemFontFamily = "Roboto",
				SelectedItemFontAttribute = FontAttributes.Bold,
				SelectedItemFontSize = 17,
				UnSelectedItemTextColor = DXStyle.Dark1,
				UnSelectedItemFontFamily = "Roboto",
				UnSelectedItemFontAttribute = FontAttributes.None,
				UnSelectedItemFontSize = 17,
				ColumnHeaderText = new ObservableCollection<string> { DXString.Get("units.feet"), DXString.Get("units.inch") },
				ColumnHeaderBackgroundColor = DXStyle.Light1,
				ColumnHeaderTextColor = DXStyle.Dark1,
				ColumnHeaderFontSize = 17,
				ColumnHeaderFontFamily = "Roboto",
				ShowColumnHeader = true
			};

			this.okBtn = new DXButton {
				Resource = "alert.ok", 
				Type = DXButton.ButtonType.Action,
				ButtonTapped = OnOkTapped
			};

			// The two fixed rows, 275 for the picker and 55 for the button, add up to the popup's
			// ViewHeight of 330.
			layout.AddFixedRow(275);
			layout.Add(picker, 0, 0);
			layout.AddFixedRow(55);
			layout.Add(okBtn, 0, 1);

			popup = new DXPopup(layout) { IsModal = false, ViewWidth = 200, ViewHeight = 330, PopupClosed = OnPopupClosed };
		}

		//============================================================================
		// methods

		public Action<int> Selected { get; set; }
		public Action Cancelled { get; set; }

		// setting value before can select a default position
		public int Height {
			get => selectedHeight;
			// Assigning picks the matching feet and inches; a value set before Init shows once Init
			// has built the wheels.
			set => SelectValue(value);
		}

		// building fails as constants are not recognized in designer
		public int MaxFeet { get; set; }

		public void Init() {
			// Feet run from 0 to MaxFeet inclusive, so the default of 99 gives 100 entries, and
			// inches run from 0 to one less than InchesPerFoot. Init appends to these lists and
			// reads MaxFeet only here, so call it once, after MaxFeet is set.
			for (int i = 0; i <= MaxFeet; i++) feetList.Add(i);
			for (int i = 0; i < DXUnits.InchesPerFoot; i++) inchesList.Add(i);

			columns.Add(feetList);
			columns.Add(inchesList);
			picker.ItemsSource = columns;
			// The wheels start at Height (0 when unset), so OK without a move reads them.
			SelectValue(selectedHeight);
		}

		// setup feet and inches for value
		private void SelectValue(int height) {
			this.selectedHeight = height;
			// Integer division and remainder split the total; if InchesPerFoot is 12, a height of
			// 70 gives 5 feet and 10 inches.
			int feet = (height / DXUnits.InchesPerFoot);
			int inches = (height % DXUnits.InchesPerFoot);
			this.picker.SelectedItem = new ObservableCollection<Object> { feet, inches };
		}

		// show as dropdown and direction as specified on attach view
		public void Show(View view) { popup.ShowFromView(view); }

		//============================================================================
		// event processing

		private void OnOkTapped() { 
			this.popup.Hide();	
			var list = picker.SelectedItem as ObservableCollection<Object>;
			// The selected item holds the feet and inch values as boxed ints, feet first, in the
			// same shape SelectValue writes. If InchesPerFoot is 12, 5 and 10 recombine to 70.
			int feet = (int) list[0];
			int inches = (int) list[1];
			this.selectedHeight = (feet * DXUnits.InchesPerFoot) + inches;
			this.Selected?.Invoke(this.selectedHeight);
		}

		private void OnPopupClosed() { this.Cancelled?.Invoke(); }
	}
}
