// Stand-in for the phone's touch screen: commands, one a line, that show the screen and tap, type, pick, drag
// and swipe in it as a finger would (screen, tap, type, pick, drag, swipe, back, wait, photo, offline, quit);
// "tap TEXT in PLACE" picks among repeated texts the one nearest around the element showing PLACE; "tap outside"
// taps beside the top popup. Like a finger, it reaches only what no popup, open form or disabled parent covers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace Stubs
{
    public static class TouchScreen
    {
        static readonly BindablePropertyKey IsFocusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>Runs each line of the input as a command, letting the app settle after each; ends on quit or end of input.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var echo = input != Console.In || Console.IsInputRedirected;
            Headless.PumpUntilIdle();
            string line;
            while (!Headless.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                {
                    output.WriteLine("> " + line);
                }
                if (!Execute(line, output))
                {
                    return;
                }
                Headless.PumpUntilIdle();
                output.Flush();
            }
        }

        /// <summary>Runs one command; false when it was quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            var command = NextWord(ref line).ToLowerInvariant();
            switch (command)
            {
                case "screen":
                    PrintScreen(output);
                    break;
                case "tap":
                    if (line == "outside")
                    {
                        TapOutside(output);
                    }
                    else
                    {
                        Tap(Unquote(line), output);
                    }
                    break;
                case "drag":
                    var to = line.StartsWith("\"") ? line.IndexOf("\" to ", StringComparison.Ordinal) + 1 : line.IndexOf(" to ", StringComparison.Ordinal);
                    if (to <= 0)
                    {
                        output.WriteLine("drag: say which item to drop where, e.g. drag Digs to Assists");
                    }
                    else
                    {
                        Drag(Unquote(line.Substring(0, to)), Unquote(line.Substring(to + 4)), output);
                    }
                    break;
                case "swipe":
                    Swipe(Unquote(line), output);
                    break;
                case "type":
                    Type(NextWord(ref line), Unquote(line), output);
                    break;
                case "pick":
                    Pick(NextWord(ref line), Unquote(line), output);
                    break;
                case "back":
                    if (Host.Back == null)
                    {
                        output.WriteLine("back: nothing to go back from");
                    }
                    else
                    {
                        Host.Back();
                    }
                    break;
                case "wait":
                    if (double.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                    {
                        Headless.Pump(TimeSpan.FromSeconds(seconds));
                    }
                    else
                    {
                        output.WriteLine("wait: give the seconds to wait, e.g. wait 1.5");
                    }
                    break;
                case "photo":
                    var path = Unquote(line);
                    if (File.Exists(path))
                    {
                        Host.PhotoPath = Path.GetFullPath(path);
                    }
                    else
                    {
                        output.WriteLine($"photo: no such file: {path}");
                    }
                    break;
                case "offline":
                    if (line == "on" || line == "off")
                    {
                        Host.Offline = line == "on";
                        Xamarin.Essentials.Connectivity.OnChanged();
                    }
                    else
                    {
                        output.WriteLine("offline: say on or off");
                    }
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine($"unknown command: {command} (screen, tap, type, pick, drag, swipe, back, wait, photo, offline, quit)");
                    break;
            }
            return true;
        }

        // A word, or a "quoted phrase", taken off the front of the line.
        static string NextWord(ref string line)
        {
            line = line.TrimStart();
            string word;
            if (line.StartsWith("\""))
            {
                var end = line.IndexOf('"', 1);
                end = end < 0 ? line.Length : end;
                word = line.Substring(1, end - 1);
                line = end + 1 < line.Length ? line.Substring(end + 1) : "";
            }
            else
            {
                var end = line.IndexOf(' ');
                end = end < 0 ? line.Length : end;
                word = line.Substring(0, end);
                line = line.Substring(end);
            }
            line = line.Trim();
            return word;
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
        }

        // What the finger can reach, topmost first: the popups (last opened first), then the top page.
        static List<Element> Roots()
        {
            var roots = new List<Element>();
            for (var i = Host.Popups.Count - 1; i >= 0; i--)
            {
                roots.Add(Host.Popups[i]);
            }
            var main = Application.Current?.MainPage;
            if (main != null)
            {
                roots.Add(main.Navigation.ModalStack.LastOrDefault() ?? main);
            }
            return roots;
        }

        static bool IsShown(Element element)
        {
            return !(element is VisualElement visual) || (visual.IsVisible && visual.Opacity > 0);
        }

        // The children that are on screen, in drawing order.
        static IEnumerable<Element> Children(Element element)
        {
            if (element is IPageContainer<Page> container)
            {
                return container.CurrentPage == null ? Enumerable.Empty<Element>() : new Element[] { container.CurrentPage };
            }
            if (element is FlyoutPage flyout)
            {
                return flyout.IsPresented ? new Element[] { flyout.Detail, flyout.Flyout } : new Element[] { flyout.Detail };
            }
            return element.LogicalChildren.Where(c => c is VisualElement && IsShown(c));
        }

        // The element and everything shown inside it, depth first.
        static IEnumerable<Element> Shown(Element root)
        {
            if (!IsShown(root))
            {
                yield break;
            }
            yield return root;
            foreach (var child in Children(root))
            {
                foreach (var element in Shown(child))
                {
                    yield return element;
                }
            }
        }

        // The texts an element shows to the eye.
        static IEnumerable<string> Texts(Element element)
        {
            switch (element)
            {
                case Label label:
                    return new[] { label.FormattedText != null ? label.FormattedText.ToString() : label.Text };
                case Button button:
                    return new[] { button.Text };
                case Entry entry:
                    return new[] { entry.IsPassword ? null : entry.Text, entry.Placeholder };
                case Editor editor:
                    return new[] { editor.Text, editor.Placeholder };
                case SearchBar search:
                    return new[] { search.Text, search.Placeholder };
                case Picker picker:
                    return new[] { picker.SelectedIndex < 0 ? null : picker.Items.ElementAtOrDefault(picker.SelectedIndex), picker.Title };
                case IPickTarget target:
                    return new[] { target.Hint };
                case SkiaSharp.Views.Forms.SKCanvasView canvas:
                    return new[] { Painted(canvas, "Text"), Painted(canvas, "Resource") };
                default:
                    return Enumerable.Empty<string>();
            }
        }

        // What a canvas paints, read from the app's own drawing views: a text or an icon's name.
        static string Painted(Element canvas, string property)
        {
            var info = canvas.GetType().GetProperty(property);
            return info?.PropertyType == typeof(string) && info.CanRead ? info.GetValue(canvas) as string : null;
        }

        static readonly Func<string, string, bool>[] Matches =
        {
            (text, wanted) => text == wanted,
            (text, wanted) => string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase),
            (text, wanted) => text.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0
        };

        // The first shown element with a text matching: exact, else ignoring case, else containing it.
        static Element FindText(Element root, string wanted, Func<Element, IEnumerable<string>> texts)
        {
            foreach (var match in Matches)
            {
                var found = Shown(root).FirstOrDefault(e => texts(e).Any(t => !string.IsNullOrEmpty(t) && match(t, wanted)));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // A field hinted with the name, else the first field near a label showing the name.
        static Element FindField(string name, Func<Element, bool> isField, Func<Element, string> hint)
        {
            foreach (var root in Roots())
            {
                var hinted = FindText(root, name, e => isField(e) ? new[] { hint(e) } : Enumerable.Empty<string>());
                if (hinted != null)
                {
                    return hinted;
                }
                var label = FindText(root, name, e => e is Label ? Texts(e) : Enumerable.Empty<string>());
                for (var parent = label?.Parent; parent != null && parent != root.Parent; parent = parent.Parent)
                {
                    var field = Shown(parent).FirstOrDefault(isField);
                    if (field != null)
                    {
                        return field;
                    }
                }
            }
            return null;
        }

        static void PrintScreen(TextWriter output)
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                output.WriteLine("(no page is shown)");
                return;
            }
            Print(main.Navigation.ModalStack.LastOrDefault() ?? main, 0, true, output);
            for (var i = 0; i < Host.Popups.Count; i++)
            {
                output.WriteLine($"popup {i + 1}:");
                Print(Host.Popups[i], 1, true, output);
            }
        }

        // Prints an element and what is inside it; elements that show nothing and only wrap one child are left out.
        static void Print(Element element, int depth, bool root, TextWriter output)
        {
            if (!IsShown(element))
            {
                return;
            }
            var children = Children(element).ToList();
            var about = Describe(element);
            var printed = root || about.Length > 0 || children.Count > 1;
            if (printed)
            {
                output.WriteLine(new string(' ', depth * 2) + element.GetType().Name + about);
            }
            foreach (var child in children)
            {
                Print(child, printed ? depth + 1 : depth, false, output);
            }
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
        }

        static string Describe(Element element)
        {
            var parts = new List<string>();
            switch (element)
            {
                case Page page when !string.IsNullOrEmpty(page.Title):
                    parts.Add(Quote(page.Title));
                    break;
                case Label _:
                case Button _:
                    var text = Texts(element).FirstOrDefault();
                    if (!string.IsNullOrEmpty(text))
                    {
                        parts.Add(Quote(text));
                    }
                    break;
                case SkiaSharp.Views.Forms.SKCanvasView canvas:
                    var painted = Painted(canvas, "Text");
                    var icon = Painted(canvas, "Resource");
                    if (!string.IsNullOrEmpty(painted))
                    {
                        parts.Add(Quote(painted));
                    }
                    if (!string.IsNullOrEmpty(icon))
                    {
                        parts.Add("icon=" + icon);
                    }
                    break;
                case Entry entry:
                    parts.Add("text=" + Quote(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text));
                    if (!string.IsNullOrEmpty(entry.Placeholder))
                    {
                        parts.Add("placeholder=" + Quote(entry.Placeholder));
                    }
                    break;
                case Editor editor:
                    parts.Add("text=" + Quote(editor.Text));
                    if (!string.IsNullOrEmpty(editor.Placeholder))
                    {
                        parts.Add("placeholder=" + Quote(editor.Placeholder));
                    }
                    break;
                case SearchBar search:
                    parts.Add("text=" + Quote(search.Text));
                    if (!string.IsNullOrEmpty(search.Placeholder))
                    {
                        parts.Add("placeholder=" + Quote(search.Placeholder));
                    }
                    break;
                case Picker picker:
                    parts.Add("title=" + Quote(picker.Title));
                    parts.Add("selected=" + Quote(Texts(picker).First()));
                    parts.Add($"items={picker.Items.Count}");
                    break;
                case DatePicker date:
                    parts.Add("date=" + date.Date.ToString(date.Format));
                    break;
                case TimePicker time:
                    parts.Add("time=" + DateTime.Today.Add(time.Time).ToString(time.Format));
                    break;
                case Switch toggle:
                    parts.Add(toggle.IsToggled ? "[on]" : "[off]");
                    break;
                case CheckBox check:
                    parts.Add(check.IsChecked ? "[checked]" : "[unchecked]");
                    break;
                case RadioButton radio:
                    parts.Add(Quote(radio.Content?.ToString()));
                    parts.Add(radio.IsChecked ? "[checked]" : "[unchecked]");
                    break;
                case Slider slider:
                    parts.Add("value=" + slider.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case Stepper stepper:
                    parts.Add("value=" + stepper.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case Image image when image.Source is FileImageSource file:
                    parts.Add("image=" + file.File);
                    break;
                case Image image when image.Source is UriImageSource uri:
                    parts.Add("image=" + uri.Uri);
                    break;
            }
            if (element is IPickTarget target)
            {
                parts.Add("hint=" + Quote(target.Hint));
                parts.Add($"items={target.Items?.Count ?? 0}");
            }
            if (!string.IsNullOrEmpty(element.AutomationId))
            {
                parts.Add("id=" + element.AutomationId);
            }
            if (Disabled(element))
            {
                parts.Add("[disabled]");
            }
            if (!(element is Button) && Tappable(element))
            {
                parts.Add("[tap]");
            }
            return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
        }

        static bool Tappable(Element element)
        {
            // Entries, editors, search bars and pickers count as tappable only through gesture
            // recognizers. A finger's tap would focus them, but here they are reached through type
            // and pick instead.
            return element is Button || element is CheckBox || element is Switch || element is RadioButton
                || (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.NumberOfTapsRequired <= 1))
                || (element is IGestureElement gestures && gestures.Gestures.Listens(element));
        }

        // The element showing the text, or with that id or type name, within the root; one that reacts to a tap first.
        static Element Find(Element root, string wanted)
        {
            // A field's typed text is not aimed at: "tap DELETE" after typing DELETE means the button.
            Func<Element, IEnumerable<string>> shown = e => e is InputView ? Texts(e).Skip(1) : Texts(e);
            Func<Element, IEnumerable<string>> reacting = e => Reacts(e) ? shown(e) : Enumerable.Empty<string>();
            return FindText(root, wanted, reacting) ?? FindText(root, wanted, shown)
                ?? Shown(root).FirstOrDefault(e => e.AutomationId == wanted || e.GetType().Name == wanted);
        }

        // Off for a finger: not enabled, or drawn disabled by the app's own button (its isDisabled state).
        static bool Disabled(Element element)
        {
            return element is VisualElement visual && (!visual.IsEnabled
                || element.GetType().GetField("isDisabled", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(element) as bool? == true);
        }

        static bool Reacts(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (Tappable(element))
                {
                    return true;
                }
            }
            return false;
        }

        // The element showing the text, if a finger can reach it: in the top popup, or on the page when none is open,
        // with nothing over it and no disabled parent; else null, and why is told.
        static Element Reach(string command, string wanted, TextWriter output)
        {
            Element target = null;
            var roots = Roots();
            foreach (var root in roots)
            {
                target = Find(root, wanted);
                // "TEXT in PLACE": a text shown more than once, taken nearest around the element showing PLACE
                var split = wanted.LastIndexOf(" in ", StringComparison.Ordinal);
                for (var around = target == null && split > 0 ? Find(root, wanted.Substring(split + 4)) : null; target == null && around != null; around = around.Parent)
                {
                    target = Find(around, wanted.Substring(0, split));
                }
                if (target != null)
                {
                    if (root != roots[0])
                    {
                        output.WriteLine($"{command}: \"{wanted}\" is under a popup");
                        return null;
                    }
                    break;
                }
            }
            if (target == null)
            {
                output.WriteLine($"{command}: nothing on the screen shows \"{wanted}\"");
                return null;
            }
            if (Covered(target))
            {
                output.WriteLine($"{command}: \"{wanted}\" is covered");
                return null;
            }
            for (var element = target; element != null; element = element.Parent)
            {
                if (Disabled(element))
                {
                    output.WriteLine($"{command}: \"{wanted}\" is disabled");
                    return null;
                }
            }
            return target;
        }

        // Whether, in one of the element's parents, something drawn later lies over its middle and takes the touch.
        static bool Covered(Element element)
        {
            // Only the element's middle point is tested, while a finger could still reach any
            // uncovered edge of it.
            var visual = element as VisualElement;
            var point = visual == null ? Point.Zero : new Point(visual.Width / 2, visual.Height / 2);
            for (; element is VisualElement inner && element.Parent is Layout parent; element = parent)
            {
                point = new Point(point.X + inner.X + inner.TranslationX, point.Y + inner.Y + inner.TranslationY);
                if (parent is ScrollView scroll)
                {
                    // scrolled so far that the element shows
                    point = new Point(Math.Max(0, Math.Min(point.X - scroll.ScrollX, scroll.Width - 1)), Math.Max(0, Math.Min(point.Y - scroll.ScrollY, scroll.Height - 1)));
                }
                else if (Children(parent).SkipWhile(c => c != element).Skip(1).Any(c => Takes(c, point)))
                {
                    return true;
                }
            }
            return false;
        }

        // Whether the element, or one inside it, lies under the point (in its parent's coordinates) and takes a touch
        // there: one that reacts to a tap, or that has a background (a view drawn over the page, as an open form).
        static bool Takes(Element element, Point point)
        {
            var visual = (VisualElement)element;
            point = new Point(point.X - visual.X - visual.TranslationX, point.Y - visual.Y - visual.TranslationY);
            return !visual.InputTransparent && point.X >= 0 && point.Y >= 0 && point.X < visual.Width && point.Y < visual.Height
                && (Tappable(element) || visual.BackgroundColor.A > 0 || Children(element).Any(c => Takes(c, point)));
        }

        static void Tap(string wanted, TextWriter output)
        {
            var target = Reach("tap", wanted, output);
            if (target == null)
            {
                return;
            }
            // The finger lands on the middle of the element; the point is kept in each ancestor's coordinates.
            var visual = target as VisualElement;
            var point = visual == null ? Point.Zero : new Point(visual.Width / 2, visual.Height / 2);
            for (var element = target; element != null; element = element.Parent)
            {
                if (Tappable(element))
                {
                    TapOn(element, point);
                    return;
                }
                if (element is VisualElement inner)
                {
                    point = new Point(point.X + inner.X, point.Y + inner.Y);
                }
            }
            output.WriteLine($"tap: \"{wanted}\" does not react to a tap");
        }

        // A tap beside the top popup: it closes unless it stays open on such taps.
        static void TapOutside(TextWriter output)
        {
            var popup = Host.Popups.LastOrDefault() as SfPopupLayout;
            if (popup == null)
            {
                output.WriteLine("tap outside: no popup is open");
            }
            else if (popup.StaysOpen)
            {
                output.WriteLine("tap outside: the popup stays open");
            }
            else
            {
                popup.Dismiss();
            }
        }

        static SfListView ListOf(Element element)
        {
            for (; element != null && !(element is SfListView); element = element.Parent)
            {
            }
            return (SfListView)element;
        }

        // Holds the item showing the text and drops it where the item showing the other text is, as the list's own drag does.
        static void Drag(string wanted, string onto, TextWriter output)
        {
            var item = Reach("drag", wanted, output);
            var place = item == null ? null : Reach("drag", onto, output);
            if (place == null)
            {
                return;
            }
            var list = ListOf(item);
            if (list == null || list != ListOf(place) || list.IndexOf(place) < 0 || !list.MoveItem(list.IndexOf(item), list.IndexOf(place)))
            {
                output.WriteLine($"drag: \"{wanted}\" can't be dragged to \"{onto}\"");
            }
        }

        // Swipes the list item showing the text to the left, as the list's own swipe does.
        static void Swipe(string wanted, TextWriter output)
        {
            var item = Reach("swipe", wanted, output);
            var list = item == null ? null : ListOf(item);
            if (item != null && (list == null || !list.SwipeItem(list.IndexOf(item))))
            {
                output.WriteLine($"swipe: \"{wanted}\" can't be swiped");
            }
        }

        static void TapOn(Element element, Point point)
        {
            switch (element)
            {
                case Button button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return;
            }
            if (element is IGestureElement gestures && gestures.Gestures.Listens(element))
            {
                gestures.Gestures.Tap(element, point);
            }
            if (element is View view)
            {
                // Only recognizers that need at most one tap fire, so a double-tap gesture, which
                // a finger can make, is never sent.
                foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(g => g.NumberOfTapsRequired <= 1).ToList())
                {
                    recognizer.SendTapped(view);
                }
            }
        }

        static void SetFocus(VisualElement element, bool focused)
        {
            element.SetValueFromRenderer(IsFocusedKey, focused);
        }

        static void Type(string field, string text, TextWriter output)
        {
            var found = FindField(field, e => e is Entry || e is Editor || e is SearchBar, e =>
                e is Entry entry ? entry.Placeholder : e is Editor editor ? editor.Placeholder : ((SearchBar)e).Placeholder);
            if (found == null)
            {
                output.WriteLine($"type: no field hinted or labelled \"{field}\"");
                return;
            }
            var input = (InputView)found;
            if (!input.IsEnabled || input.IsReadOnly)
            {
                output.WriteLine($"type: \"{field}\" can't be typed in");
                return;
            }
            SetFocus(input, true);
            // As on a keyboard: the old text is cleared, then each key adds its character.
            if (!string.IsNullOrEmpty(input.Text))
            {
                input.Text = "";
            }
            // Every character goes in whatever the field's Keyboard is, while on a phone a numeric
            // keyboard offers only digits and a few signs.
            foreach (var key in text)
            {
                input.Text += key;
            }
            // Each typed text ends as if the return key were pressed: Completed is sent, or the
            // search button for a SearchBar, and the field then loses focus. A real keyboard does
            // this only on that key.
            switch (input)
            {
                case Entry entry:
                    entry.SendCompleted();
                    break;
                case Editor editor:
                    editor.SendCompleted();
                    break;
                case SearchBar search:
                    search.OnSearchButtonPressed();
                    break;
            }
            SetFocus(input, false);
        }

        static void Pick(string field, string item, TextWriter output)
        {
            var found = FindField(field, e => e is IPickTarget || e is Picker || e is DatePicker || e is TimePicker, e =>
                e is IPickTarget target ? target.Hint : e is Picker picker ? picker.Title : null);
            if (found == null)
            {
                output.WriteLine($"pick: no selector hinted or labelled \"{field}\"");
                return;
            }
            if (found is VisualElement visual && !visual.IsEnabled)
            {
                output.WriteLine($"pick: \"{field}\" is disabled");
                return;
            }
            switch (found)
            {
                case IPickTarget target:
                    var index = IndexOf(target.Items, item);
                    if (index < 0)
                    {
                        output.WriteLine($"pick: \"{field}\" has no item \"{item}\" ({string.Join(", ", target.Items)})");
                        return;
                    }
                    target.Pick(index);
                    break;
                case Picker picker:
                    var position = IndexOf(picker.Items, item);
                    if (position < 0)
                    {
                        output.WriteLine($"pick: \"{field}\" has no item \"{item}\" ({string.Join(", ", picker.Items)})");
                        return;
                    }
                    // The item is set at once. On a phone a tap on a Picker opens the platform's
                    // list dialog first; here only the focus goes on and off around the choice.
                    SetFocus(picker, true);
                    picker.SelectedIndex = position;
                    SetFocus(picker, false);
                    break;
                case DatePicker date:
                    if (!DateTime.TryParse(item, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                    {
                        output.WriteLine($"pick: \"{item}\" is not a date (e.g. 2026-03-31)");
                        return;
                    }
                    // As with the Picker, the date is set without the calendar dialog that a tap
                    // opens on a phone.
                    SetFocus(date, true);
                    date.Date = day.Date;
                    SetFocus(date, false);
                    break;
                case TimePicker time:
                    if (!TimeSpan.TryParse(item, CultureInfo.InvariantCulture, out var clock))
                    {
                        output.WriteLine($"pick: \"{item}\" is not a time (e.g. 18:30)");
                        return;
                    }
                    // The time is set directly, without the clock dialog that a tap opens on a
                    // phone.
                    SetFocus(time, true);
                    time.Time = clock;
                    SetFocus(time, false);
                    break;
            }
        }

        static int IndexOf(IList<string> items, string wanted)
        {
            foreach (var match in Matches)
            {
                for (var i = 0; i < (items?.Count ?? 0); i++)
                {
                    if (items[i] != null && match(items[i], wanted))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }
}
