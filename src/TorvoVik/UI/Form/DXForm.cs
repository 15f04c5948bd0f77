/*
 * Builds the shared data-entry form screen. DXForm owns a header, an optional image panel, two
 * DXFormControlList columns titled from the form.required and form.optional strings, and a
 * DXFormButtons footer, and arranges them in one of four layouts for tablet or phone orientation.
 * Mode is fixed at construction from whether data was given and from the read-only flag or global
 * lock. It drives the header lock icon, the footer buttons and the read-only state of each control
 * added. Controls report focus and changes through MessagingCenter, and the form answers by
 * unfocusing the others and recomputing whether Save is enabled. Subclasses read typed values back
 * by key and override the save, delete, cancel and custom-button hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Point = Xamarin.Forms.Point;
using StackLayout = TorvoVik.UI.Layout.DXStackLayout;
using StackOrientation = Xamarin.Forms.StackOrientation;
using Thickness = Xamarin.Forms.Thickness;
using View = Xamarin.Forms.View;

namespace TorvoVik.UI.Form {
    /// <summary>
    /// Base class for all forms
    /// </summary>
    public abstract class DXForm : DXContent {

        #region Constants

        /// <summary>
        /// Outer form padding; UpdateLayout combines it with the device safe-area insets.
        /// </summary>
        protected const double BasePadding = 15;

        #endregion

        #region Variables

        /// <summary>
        /// Holds controls added with primary true, the default for AddControl; SecondaryList takes
        /// the rest and is the default target of AddExtended.
        /// </summary>
        public DXFormControlList PrimaryList { get; private set; }
        public DXFormControlList SecondaryList { get; private set; }

        /// <summary>
        /// Only tested for null here: null makes Mode Create or CreateReadOnly, anything else makes
        /// it Edit or EditReadOnly.
        /// </summary>
        protected readonly object data;
        /// <summary>
        /// Used as a string-resource prefix (dataType + ".singular") for titles and alerts; its
        /// part before the first dot names the default image icon.
        /// </summary>
        protected readonly string dataType;

        protected readonly DXFormButtons buttons;

        /// <summary>
        /// Stays null when the form is built with hasImage false and SetDefaultIcon is never
        /// called; image and change checks guard for that.
        /// </summary>
        protected DXFormImage imagePanel;
        protected DXFormHeader header;
        
        /// <summary>
        /// Created only when IsMobile is set or the form is not scrollable; UpdateLayout tests it
        /// for null to decide whether to scroll the whole form or each list.
        /// </summary>
        protected readonly DXScroll scroll;

        /// <summary>
        /// Root grid inside the frame. Every layout override adds its rows, columns and children
        /// here, so it must be emptied before each rebuild.
        /// </summary>
        public DXGridLayout Layout { get; private set; }
        /// <summary>
        /// Replaced by a fresh grid on every mobile-landscape pass and placed inside scroll.
        /// </summary>
        public DXGridLayout LayoutL { get; private set; }
        /// <summary>
        /// Created together with scroll and refilled on each mobile-portrait pass.
        /// </summary>
        public DXStackLayout LayoutP { get; private set; }

        #endregion

        public ModeType Mode { get; private set; }
        /// <summary>
        /// Both follow Mode: Edit gives HasData only, EditReadOnly gives both, CreateReadOnly gives
        /// IsReadOnly only, and Create gives neither.
        /// </summary>
        public bool HasData => Mode == ModeType.Edit || Mode == ModeType.EditReadOnly;
        public bool IsReadOnly => Mode == ModeType.CreateReadOnly || Mode == ModeType.EditReadOnly;

        /// <summary>
        /// Null until CustomHeader is set to a non-null resource, and null again after it is set to
        /// null.
        /// </summary>
        protected DXIconButton CustomHeaderBtn => header.CustomBtn;

        protected string CustomHeader { set => header.SetCustom(value); }

        protected Color CustomHeaderColor { set => header.SetCustomColor(value); }

        public enum ModeType {
            Create,
            Edit,
            CreateReadOnly,
            EditReadOnly
        }
        
        #region Constructor

        /// <summary>
        /// Builds every part but places none of them; placement happens in the layout overrides.
        /// hasImage false creates no image panel. scrollable false gives the secondary list no
        /// scroll view of its own on tablets, and the form then uses the single outer scroll view.
        /// </summary>
        protected DXForm(object data, string dataType, bool readOnly = false, bool hasImage = true, bool scrollable = true) {
            this.data = data;
            this.dataType = dataType;
            Color = DXStyle.Dark1;
            
            DXFrame frame = new DXFrame {
                Color = DXStyle.Dark1,
                CornerRadius = 5,
                HasBackground = true
            };

            Layout = new DXGridLayout {
                BackgroundColor = DXStyle.Dark1,
                Padding = 0,
                IsClippedToBounds = true
            };

            // The lists and buttons below receive lock_, so a global lock hides save as the
            // readOnly argument does, besides setting Mode, the header lock icon and controls
            // added later through IsReadOnly.
            bool lock_ = readOnly || DXCard.GlobalLock;
            // Example: data present, readOnly false and the global lock off gives Edit; the same
            // with the global lock on gives EditReadOnly.
            Mode = data == null 
                ? lock_ ? ModeType.CreateReadOnly : ModeType.Create 
                : lock_ ? ModeType.EditReadOnly : ModeType.Edit;
            
            Layout.RowSpacing = 0;
            Layout.ColumnSpacing = 0;
            
            if (hasImage) {
                // For a sub-model type such as "team.player", the icon comes from the part before
                // the first dot, "team". A dot at position 0, or no dot, keeps the whole string.
                string dataIcon = dataType;
                int index = dataType.IndexOf('.');
                if (index > 0) { // sub-model
                    dataIcon = dataType.Substring(0, index);
                }
                SetDefaultIcon(dataIcon);
            }

            // Must come after Mode is assigned, because the header's constructor reads the form's
            // IsReadOnly to decide whether to add the lock button.
            header = new DXFormHeader(this) { CustomTapped = OnCustomHeaderTapped };
            PrimaryList = new DXFormControlList {
                Color = DXStyle.Light4,
                Title = DXString.Get("form.required"),
                IsReadOnly = lock_
            };
            // scrollable reaches only the secondary list, so the primary list still scrolls on its
            // own on tablets.
            SecondaryList = new DXFormControlList(scrollable) {
                Color = DXStyle.Light3,
                Title = DXString.Get("form.optional"),
                IsReadOnly = lock_,
            };

            // Delete is shown only in Edit mode, that is for existing data on an unlocked form.
            // When locked, Save is hidden and Cancel moves into its column.
            buttons = new DXFormButtons(lock_, Mode == ModeType.Edit) {
                DeleteTapped = OnDeleteTapped,
                SaveTapped = OnSaveTapped,
                CancelTapped = OnCancelTapped,
                CustomTapped = OnCustomFooterTapped
            };
            
            // Here all parts except the footer buttons go into one scroll view; tablets with
            // scrollable lists scroll each list on its own instead.
            if (DXDevice.IsMobile || !scrollable) {
                LayoutP = new StackLayout {
                    BackgroundColor = DXStyle.Light3,
                    Orientation = StackOrientation.Vertical,
                    Padding = 0,
                    Spacing = 0
                };
                scroll = new DXScroll {
                    BackgroundColor = DXStyle.Light2,
                    Padding = 0
                };
            }
            
            // Content is set once here; later layout passes only change the grid's children.
            frame.Content = Layout;
            Content = frame;

            // These subscriptions are removed only in Unsubscribe, which runs on save, delete
            // confirmation or cancel confirmation, and taken up again by Reset after a refused
            // save. A form closed any other way keeps receiving control messages.
            MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Focused", OnControlFocused);
            MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Changed", OnControlChanged);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Calls Init on every control currently held by either list; controls added after this
        /// call are not initialised by it.
        /// </summary>
        public virtual void Init() {
            PrimaryList.Init();
            SecondaryList.Init();
        }
        
        /// <summary>
        /// Use to re-init extended controls on UpdateLayout
        /// </summary>
        public void InitExtended() {
            // Only controls registered through AddExtended are initialised again; ordinary
            // controls keep their state.
            PrimaryList.InitExtended();
            SecondaryList.InitExtended();
        }
        
        #region Protected Methods

        /// <summary>
        /// Replaces the image panel with a new one on each call. A form built without an image can
        /// get one here, and the next layout pass places it in the grid.
        /// </summary>
        public void SetDefaultIcon(string icon) {
            imagePanel = new DXFormImage(this) {
                DefaultIcon = icon
            };
        }
        
        #region Unsubscribe

        /// <summary>
        /// Stops both message subscriptions, so focus and change messages no longer unfocus
        /// controls or toggle Save.
        /// </summary>
        private void Unsubscribe() {
            MessagingCenter.Unsubscribe<DXFormControl>(this, "FormControl.Focused");
            MessagingCenter.Unsubscribe<DXFormControl>(this, "FormControl.Changed");
        }

        #endregion

        #endregion

        #region Save

        /// <summary>
        /// Return true if any changes were made
        /// </summary>
        protected virtual bool HasChanges() {
            // The image panel counts only when it exists. One changed control in either list is
            // enough, and each list's loop stops at the first change.
            return (imagePanel != null && imagePanel.HasChanges || PrimaryList.HasChanges() || SecondaryList.HasChanges());
        }

        /// <summary>
        /// Return true if all inputs are Valid
        /// </summary>
        public virtual bool IsValid() {
            // The primary list is checked first, and && skips the secondary list once the primary
            // fails. The result is also written to the Save button, so every call enables or
            // disables Save as a side effect.
            var isValid = PrimaryList.IsValid() && SecondaryList.IsValid();
            buttons.SaveEnabled = isValid;
            return isValid;
        }

        /// <summary>
        /// Toggle the save button according to the current state
        /// </summary>
        public void UpdateSave() { buttons.SaveEnabled = IsValid(); }

        /// <summary>
        /// Toggle UI components based on current state
        /// </summary>
        protected void Reset() {
            // This re-enables the buttons after a failed save or delete and hears the controls
            // again, which OnSaveTapped stopped. Save stays enabled only if every input is still valid.
            buttons.IsEnabled = true;
            MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Focused", OnControlFocused);
            MessagingCenter.Subscribe<DXFormControl>(this, "FormControl.Changed", OnControlChanged);
            UpdateSave();
        }

        #endregion

        #endregion

        #region Control Methods
        
        private DXFormControlList GetList(bool primary) {
            // true picks PrimaryList and false picks SecondaryList; every add, insert, remove and
            // extended call is routed through here.
            return primary ? PrimaryList : SecondaryList;
        }

        /// <summary>
        /// Add a control to the form
        /// </summary>
        /// <param name="control">Control to place</param>
        /// <param name="primary">Primary or secondary list</param>
        /// <param name="required">Input required or optional</param>
        public void AddControl(DXFormControl control, bool primary = true, bool required = false) {
            // The control takes the form's IsReadOnly at add time. A control whose Key already
            // exists in that list is ignored.
            GetList(primary).Add(control, required, IsReadOnly);
        }

        /// <summary>
        /// Insert a control to the form
        /// </summary>
        /// <param name="control">Control to place</param>
        /// <param name="primary">Primary or secondary list</param>
        /// <param name="index">Index to place control</param>
        /// <param name="required">Input required or optional</param>
        protected void InsertControl(DXFormControl control, bool primary, int index, bool required) {
            // index counts among the list's children after the title label, so 0 places the
            // control directly under the title.
            GetList(primary).Insert(control, index, required, IsReadOnly);
        }

        /// <summary>
        /// Remove a control from the form
        /// </summary>
        /// <param name="control">Control to remove</param>
        /// <param name="primary">Primary or secondary list</param>
        protected void RemoveControl(DXFormControl control, bool primary) {
            // A null control is ignored.
            if (control != null) {
                GetList(primary).Remove(control);
            }
        }

        /// <summary>
        /// Add a control to the form that will be re-initialized on updateLayout
        /// </summary>
        /// <param name="control">Control to place</param>
        /// <param name="primary">Primary or secondary list</param>
        /// <param name="required">Input required or optional</param>
        public void AddExtended(DXFormControl control, bool primary = false, bool required = true) {
            // Unlike AddControl, the defaults put the control in the secondary list as required.
            // It is also recorded so that InitExtended and ClearExtended can find it later.
            GetList(primary).AddExtended(control, required, IsReadOnly);
        }
        
        /// <summary>
        /// Clear ListView cache and remove all extended controls from list
        /// </summary>
        /// <param name="primary">Primary or secondary list</param>
        public void ClearExtended(bool primary) {
            GetList(primary).ClearExtended();
        }

        /// <summary>
        /// Add a custom View (not a DXFormControl) to the form, for cosmetic purposes only
        /// </summary>
        /// <param name="view">View to add</param>
        /// <param name="primary">Primary or secondary list</param>
        public void AddCustomView(View view, bool primary = true) {
            // The view is appended to the list's stack but is not keyed. It is never read,
            // validated or counted by HasChanges, and ClearExtended leaves it in place.
            GetList(primary).AddCustomView(view);
        }

        /// <summary>
        /// Disable interactions with a control by its key, if it exists
        /// </summary>
        /// <param name="key">Control key</param>
        /// <param name="primary">Primary or secondary list</param>
        /// <param name="disabled">Disabled state</param>
        protected void DisableControl(string key, bool primary, bool disabled) {
            // A key missing from the chosen list is skipped without error.
            DXFormControl control = GetControl(key, primary);
            if (control != null) {
                control.SetDisabled(disabled);
            }
        }

        public void UnfocusAll(DXFormControl control) {
            // Every control in both lists except control loses focus; passing null makes all of
            // them lose focus.
            PrimaryList.UnfocusAll(control);
            SecondaryList.UnfocusAll(control);
        }

        protected string CreateHeader() {
            // Joins the localised "form.new" text with the localised singular name found under
            // dataType + ".singular".
            return DXString.Get("form.new") + " " + DXString.Get(dataType + ".singular");
        }

        protected void SetState(string key, DXFormControl.ControlState state, bool primary = true) {
            if (primary) {
                // The list looks the key up with the dictionary indexer, so an unknown key throws
                // KeyNotFoundException instead of being skipped as in DisableControl.
                PrimaryList.SetState(key, state);
            }
            else {
                SecondaryList.SetState(key, state);
            }
        }

        protected void ShowUniqueError(string obj, string parent) {
            // Both arguments are resource prefixes; each gets ".singular" and is resolved to text
            // for the alert. The shared spinner that OnSaveTapped and OnDeleteConfirmed start is
            // stopped as well.
            var objKey = obj + ".singular";
            var parentKey = parent + ".singular";
            DXAlert.ShowError(objKey, "form.err.unique", DXString.Get(objKey), DXString.Get(parentKey));
            DXSpinner.Instance.Stop();
        }
        
        public void ScrollToBottom() {
            // Acts only when IsMobile is set, and in that case the constructor always creates
            // scroll.
            if (DXDevice.IsMobile) {
                scroll.ScrollToBottom();
            }
        }

        #endregion

        #region Model Methods
        
        public DXFormControl GetControl(string key, bool primary = true) {
            // A key missing from the chosen list gives null; the other list is not searched.
            return (primary ? PrimaryList.GetControl(key) : SecondaryList.GetControl(key));
        }
        
        public string GetString(string key, bool primary = true) {
            // An empty string or a non-string value comes back as null.
            return (primary ? PrimaryList.GetString(key) : SecondaryList.GetString(key));
        }

        public int? GetInt(string key, bool primary = true) {
            // A missing key or null value gives null. Convert.ToInt32 rounds a fractional value to
            // the nearest integer with halves to even, so 2.5 gives 2 and 3.5 gives 4.
            var obj = GetObject(key, primary);
            return obj != null ? Convert.ToInt32(obj) : (int?) null;
        }

        public float? GetFloat(string key, bool primary = true) {
            var obj = GetObject(key, primary);
            return obj != null ? Convert.ToSingle(obj) : (float?) null;
        }

        public byte? GetByte(string key, bool primary = true) {
            var obj = GetObject(key, primary);
            // Convert.ToByte throws OverflowException for values outside 0 to 255; for example,
            // 300 throws.
            return obj != null ? Convert.ToByte(obj) : (byte?) null;
        }

        public bool GetBool(string key, bool primary = true) {
            // A missing key or null value reads as false; any other non-bool value throws on the
            // unboxing cast.
            return (primary ? PrimaryList.GetBool(key) : SecondaryList.GetBool(key));
        }
        
        public DateTimeOffset GetDate(string key, bool primary = true) {
            // The value must be a boxed DateTime, and a null value throws. The DateTimeOffset
            // takes its offset from the DateTime's Kind: zero for Utc, and the local offset for
            // Local or Unspecified.
            return (DateTimeOffset)(DateTime)GetObject(key, primary);
        }
        
        public TimeSpan GetTime(string key, bool primary = true) {
            // The value must be a boxed TimeSpan; a missing key or null value throws on the
            // unboxing cast.
            return (TimeSpan)GetObject(key, primary);
        }
        
        public uint GetColor(string key, bool primary = true) {
            // Unboxes a uint, so a missing key or null value throws.
            return (primary ? PrimaryList.GetColor(key) : SecondaryList.GetColor(key));
        }
        
        public int GetDuration(string key, bool primary = true) {
            var duration = (TimeSpan)GetObject(key, primary);
            // Returns whole minutes, truncated: 1 h 30 min 45 s is 90.75 minutes and returns 90.
            return (int)duration.TotalMinutes;
        }

        public IList<string> GetKeys(string key, bool primary = true) {
            // Null when the value is missing or is not an IList<string>.
            return GetObject(key, primary) as IList<string>;
        }
        
        public object GetObject(string key, bool primary = true) {
            return (primary ? PrimaryList.GetObject(key) : SecondaryList.GetObject(key));
        }
        
        public List<object> GetObjectList(string key, bool primary = true) {
            // A missing key gives null.
            return primary ? PrimaryList.GetObjectList(key) : SecondaryList.GetObjectList(key);
        }

        protected void SetImage(byte[] bytes) {
            // Does nothing when the form has no image panel.
            imagePanel?.SetImage(bytes);
        }

        protected void SetImage(string url) {
            imagePanel?.SetImage(url);
        }
        
        protected async Task SaveImage(DXImageModel model) {
            // Does nothing unless the image panel exists and reports a change.
            if (imagePanel != null && imagePanel.HasChanges) {
                byte[] bytes = await imagePanel.GetImage();
                // A null image means the picture was removed. The stored file is deleted using the
                // current ImageUrl, so the URL is cleared only after the deletion.
                if (bytes == null) {
                    await model.ClearCache();
                    await DXData.DeleteStorage(model.ImageUrl);
                    model.ImageUrl = null;
                    return;
                }

                // The cache is cleared, a relative URL is derived from the model and written to
                // ImageUrl, and then the bytes are stored there as JPEG.
                await model.ClearCache();
                model.ImageUrl = DXImageModel.GetRelativeUrl(model);
                await DXData.WriteStorage(model.ImageUrl, bytes, "image/jpeg");
            }
        }
        
        #endregion

        #region Event Handlers

        protected virtual void OnDeleteTapped() {
            // The connection is checked before the confirmation is shown, so an offline user gets
            // the network error without being asked to confirm.
            if (DXData.HasConnection()) {
                DXDeleteAlert.Show(DXString.Get(dataType + ".singular"), OnDeleteConfirmed);
            }
            else {
                DXAlert.ShowNetworkError("net.err.delete");
            }
        }

        protected void OnCancelTapped() {
            // Read-only forms and forms without changes close at once; otherwise the user must
            // confirm the discard before OnCancelConfirmed runs.
            if (!IsReadOnly && HasChanges()) {
                DXAlert.ShowNegativeCancel("form.cancel.title", "form.cancel.msg", "form.discard", OnCancelConfirmed);
            }
            else {
                OnCancelConfirmed();
            }
        }

        protected virtual void OnControlFocused(DXFormControl control) {
            // Keeps one focused control across both lists.
            UnfocusAll(control);
        }

        protected virtual void OnControlChanged(DXFormControl control) {
            // Every change re-runs full validation of both lists to set Save.
            UpdateSave();
        }

        #endregion

        #region Methods For Override

        /// <summary>
        /// Base step for overrides: disables the footer and Delete, returns the sticky delete
        /// button to its normal state, starts the spinner and stops listening to controls. The
        /// deletion itself is left to overrides.
        /// </summary>
        protected virtual void OnDeleteConfirmed() {
            buttons.IsEnabled = false;
            buttons.DeleteEnabled = false;
            buttons.ResetDelete();
            DXSpinner.Instance.Start();
            Unsubscribe();
        }

        protected virtual void OnCancelConfirmed() {
            // Only stops the control messages; closing the form is left to overrides.
            Unsubscribe();
        }

        /// <summary>
        /// Disables the footer and Save, starts the spinner and stops control messages; overrides
        /// do the saving, and the buttons stay disabled until Reset.
        /// </summary>
        protected virtual void OnSaveTapped() {
            buttons.IsEnabled = false;
            buttons.SaveEnabled = false;
            DXSpinner.Instance.Start();
            Unsubscribe();
        }

        protected bool ValidateConnection() {
            // Returns false after showing a network error whose argument is dataType passed
            // through DXUtils.ToFirstUpper.
            if (DXData.HasConnection()) {
                return true;
            }
            
            DXAlert.ShowNetworkError("net.err.form", DXUtils.ToFirstUpper(dataType));
            return false;
        }
        
        /// <summary>
        /// Empty default, invoked through the header's custom button when one has been set.
        /// </summary>
        protected virtual void OnCustomHeaderTapped() {
            
        }

        /// <summary>
        /// Empty default, invoked through the footer's custom button when one has been set.
        /// </summary>
        protected virtual void OnCustomFooterTapped() {
            
        }
        
        #endregion

        #region Layouts

        public override void UpdateLayout(LayoutType type) {
            // Each of the four layout overrides adds rows, columns and children to Layout, so the
            // grid is emptied first to keep passes from piling up.
            Layout.ClearAll();
            // The outer padding is BasePadding combined with the safe-area insets by
            // DXUtils.AddPadding.
            Padding = DXUtils.AddPadding(BasePadding, DXDevice.SafeAreaLRB());
            base.UpdateLayout(type);
            imagePanel?.UpdateLayout(type);
            header.UpdateLayout(type);
            // Without the outer scroll view each list scrolls on its own, so both lists are reset
            // to the top; otherwise only the outer scroll view is reset.
            if (scroll == null) {
                PrimaryList.ScrollToTop();
                SecondaryList.ScrollToTop();
            }
            else {
                scroll.ScrollToTop(false);
            }
        }

        protected override void Landscape() {
            // Three rows: 76 for the header, a star row for the lists and 68 for the buttons.
            // Columns split 26:37:37, so a 1000-wide grid gives the image 260 and each list 370.
            // The image spans all rows, and the header and buttons span both list columns.
            Layout.AddFixedRow(76);
            Layout.AddStarRow();
            Layout.AddFixedRow(68);

            Layout.AddStarColumn(26);
            Layout.AddStarColumn(37);
            Layout.AddStarColumn(37);

            Layout.Add(imagePanel, 0, 0);
            Layout.SpanRows(imagePanel, 3);

            Layout.Add(header, 1, 0);
            Layout.SpanColumns(header, 2);
            
            Layout.Add(PrimaryList.View, 1, 1);
            Layout.Add(SecondaryList.View, 2, 1);

            Layout.Add(buttons, 1, 2);
            Layout.SpanColumns(buttons, 2);
        }

        protected override void Portrait() {
            bool iphoneXPlus = DXDevice.IsIOS;
            // The iOS and other heights both add up to 318 (250 + 68 and 265 + 53), so only the
            // split between image and header changes. The two star columns below are equal halves.
            Layout.AddFixedRow(iphoneXPlus ? 250 : 265);
            Layout.AddFixedRow(iphoneXPlus ? 68 : 53);
            Layout.AddStarRow();
            Layout.AddFixedRow(68);

            Layout.AddStarColumn();
            Layout.AddStarColumn();

            Layout.Add(imagePanel, 0, 0);
            Layout.SpanColumns(imagePanel, 2);
            
            Layout.Add(header, 0, 1);
            Layout.SpanColumns(header, 2);

            Layout.Add(PrimaryList.View, 0, 2);
            Layout.Add(SecondaryList.View, 1, 2);

            Layout.Add(buttons, 0, 3);
            Layout.SpanColumns(buttons, 2);
        }
        
        protected override void MobileLandscape() {
            // Image, header and lists go into a new grid inside the outer scroll view, with the
            // header in a 50-high row, the lists in an auto-height row and columns split 24:38:38.
            LayoutL = new DXGridLayout {
                BackgroundColor = DXStyle.Light4,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            LayoutL.AddFixedRow(50);
            LayoutL.AddAutoRow();
            
            LayoutL.AddStarColumn(24);
            LayoutL.AddStarColumn(38);
            LayoutL.AddStarColumn(38);

            LayoutL.Add(imagePanel, 0, 0);
            LayoutL.SpanRows(imagePanel, 3);
            
            LayoutL.Add(header, 1, 0);
            LayoutL.SpanColumns(header, 2);
            
            LayoutL.Add(PrimaryList.View, 1, 1);
            LayoutL.Add(SecondaryList.View, 2, 1);

            scroll.Content = LayoutL;
            
            // The root grid holds only the scroll view above a fixed 52-high button row, so the
            // footer stays in view while the rest scrolls.
            Layout.AddStarRow();
            Layout.Add(scroll, 0, 0);
            Layout.AddFixedRow(52);
            Layout.Add(buttons, 0, 1);
        }

        protected override void MobilePortrait() {
            // Emptied first because each pass adds the same views again, in order: image, header,
            // primary list, secondary list.
            LayoutP.Clear();
            LayoutP.Add(imagePanel);
            LayoutP.Add(header);
            LayoutP.Add(PrimaryList.View);
            LayoutP.Add(SecondaryList.View);
            
            scroll.Content = LayoutP;
            
            Layout.AddStarRow();
            Layout.Add(scroll, 0, 0);
            Layout.AddFixedRow(52);
            Layout.Add(buttons, 0, 1);
        }

        #endregion
    }

    /// <summary>
    /// Footer grid with a star column 0 for an optional custom icon button and three 80-wide
    /// columns for Delete, Cancel and Save. Taps are forwarded through the public Action fields,
    /// which DXForm fills when it creates the footer.
    /// </summary>
    public class DXFormButtons : DXGridLayout {

        #region Variables
        
        public Action DeleteTapped;
        public Action CancelTapped;
        public Action SaveTapped;
        public Action CustomTapped;
        
        private readonly DXButton deleteBtn;
        private readonly DXButton saveBtn;
        
        private DXIconButton customBtn;

        #endregion

        /// <summary>
        /// Write-only switches; each sets the matching button's IsDisabled to the opposite value.
        /// </summary>
        public bool SaveEnabled { set => saveBtn.IsDisabled = !value; }
        public bool DeleteEnabled { set => deleteBtn.IsDisabled = !value; }
        public bool DeleteVisible { set => deleteBtn.IsVisible = value; }
        public string Custom { set => SetCustom(value); }

        #region Constructor

        public DXFormButtons(bool readOnly, bool hasDelete) {
            bool isTablet = DXDevice.IsTablet;
            bool isIos = DXDevice.IsIOS;
            BackgroundColor = DXStyle.Light2;
            // Top and left padding are 8 and bottom is 3; the right side is 8 on tablets and 3
            // elsewhere.
            Padding = new Thickness(8, 8, DXDevice.IsTablet ? 8 : 3, 3);
            ColumnSpacing = 5;
            AddStarColumn();
            double width = 80;
            
            deleteBtn = new DXButton {
                IsVisible = hasDelete,
                Resource = "form.delete",
                Type = DXButton.ButtonType.Negative,
                Vertical = isTablet ? LayoutOptions.Center : LayoutOptions.Start,
                ButtonWd = width,
                IsSticky = true,
                ButtonTapped = OnDeleteTapped
            };
            
            // Each AddFixedColumn adds one 80-wide column after the star column 0, giving Delete
            // column 1, Cancel column 2 and Save column 3.
            AddFixedColumn(width);
            Add(deleteBtn, 1, 0);
            
            var cancelBtn = new DXButton {
                IsVisible = true,
                Resource = "form.cancel",
                Type = DXButton.ButtonType.Neutral,
                Vertical = isTablet ? LayoutOptions.Center : LayoutOptions.Start,
                ButtonWd = width,
                ButtonTapped = OnCancelTapped
            };

            AddFixedColumn(width);
            // When read-only, Cancel takes column 3, where Save would stand, so it stays at the
            // right edge; Save is still added there but hidden.
            Add(cancelBtn, readOnly ? 3 : 2, 0);

            saveBtn = new DXButton {
                IsVisible = !readOnly,
                Resource = "form.save",
                Type = DXButton.ButtonType.Positive,
                Vertical = isTablet ? LayoutOptions.Center : LayoutOptions.Start,
                ButtonWd = width,
                ButtonTapped = OnSaveTapped
            };
            
            AddFixedColumn(width);
            Add(saveBtn, 3, 0);

            // Save starts disabled; the form enables it only through IsValid.
            SaveEnabled = false;
        }

        #endregion

        private void SetCustom(string resource) {
            // A null resource removes the current custom button if there is one; any other
            // resource adds a new icon button in column 0.
            if (resource == null) {
                if (customBtn != null) {
                    Remove(customBtn);
                }
            }
            else {
                customBtn = new DXIconButton {
                    Resource = resource,
                    IconColor = DXStyle.Dark4,
                    Size = 26,
                    Horizontal = LayoutOptions.Start,
                    Vertical = LayoutOptions.Center,
                    IsSticky = true,
                    ButtonTapped = OnCustomTapped
                };
                Add(customBtn, 0, 0);
            }
        }

        /// <summary>
        /// The delete button is sticky, so the form calls this to return it to its normal state
        /// after a delete is confirmed.
        /// </summary>
        public void ResetDelete() { deleteBtn?.Reset(); }
        
        public void ResetCustom() { customBtn?.Reset(); }

        #region Event Handlers

        private void OnDeleteTapped() {
            DeleteTapped?.Invoke();
        }

        private void OnCancelTapped() {
            CancelTapped?.Invoke();
        }

        private void OnSaveTapped() {
            SaveTapped?.Invoke();
        }

        private void OnCustomTapped() {
            CustomTapped?.Invoke();
        }

        #endregion
    }

    /// <summary>
    /// One column of keyed form controls under a title label. Controls are kept both in a
    /// Key-indexed dictionary, used for lookups, validation and change checks, and as children of a
    /// vertical stack, used for display; Insert and Remove keep the two in step. On tablets, when
    /// scrollable, the stack sits in its own scroll view, and View returns that view.
    /// </summary>
    public class DXFormControlList {

        #region Variables

        /// <summary>
        /// Keys are unique, so each Key maps to exactly one control in this list.
        /// </summary>
        private readonly Dictionary<string, DXFormControl> controls;
        /// <summary>
        /// A subset of the keyed controls, tracked so they can be re-initialised or removed as a
        /// group.
        /// </summary>
        private readonly List<DXFormControl> extendedControls;
        private readonly DXScroll scroll;
        private readonly StackLayout layout;
        private readonly DXLabel titleLbl;

        #endregion

        public string Title { set => SetTitle(value); }
        /// <summary>
        /// Either the scroll view or the stack itself, chosen once in the constructor; this is what
        /// a form places in its grid.
        /// </summary>
        public View View { get; private set; }

        #region Color

        /// <summary>
        /// Copied into each control when it is inserted, so setting Color later recolours the list
        /// background but not controls already added.
        /// </summary>
        private Color bgndColor;

        public Color Color {
            get => bgndColor;
            set => SetColor(value);
        }

        #endregion

        #region Disabled Property

        public bool IsDisabled { set => SetDisabled(); }
        public bool IsReadOnly { set => IsDisabled = value; }
        public bool IsVisible { set => View.IsVisible = value; }
        /// <summary>
        /// Copied to each control at insert; changing it later leaves existing controls as they
        /// are.
        /// </summary>
        public bool IsSettings { get; set; }
        
        /// <summary>
        /// Applies to the outermost view: the scroll view when there is one, otherwise the stack.
        /// </summary>
        public Thickness Padding { set {
            if (scroll != null) {
                scroll.Padding = value;
            }
            else {
                layout.Padding = value;
            }
        }}
        
        public LayoutOptions Vertical { set => layout.Vertical = value; }

        #endregion

        #region Constructor

        public DXFormControlList(bool scrollable = true) {
            layout = new DXStackLayout {
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Spacing = 10
            };

            // Only tablets with scrollable true wrap the stack in a scroll view; otherwise the 24
            // padding goes directly on the stack.
            if (DXDevice.IsTablet && scrollable) {
                scroll = new DXScroll {
                    Orientation = ScrollOrientation.Vertical,
                    Padding = 24,
                    Content = layout
                };
                View = scroll;
            }
            else {
                layout.Padding = 24;
                View = layout;
            }

            titleLbl = new DXLabel {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 17
            };
            // The title label becomes the stack's first child, which is why Insert offsets its
            // index by one.
            layout.Add(titleLbl);
            controls = new Dictionary<string, DXFormControl>();
            extendedControls = new List<DXFormControl>();
        }
        
        #endregion

        #region Public Methods
        
        public void Init() {
            foreach (DXFormControl control in controls.Values) {
                control.Init();
            }
        }
        
        public void InitExtended() {
            foreach (DXFormControl control in extendedControls) {
                control.Init();
            }
        }

        /// <summary>
        /// Scroll to top - only applicable to tablets
        /// </summary>
        public void ScrollToTop() {
            if (DXDevice.IsTablet) {
                scroll.ScrollToTop(false);
            }
        }

        /// <summary>
        /// Enable/Disable all controls
        /// </summary>
        /// <param name="disabled">Disabled state</param>
        public void DisableAll(bool disabled) {
            foreach (DXFormControl control in controls.Values) {
                // Sets IsDisabled on every keyed control; custom views are not touched.
                control.IsDisabled = disabled;
            }
        }

        #endregion

        #region Setters

        private void SetDisabled() {
            // nothing to do here
        }

        private void SetTitle(string title) {
            // A null title removes the label on Android; on other platforms the label stays with
            // null text.
            if (title == null && DXDevice.IsAndroid) {
                layout.Remove(titleLbl);
                return;
            }
            
            titleLbl.Text = title;
        }
        
        private void SetColor(Color value) {
            bgndColor = value;
            layout.BackgroundColor = bgndColor;
            if (scroll != null) {
                scroll.BackgroundColor = bgndColor;
            }
        }

        #endregion

        #region Control Methods

        public void Add(DXFormControl control, bool required, bool readOnly) {
            // Uses the count of keyed controls as the index. Custom views are not counted, so with
            // two controls and one custom view, a third control is inserted at child 3, before
            // that view.
            int index = controls.Count;
            Insert(control, index, required, readOnly);
        }

        public void Insert(DXFormControl control, int index, bool required, bool readOnly) {
            string key = control.Key;
            // A duplicate Key is ignored: no settings are applied and the existing control stays.
            if (!controls.ContainsKey(key)) {
                control.IsSettings = IsSettings;
                control.IsRequired = required;
                control.IsReadOnly = readOnly;
                control.SetColor(bgndColor);
                control.SetState(DXFormControl.ControlState.Normal);
                controls.Add(key, control);
                layout.Insert(index + 1, control); // title
            }
        }

        public void AddExtended(DXFormControl control, bool required, bool readOnly) {
            // Recorded first, then added the same way as any other control.
            extendedControls.Add(control);
            Add(control, required, readOnly);
        }

        public void AddCustomView(View view) {
            layout.Add(view);
        }

        public void Remove(DXFormControl control) {
            if (control != null) {
                string key = control.Key;
                // Only controls whose Key is in the dictionary are taken out of the stack; unknown
                // controls are ignored.
                if (controls.ContainsKey(key)) {
                    layout.Remove(control);
                    controls.Remove(key);
                }
            }
        }

        public void SetState(string key, DXFormControl.ControlState state) {
            // Uses the dictionary indexer, so an unknown key throws KeyNotFoundException.
            controls[key].SetState(state);
        }

        public bool HasChanges() {
            foreach (DXFormControl control in controls.Values) {
                if (control.HasChanges) {
                    return true;
                }
            }

            return false;
        }

        public bool IsValid() {
            foreach (DXFormControl control in controls.Values) {
                if (!control.IsValid()) {
                    return false;
                }
            }

            return true;
        }

        public void UnfocusAll(DXFormControl focused) {
            foreach (DXFormControl control in controls.Values) {
                // Compares with Equals, so the focused control and any control equal to it keep
                // focus.
                if (focused == null || !control.Equals(focused)) {
                    control.LoseFocus();
                }
            }
        }

        /// <summary>
        /// Removes every child of the stack, title label and custom views included, and empties the
        /// dictionary; extendedControls is left unchanged.
        /// </summary>
        public void Clear() {
            layout.Clear();
            controls.Clear();
        }
        
        public void ClearExtended() {
            // Each extended control is taken out of both the stack and the dictionary, and then
            // the tracking list is emptied.
            foreach (DXFormControl control in extendedControls) {
                layout.Remove(control);
                controls.Remove(control.Key);
            }
            
            extendedControls.Clear();
        }

        #endregion

        #region Model Methods

        public DXFormControl GetControl(string key) {
            // A missing key gives null instead of throwing.
            return controls.ContainsKey(key) ? controls[key] : null;
        }

        public object GetObject(string key) {
            return controls.ContainsKey(key) ? controls[key].GetObject() : null;
        }

        public List<object> GetObjectList(string key) {
            return controls.ContainsKey(key) ? controls[key].GetObjectList() : null;
        }
        
        public string GetString(string key) {
            // Yields null for a missing key, a null value, a non-string value or an empty string.
            return GetObject(key) is string res && !string.IsNullOrEmpty(res) ? res : null;
        }

        public bool GetBool(string key) {
            object obj = GetObject(key);
            // A missing key or null value gives false.
            return obj != null && (bool)obj;
        }

        public uint GetColor(string key) {
            // Unboxing requires a uint; a missing key or null value throws.
            return (uint)GetObject(key);
        }
        
        #endregion

        public void UpdateLayout(LayoutType type) {
            // Passes the layout type on to every keyed control.
            foreach (var control in controls.Values) {
                control.UpdateLayout(type);
            }
        }
    }

    /// <summary>
    /// Title row above the form lists. A lock icon is added for read-only forms, an optional round
    /// custom button can be set, and the padding changes for each of the four layouts.
    /// </summary>
    public class DXFormHeader : DXGridLayout {
        
        #region Variables

        private readonly DXLabel titleLbl;
        private readonly DXIconButton lockBtn;
        
        /// <summary>
        /// Computed once, when the class is first used: 36 on tablets and 26 elsewhere.
        /// </summary>
        private static readonly double IconSize = DXDevice.IsTablet ? 36 : 26;

        #endregion

        #region Properties

        public Action CustomTapped { get; set; }
        public string Title { get => titleLbl.Text; set => titleLbl.Text = value; }
        public DXIconButton CustomBtn { get; private set; }

        #endregion
        
        public DXFormHeader(DXForm form) {
            var tablet = DXDevice.IsTablet;
            var ios = DXDevice.IsIOS;
            BackgroundColor = DXStyle.Light2;
            RowSpacing = 0;
            ColumnSpacing = 0;
            
            titleLbl = new DXLabel {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = tablet ? 28 : 20,
                Margin = ios ? 0 : new Thickness(0, -5, 0, 0),
                Vertical = LayoutOptions.Center
            };
            AddStarColumn();
            Add(titleLbl, 0, 0);

            // Checked only here, so the form's Mode must already be set when the header is built.
            if (form.IsReadOnly) {
                lockBtn = new DXIconButton {
                    Resource = "lock_solid",
                    IconColor = DXStyle.Dark4,
                    Size = IconSize,
                    Horizontal = LayoutOptions.End,
                    Vertical = LayoutOptions.Center,
                    IsSticky = true,
                    ButtonTapped = OnLockTapped
                };
                AddFixedColumn(IconSize);
                Add(lockBtn, 1, 0);
            }
        }

        #region Custom Button

        /// <summary>
        /// Creates the button only when none exists; a later non-null resource leaves the existing
        /// button and its icon unchanged. The button is IconSize + 10 across: 46 on tablets and 36
        /// elsewhere.
        /// </summary>
        public void SetCustom(string resource) {
            if (resource == null) {
                if (CustomBtn != null) {
                    Remove(CustomBtn);
                    CustomBtn = null;
                }
            }
            else {
                if (CustomBtn == null) {
                    double size = IconSize + 10;
                    CustomBtn = new DXIconButton {
                        Resource = resource,
                        Color = DXStyle.Action,
                        IconColor = DXStyle.Light4,
                        Shape = DXIcon.ShapeType.Circle,
                        Size = size,
                        IconScale = 0.7f,
                        Margin = DXUtils.Top(5),
                        Horizontal = LayoutOptions.End,
                        Vertical = LayoutOptions.Center,
                        HasShadow = true,
                        IsSticky = true,
                        ButtonTapped = OnCustomTapped
                    };
                    Add(CustomBtn, 1, 0);
                }
            }
        }

        public void SetCustomColor(Color color) {
            // Ignored when there is no custom button.
            if (CustomBtn != null) {
                CustomBtn.Color = color;
            }
        }

        #endregion

        #region Event Handlers

        private void OnLockTapped() {
            // Shows the "form.lock" tooltip anchored to the lock icon.
            DXTooltip.Show(lockBtn, "form.lock");
        }

        private void OnCustomTapped() {
            CustomTapped?.Invoke();
        }

        #endregion

        #region Layout

        protected override void Landscape() {
            Margin = 0;
            Padding = new Thickness(24, 10);
        }

        protected override void Portrait() {
            // On Android the portrait header is pulled up by 15; other platforms get no margin.
            Margin = DXDevice.IsAndroid ? DXUtils.Top(-15) : 0;
            Padding = new Thickness(24, 5);
        }
        
        protected override void MobileLandscape() {
            Padding = new Thickness(24, 0);
        }

        protected override void MobilePortrait() {
            Padding = new Thickness(24, 5);
        }
        
        #endregion
    }
}
