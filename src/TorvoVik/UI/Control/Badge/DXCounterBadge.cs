/*
 * Shows a number above a short caption: a vertical stack holds a large count label and a smaller
 * title label, both centred and built in the constructor. Count and Title write straight into
 * those labels, and IsSmall rescales both fonts together, so all of the badge's state lives in the
 * two labels.
 */
using System;
using TorvoVik.UI.Layout;

namespace TorvoVik.UI.Control.Badge {
        public class DXCounterBadge : DXStackLayout {

                //============================================================================
                // member data

                private readonly DXLabel countLbl;
                private readonly DXLabel titleLbl;

                /// <summary>
                /// Count has no field of its own and is parsed back from the label text, so a read
                /// returns whatever the setter last wrote: setting 7 stores "7", and reading gives
                /// 7 again.
                /// </summary>
                public int Count {
                        get { return Convert.ToInt32(countLbl.Text); }
                        set { countLbl.Text = value.ToString(); }
                }
        
                public string Title {
                        get { return titleLbl.Text; }
                        // The text is stored upper-cased, so reading Title returns the upper-case
                        // form rather than the value that was assigned.
                        set { titleLbl.Text = value.ToUpper(); }
                }

                /// <summary>
                /// Write-only. True gives font sizes 20 and 10; false restores the 24 and 12 that
                /// the constructor starts with.
                /// </summary>
                public bool IsSmall {
                        set {
                                countLbl.FontSize = value ? 20 : 24;
                                titleLbl.FontSize = value ? 10 : 12;
                        }
                }

                //============================================================================
                // construction

                public DXCounterBadge() {
                        this.BackgroundColor = DXStyle.Light2;
                        this.Orientation = Xamarin.Forms.StackOrientation.Vertical;
                        // Left, top, right, bottom: there is no top padding, so the count sits at
                        // the top edge, with 5 on the other three sides.
                        this.Padding = new Xamarin.Forms.Thickness(5, 0, 5, 5);
                        this.Spacing = 0;

                        countLbl = new DXLabel {
				TextColor = DXStyle.Dark4,
                                FontResource = DXLabel.FontType.Oswald,
                                FontSize = 24,
                                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                                VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
                        };
                        this.Add(countLbl);

                        titleLbl = new DXLabel {
				TextColor = DXStyle.Dark4,
                                FontResource = DXLabel.FontType.Roboto,
                                FontSize = 12,
                                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                                VerticalOptions = Xamarin.Forms.LayoutOptions.Start
                        };
                        this.Add(titleLbl);
                }
        }
}
