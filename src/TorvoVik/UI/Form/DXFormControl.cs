/*
 * Abstract base for form fields that lays out a title row, a subclass's control row, an underline
 * row and a hint row on a grid, with a 26-wide help column beside them. Subclasses supply value,
 * validation and placeholder logic and call AddControlRow. They report focus, edits and completion
 * through OnFocus, OnUnfocus, OnChange and OnDone, which drive UpdateState and SetState to
 * recolour the title, line and hint. Edits reach listeners through ControlChanged when it is set,
 * otherwise as a MessagingCenter message. With custom set, none of this layout is built.
 */
using System;
using System.Collections.Generic;

using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;

namespace TorvoVik.UI.Form {
	public abstract class DXFormControl : DXGridLayout {
		public const double DefaultControlHt = 36;
		public const double DisabledOpacity = .5;

		public Action ControlChanged { get; set; }
		public string Key { get; set; }
		public double LeftMargin => DXDevice.IsIOS ? -5 : 0;
		/// <summary>
		/// Zero without a clear button; with one, 15 on iOS phones and 27 elsewhere.
		/// </summary>
		public double RightMargin => HasClear ? DXDevice.IsIOS ? DXDevice.IsTablet ? 27 : 15 : 27 : 0;

		public virtual bool IsRequired { get => required; set => SetRequired(value); }
		public bool IsDisabled { get => disabled; set => SetDisabled(value); }
		public bool IsReadOnly { set => SetReadOnly(value); }
		public bool IsNormal => state == ControlState.Normal;
		public bool IsSettings { get; set; }
		public bool HasChanges { get; set; }

		public string Title {
			get => title;
			set => SetTitle(DXString.Get(value));
		}
		public string TitleRaw { set => SetTitle(value); }
		public string Help {
			set {
				help = value;
				helpBtn.IsVisible = !string.IsNullOrEmpty(value);
			}
		}
		public HintType Hint { set => SetHintType(value); }
		public double HelpWd { get; set; }
		public double HelpHt { get; set; }
		public bool HasClear { get; set; }

		public enum ControlState {
			Normal,
			Focused,
			Error
		}

		private readonly DXLabel titleLbl;
		private readonly DXIconButton helpBtn;
		private readonly DXLine line;
		protected DXIconButton clearBtn;
		protected readonly DXLabel hintLbl;

		private readonly bool custom;
		private bool required, disabled;
		private string title, help;
		private ControlState state;
		private HintType hintType;

		protected DXFormControl(bool custom = false) {
			this.custom = custom;
			bool iphone = DXDevice.IsIOS;

			if (!custom) {
				HeightRequest = 65;
				Padding = 0;
				RowSpacing = 0;
				ColumnSpacing = 10;

				AddStarColumn();
				AddFixedColumn(26);

				titleLbl = new DXLabel {
					FontResource = DXLabel.FontType.Roboto,
					FontSize = 12
				};
				// The rows added here are title, line and hint. The line and hint are placed at
				// indexes 2 and 3 because AddControlRow later inserts the control row at index 1,
				// which shifts those rows into place.
				AddFixedRow(iphone ? 15 : 19);
				Add(titleLbl, 0, 0);

				// Created here but placed only by AddButtons; it is sticky, so its tapped look is
				// not reset after the tap.
				helpBtn = new DXIconButton {
					Resource = DXDevice.IsTablet ? "help" : "help_mobile",
					IconColor = DXStyle.Dark4,
					Size = 26,
					Horizontal = LayoutOptions.Center,
					Vertical = LayoutOptions.Center,
					IsSticky = true,
					ButtonTapped = OnHelpTapped
				};

				line = new DXLine {
					WidthRequest = 500,
					Horizontal = LayoutOptions.Start
				};
				AddFixedRow(2);
				Add(line, 0, 2);

				hintLbl = new DXLabel {
					Margin = new Thickness(0, 3, 0, 0),
					FontResource = DXLabel.FontType.Roboto,
					FontSize = 12,
				};
				AddFixedRow(iphone ? 15 : 19);
				Add(hintLbl, 0, 3);

				HasClear = false;
				HasChanges = false;
				Hint = HintType.None;
			}
		}

		public abstract void Init();
		public abstract object GetObject();
		public void SetTitle(string value, bool collapse=true) {
			// A null title removes the label and, by default, the first row, so a control added
			// with hasTitle false can take row 0.
			if (value == null) {
				title = null;
				Remove(titleLbl);
				if (collapse) {
					RowDefinitions.RemoveAt(0);
				}
			} else {
				title = value;
			}
			titleLbl.Text = title;
			// A required field keeps its asterisk under a new title.
			SetRequired(required);
		}

		public abstract void SetPlaceholder(bool focused);
		public abstract bool HasValue();
		public abstract bool IsValid();

		protected void AddControlRow(View view, double height=DefaultControlHt, bool hasTitle=true) {
			if (hasTitle) {
				var rowDef = new RowDefinition {
					Height = height > 0 ? new GridLength(height) : GridLength.Auto
				};
				RowDefinitions.Insert(1, rowDef);
				Add(view, 0, 1);
				AddButtons(1);
			} else {
				Add(view, 0, 0);
				AddButtons(0);
			}
		}

