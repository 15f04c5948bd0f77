/*
 * Checks the launch page from a scripted run. In the program itself it then checks that the Droid
 * device interface and the Droid renderers are the ones in use. Tree walks an element and its
 * logical children, and Shown collects one element type under the shell's launch stack. RendererOf
 * reads each element's renderer through reflection, so every assertion checks the native control
 * the renderer built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

using Stubs;
using TorvoVik.Droid.UI.Control;
using TorvoVik.Droid.Utils;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace jalraDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheLaunchPage()
        {
            using var app = new AppRun();
            string screen = app.Run("screen");

            Assert.Contains("\"Welcome to\"", screen);
            Assert.Contains("\"CREATE NEW ACCOUNT\"", screen);
            Assert.Contains("\"USE EXISTING ACCOUNT\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }

    [Collection(InProcess.Collection)]
    public class StartInProcessTests
    {
        /// <summary>
        /// Pre-order walk: each element comes before the trees of its logical children.
        /// </summary>
        static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        // The renderer the Android stand-in made for the element (it keeps them to itself)
        static IVisualElementRenderer RendererOf(VisualElement element)
        {
            // The field name and the cast must match the Forms class's private static field; an
            // element with no renderer gives null.
            var rendered = (ConditionalWeakTable<VisualElement, IVisualElementRenderer>)typeof(Forms)
                .GetField("rendered", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return rendered.TryGetValue(element, out var renderer) ? renderer : null;
        }

        static List<T> Shown<T>() where T : Element => Tree(Shell.Instance.LaunchStack).OfType<T>().ToList();

        [Fact]
        public void DeviceAndRenderersRunOnTheAndroidPart()
        {
            // The label check below expects the welcome page, so this test starts signed out.
            InProcess.SignOut();
            InProcess.Run(() =>
            {
                Assert.IsType<DXDeviceInterface_Droid>(DependencyService.Get<DXDeviceInterface>());
                // A precision of 0 compares the sizes rounded to whole units.
                Assert.Equal(Headless.DisplayWidth, DXDevice.ScreenWd(true), 0);
                Assert.Equal(Headless.DisplayHeight, DXDevice.ScreenHt(true), 0);

                // DXLabel_Droid turns the native scrollbar off
                var labels = Shown<DXLabel>();
                Assert.Contains(labels, l => l.Text == "Welcome to");
                foreach (var label in labels)
                {
                    // Every label under the launch stack needs this renderer, not only the welcome
                    // one.
                    var renderer = Assert.IsType<DXLabel_Droid>(RendererOf(label));
                    Assert.False(renderer.Control.VerticalScrollBarEnabled);
                    Assert.Equal(label.Text, renderer.Control.Text);
                }
                return 0;
            });

            // The entries are on the launch stack's Sign In page
            InProcess.Touch("tap USE EXISTING ACCOUNT");
            // The finally block taps back even when an assertion fails, so later tests in the
            // collection start from the launch page.
            try
            {
                InProcess.Run(() =>
                {
                    // DXTextField_Control_Droid centres the text and drops the left padding
                    var entries = Shown<DXTextField_Control>();
                    // The Sign In page is expected to hold exactly two entries.
                    Assert.Equal(2, entries.Count);
                    foreach (var entry in entries)
                    {
                        // The renderer only has to derive from EntryRenderer; Control is then the
                        // native text view whose gravity and padding are read.
                        var renderer = Assert.IsAssignableFrom<EntryRenderer>(RendererOf(entry));
                        Assert.Equal(Android.Views.GravityFlags.Center, renderer.Control.Gravity);
                        Assert.Equal(0, renderer.Control.PaddingLeft);
                    }
                    return 0;
                });
            }
            finally
            {
                InProcess.Touch("tap back");
            }
        }
    }
}
