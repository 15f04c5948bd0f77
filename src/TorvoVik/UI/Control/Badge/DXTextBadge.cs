/*
 * Shows one line of bold, size-11 text in padded content that reacts to taps. The text can be set
 * directly or from a string resource, upper-cased or not, and each setter overwrites the label, so
 * the last one assigned wins. A tap raises Selected, and Contains lets a caller hit-test a point
 * against the badge's bounds in another coordinate space.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Container;
using Tap = MR.Gestures.TapEventArgs;
using TorvoVik.Utils;

namespace TorvoVik.UI.Control.Badge { 
        public class DXTextBadge : DXContent { 

                //============================================================================
                // member data

                private readonly DXLabel textLbl;

                public Action Selected { get; set; }


                public string Text {
                        set { textLbl.Text = value; }
                }

                public string Resource {
                        set { textLbl.Text = DXString.Get(value); }
                }

                public string TextUpper {
                        // A null value passes through as null instead of throwing.
                        set { textLbl.Text = value?.ToUpper(); }
                }

                public string ResourceUpper {
                        set { textLbl.Text = DXString.GetUpper(value); }
                }

                public Color TextColor {
                        get { return textLbl.TextColor; }
                        set { textLbl.TextColor = value; }
                }

                public DXLabel.FontType FontResource {
                        set { this.textLbl.FontResource = value; }
                }
                
                public double FontSize {
                        set { textLbl.FontSize = value; }
                }

                //============================================================================
                // construction and initialization

                public DXTextBadge() {
                        this.Padding = new Thickness(7, DXDevice.IsIOS ? 2 : 1, 7, 1);

                        this.textLbl = new DXLabel {
                                FontResource = DXLabel.FontType.RobotoBold,
                                FontSize = 11,
                                LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap,
                                Horizontal = LayoutOptions.Center,
                                Vertical = LayoutOptions.Center
                        };
                        this.Tapped += OnTapped;
                        this.Content = textLbl;
                }

                //============================================================================
                // methods

                public void Adjust(double x, double y) {
                        this.textLbl.Margin = new Xamarin.Forms.Thickness(x, y, 0, 0);
                }

                /// <summary>
                /// Bounds are relative to the parent, so origin shifts them into pt's frame. Bounds
                /// (10, 20, 50, 15) with origin (100, 200) become (110, 220, 50, 15), and pt (130,
                /// 225) falls inside.
                /// </summary>
                public bool Contains(Point origin, Point pt) {
                        Rectangle loc = this.Bounds.Offset(origin);
                        return loc.Contains(pt);
                }

                //============================================================================
                // events

                private void OnTapped(Object sender, Tap args) {
                        // Selected is read at tap time, so it may be assigned after construction;
                        // with no handler set, the tap is ignored.
                        this.Selected?.Invoke();
                }
        }
}