		private void AddButtons(int row) {
			// HasClear must be set before AddControlRow, because clearBtn is created only here; it
			// shares the control's cell, aligned to its end.
			if (HasClear) {
				clearBtn = new DXIconButton {
					IsVisible = false,
					Resource = "cancel",
					IconColor = DXStyle.Light1,
					Size = 24,
					Margin = 0,
					Padding = 0,
					Horizontal = LayoutOptions.End,
					Vertical = LayoutOptions.Center,
					IsSticky = false,
					ButtonTapped = OnClearTapped
				};
				Add(clearBtn, 0, row);
			}
			if (HasHelp) {
				Add(helpBtn, 1, row);
			} else {
				// Without help, the help column is removed so the control spans the full width.
				ColumnDefinitions.RemoveAt(1);
			}
		}

		public virtual void SetColor(Color color) {
			BackgroundColor = color;
		}

		protected virtual void SetRequired(bool required) {
			this.required = required;
			if (!string.IsNullOrEmpty(title)) {
				titleLbl.Text = title;
				if (required) {
					titleLbl.Text += " " + DXString.Get("form.asterisk");
				}
			}
		}
		public virtual void SetDisabled(bool disabled) {
			this.disabled = disabled;
			IsEnabled = !disabled;
			double opacity = disabled ? DisabledOpacity : 1;
			// Only parts currently shown are faded. SetState hides the title and hint with opacity
			// 0, and they stay hidden.
			if (titleLbl.Opacity > 0) {
				titleLbl.Opacity = opacity;
			}
			if (hintLbl.Opacity > 0) {
				hintLbl.Opacity = opacity;
			}
			if (line.Opacity > 0) {
				line.Opacity = opacity;
			}
			if (helpBtn.Opacity > 0) {
				helpBtn.Opacity = opacity;
			}
		}
		private void SetReadOnly(bool readOnly) {
			// Passing false does nothing; it does not re-enable the control.
			if (readOnly) {
				IsDisabled = true;
				Opacity = DisabledOpacity;
			}
		}
		protected virtual void SetHintType(HintType type) {
			hintType = type;
			// Only Required writes hint text, filled in with the current title; other types keep
			// the existing text.
			if (type == HintType.Required) {
				hintLbl.Text = DXString.Get("form.hint.required", Title, null, null);
			}
		}
		public void LoseFocus() {
			SetState(state == ControlState.Error ? ControlState.Error : ControlState.Normal);
		}
		public void UpdateState(bool focused) {
			// Invalid input gives Error whether or not the control is focused; valid input gives
			// Focused when focused and Normal otherwise.
			SetState(IsValid() ? focused ? ControlState.Focused : ControlState.Normal : ControlState.Error);
		}

		public void SetState(ControlState state) {
			this.state = state;

			Color color;
			double titleOpacity, hintOpacity;
			switch (state) {
				case ControlState.Focused:
					SetPlaceholder(true);
					color = DXStyle.Action;
					line.Thickness = 2;
					titleOpacity = 1;
					hintOpacity = 0;
					break;
				case ControlState.Error:
					SetPlaceholder(true);
					color = DXStyle.Negative;
					line.Thickness = 2;
					titleOpacity = 1;
					// In the error state the hint shows only when a hint type other than None is
					// set.
					hintOpacity = hintType == HintType.None ? 0 : 1;
					break;
				case ControlState.Normal:
				default:
					SetPlaceholder(false);
					color = DXStyle.Dark4;
					line.Thickness = 1;
					// When empty, the title is hidden; with a value it shows at full opacity, or
					// at 0.5 when disabled.
					titleOpacity = HasValue() ? IsDisabled ? DisabledOpacity : 1 : 0;
					hintOpacity = 0;
					break;
			}
			titleLbl.TextColor = color;
			line.Color = color;
			hintLbl.TextColor = color;
			titleLbl.Opacity = titleOpacity;
			hintLbl.Opacity = hintOpacity;
		}

		public virtual List<object> GetObjectList() { return null; }

		protected virtual void OnFocus() {
			if (HasClear) {
				// On focus, the clear button appears only for a non-empty, enabled control.
				clearBtn.IsVisible = HasValue() && !IsDisabled;
			}
			UpdateState(true);
			MessagingCenter.Send(this, "FormControl.Focused");
		}
		protected void OnUnfocus() {
			if (HasClear) {
				clearBtn.IsVisible = false;
			}
			UpdateState(false);
		}
		public virtual void OnChange(bool focused=true) {
			HasChanges = true;
			if (HasClear) {
				clearBtn.IsVisible = HasValue();
			}
			// Custom controls skip UpdateState, as they have no title, line or hint to recolour.
			if (!custom) {
				UpdateState(focused);
			}
			// A ControlChanged handler replaces the broadcast message rather than adding to it.
			if (ControlChanged == null) {
				MessagingCenter.Send(this, "FormControl.Changed");
			} else {
				ControlChanged();
			}
		}
		protected void OnDone() {
			UpdateState(false);
		}
		protected virtual void OnClearTapped() {
			clearBtn.IsVisible = false;
		}
		private void OnHelpTapped() {
			if (HasHelp) {
				DXTooltip.Show(helpBtn, help, HelpWd, HelpHt);
			}
		}

		public bool HasHelp => help != null;
	}
}
