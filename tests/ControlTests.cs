/*
 * Tests TorvoVik controls inside the program hosted in the test process, shared by every test
 * class in the InProcess collection, so those tests run one at a time. Each test builds controls
 * or popups through InProcess.Run, then drives them with InProcess.Touch, whose printed text is
 * checked together with counters captured by the lambdas. Several scripts end with taps that close
 * what the test opened, because the screens stay open for the tests that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>TorvoVik's controls on the headless platform, in the running program.</summary>
    [Collection(InProcess.Collection)]
    public class ControlTests
    {
        /// <summary>
        /// Checks that the delete alert confirms only on an exact, case-sensitive "DELETE", and
        /// that the typed word is cleared between showings.
        /// </summary>
        [Fact]
        public void DeleteAlertConfirmsOnlyOnceDeleteIsTypedExactly()
        {
            int deleted = 0, cancelled = 0;
            // The lambda returns a dummy 0 so that Run gets a result.
            void Show() => InProcess.Run(() => { DXDeleteAlert.Show("Player", () => deleted++, () => cancelled++); return 0; });

            Show();
            // Lower-case "delete" does not confirm: the alert text "this Player" is still on
            // screen and deleted stays 0.
            string wrong = InProcess.Touch("type \"Type DELETE\" delete", "tap DELETE", "wait 1", "screen");
            Assert.Contains("this Player", wrong);
            Assert.Equal(0, deleted);

            string right = InProcess.Touch("type \"Type DELETE\" DELETE", "tap DELETE", "wait 1", "screen");
            // After the exact word, the popup is gone and the delete callback ran once.
            Assert.DoesNotContain("popup", right);
            Assert.Equal(1, deleted);

            // Shown again, the word typed before is gone and Delete waits for it anew
            Show();
            // With nothing typed, DELETE does nothing, and CANCEL then closes the alert with only
            // the cancel callback, giving (1, 1).
            string again = InProcess.Touch("tap DELETE", "wait 1", "tap CANCEL", "wait 1", "screen");
            Assert.DoesNotContain("popup", again);
            Assert.Equal((1, 1), (deleted, cancelled));
        }

        [Fact]
        public void TapOutsideClosesTheTopPopupUnlessItStaysOpen()
        {
            // The alert opens first and the tip second, so the tip is the top popup.
            InProcess.Run(() => { DXAlert.ShowOkRaw("Saved", "All done"); new DXPopup(null, new DXLabel { Text = "Tip" }).Show(); return 0; });
            // The first outside tap closes the tip; the second reaches the alert, which stays open
            // and prints so, and "tap OK" then closes it.
            string output = InProcess.Touch("tap outside", "tap outside", "screen", "tap OK", "wait 1");

            Assert.Contains("tap outside: the popup stays open", output);
            Assert.DoesNotContain("\"Tip\"", output);
            Assert.Contains("\"All done\"", output);
        }

        [Fact]
        public void TapsUnderAPopupOrInADisabledParentDoNotLand()
        {
            int tapped = 0;
            // The button popup is covered by a tip popup; INSIDE sits in a disabled StackLayout
            // and GREY is disabled itself.
            InProcess.Run(() =>
            {
                var off = new StackLayout { IsEnabled = false, Children = { new DXButton { Text = "INSIDE", ButtonTapped = () => tapped++ } } };
                var buttons = new StackLayout { Children = { new DXButton { Text = "BEHIND", ButtonTapped = () => tapped++ }, off, new DXButton { Text = "GREY", IsDisabled = true } } };
                new DXPopup(null, buttons).Show();
                new DXPopup(null, new DXLabel { Text = "Tip" }).Show();
                return 0;
            });
            // BEHIND is refused while the tip covers it; the outside tap closes the tip; INSIDE is
            // refused through its parent; the second BEHIND tap is the only one that lands; the
            // last outside tap closes the button popup.
            string output = InProcess.Touch("tap BEHIND", "tap outside", "tap INSIDE", "screen", "tap BEHIND", "wait 1", "tap outside");

            Assert.Contains("tap: \"BEHIND\" is under a popup", output);
            Assert.Contains("tap: \"INSIDE\" is disabled", output);
            // The screen dump marks the DXButton as disabled, with its DXShape labelled "GREY" on
            // the following line.
            Assert.Matches("DXButton \\[disabled\\].*\n *DXShape \"GREY\"", output);
            Assert.Equal(1, tapped);
        }

        [Fact]
        public void SelectorReportsTheLookupItemPicked()
        {
            DXSelector selector = null;
            DXListItem picked = null;
            // The pick goes through the stubs' pick interface, the path a user's choice takes, and
            // the lookup list "team.gender" puts "girls" at index 3.
            InProcess.Run(() =>
            {
                selector = new DXSelector { Selected = item => picked = (DXListItem)item };
                selector.LoadItems("team.gender");
                ((Stubs.IPickTarget)selector).Pick(3);
                return 0;
            });
            InProcess.Touch("wait 0.5");

            Assert.Equal(("girls", "Girl's"), (picked?.Key, picked?.Value));

            // Chosen in code, which the selector does not report
            InProcess.Run(() => selector.SelectedKey = "boys");
            InProcess.Touch("wait 0.5");
            Assert.Equal(("boys", "girls"), (selector.SelectedKey, picked.Key));
        }

        /// <summary>
        /// Checks that a choice made in code before a pick does not stop that pick from being
        /// reported.
        /// </summary>
        [Fact]
        public void SelectorReportsAPickMadeAfterAChoiceInCode()
        {
            DXListItem picked = null;
            InProcess.Run(() =>
            {
                var selector = new DXSelector { Selected = item => picked = (DXListItem)item };
                selector.LoadItems("team.gender");
                selector.SelectedKey = "boys";
                ((Stubs.IPickTarget)selector).Pick(3);
                return 0;
            });
            InProcess.Touch("wait 0.5");

            Assert.Equal("girls", picked?.Key);
        }

        /// <summary>
        /// Shows a keypad limited to 999.99 with two decimals, on a new label, and returns it so
        /// the test can read Number.
        /// </summary>
        static DXKeypad Keypad(Action completed) => InProcess.Run(() =>
        {
            var keypad = new DXKeypad(true) { MaxValue = 999.99f, MaxDecimals = 2, Completed = completed };
            keypad.Show(new DXLabel());
            return keypad;
        });

        [Fact]
        public void KeypadKeepsThePointBeforeAZero()
        {
            DXKeypad keypad = Keypad(null);
            // Keys 1 . 0 5 must give 1.05; losing the zero after the point would give 1.5.
            InProcess.Touch("tap 1", "tap .", "tap 0", "tap 5", "tap check_circle", "wait 1");

            Assert.Equal(1.05f, keypad.Number);
        }

        [Fact]
        public void KeypadDoneIsOffOnceEveryDigitIsDeleted()
        {
            int completed = 0;
            Keypad(() => completed++);
            // Deleting the only digit leaves nothing to confirm, so check_circle is refused,
            // Completed never runs, and the outside tap closes the keypad.
            string output = InProcess.Touch("tap 7", "tap backspace", "tap check_circle", "wait 1", "tap outside");

            Assert.Contains("\"check_circle\" is disabled", output);
            Assert.Equal(0, completed);
        }

        [Fact]
        public void NumberBadgeBoundToTheDefaultColourFillsItsCircle()
        {
            // The binding is set after Init and the context arrives last; the badge's single
            // BoxView, its circle, must take the bound colour.
            Color circle = InProcess.Run(() =>
            {
                var badge = new DXNumberBadge { Size = 20 };
                badge.Init();
                badge.SetBinding(DXNumberBadge.ColorProperty, "Color");
                badge.BindingContext = new { Color = DXStyle.Action };
                return badge.Children.OfType<BoxView>().Single().Color;
            });

            Assert.Equal(DXStyle.Action, circle);
        }

        [Fact]
        public void ColorFieldWithWhiteOpensOnAWhiteValue()
        {
            InProcess.Run(() =>
            {
                // The selected value is DXStyle.Light4 converted to a uint, with HasWhite on.
                var field = new DXColorSelectorField { HasWhite = true, SelectedValue = DXUtils.ColorToUint(DXStyle.Light4) };
                field.Init();
                new DXPopup(null, field).Show();
                return 0;
            });
            // Opening the field must show a check icon on the white swatch; the two outside taps
            // close the choices and the popup.
            string output = InProcess.Touch("tap DXContent", "screen", "tap outside", "tap outside");

            Assert.Contains("icon=check", output);
        }

        [Fact]
        public void TooltipOfAKeyNotInTheTableShowsTheKey()
        {
            // A key not in the tooltip table is shown as the tooltip text itself.
            InProcess.Run(() => { DXTooltip.Show(new DXLabel(), "no.such.tip"); return 0; });
            string output = InProcess.Touch("screen", "tap outside");

            Assert.Contains("\"no.such.tip\"", output);
        }

        [Fact]
        public void RequiredMultiSelectWithNoMaximumIsValidWithOneItem()
        {
            // Required with one item selected and no maximum set must count as valid.
            bool valid = InProcess.Run(() =>
                new DXMultiSelect { Items = "team.gender", IsRequired = true, SelectedItems = new List<string> { "girls" } }.IsValid());

            Assert.True(valid);
        }

        [Fact]
        public void ASampleOrganizationOpensWithoutSave()
        {
            // Signs in a new user, creates an organization through the screens, then marks it a
            // sample in code.
            InProcess.NewUser("sample@example.com");
            InProcess.Touch("tap Add New Organization", "pick Type Club", "type Name Sample Club", "type Abbreviation SMP", "tap SAVE", "wait 1");
            InProcess.Run(() => Shell.CurrentUser.Organizations.Single().IsSample = true);
            // The edit form of a sample organization offers CANCEL but no SAVE.
            string form = InProcess.Touch("tap EDIT", "wait 1", "screen", "tap CANCEL", "wait 1");
            // Sets the organization scope back to null before the next test.
            InProcess.Run(() => { Organization.SetScope(null); return 0; });

            Assert.Contains("\"CANCEL\"", form);
            Assert.DoesNotContain("\"SAVE\"", form);
        }

        [Fact]
        public void IconPaintsItsShapeAndEmbeddedSvgIntoASkiaSurface()
        {
            SKBitmap painted = null;
            InProcess.Run(() =>
            {
                var icon = new DXIcon { Resource = "add", Shape = DXIcon.ShapeType.Circle, Color = Color.Red, IconColor = Color.White, Size = 40 };
                // Painting happens during layout; the handler keeps a bitmap copy of the surface.
                icon.PaintSurface += (sender, args) => painted = SKBitmap.FromImage(args.Surface.Snapshot());
                icon.Layout(new Rectangle(0, 0, 40, 40));
                return 0;
            });

            Assert.NotNull(painted);
            // On a 40 by 40 surface the probe is (17, 17), about 4.2 from the centre (20, 20) and
            // inside the circle of radius 20, where the red fill shows; the corner (0, 0) is about
            // 28.3 from the centre, outside the circle, so it is transparent.
            Assert.Equal(SKColors.Red, painted.GetPixel(painted.Width * 17 / 40, painted.Height * 17 / 40));
            Assert.Equal(0, painted.GetPixel(0, 0).Alpha);
        }
    }
}
