/*
 * Keeps the card pages in navigation order, with the last entry as the one shown. Push and Pop
 * keep the shell's path bar in step with the list. ShowPage loads the page's cards, sets the app
 * bar's back button and title, lays the page out, and makes it the content. IsHome and Pop treat
 * the first page as a root that is never removed.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Container;
using TorvoVik.Utils;

namespace jalraDex
{
	public class PageStack : DXContent
	{
		private readonly List<DXCardPage> pages;

		public int Count => pages.Count;
		/// <summary>
		/// Null when the stack is empty.
		/// </summary>
		public DXCardPage CurrentPage => Count == 0 ? null : pages[Count - 1];
		/// <summary>
		/// True only when the root page alone is stacked.
		/// </summary>
		public bool IsHome => Count == 1;

		public PageStack()
		{
			// presentation
			BackgroundColor = DXStyle.Dark1;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			VerticalOptions = LayoutOptions.FillAndExpand;
			pages = new List<DXCardPage>();
		}

		#region Layout

		public void Refresh()
		{
			ShowPage(CurrentPage);
		}

		public void Clear()
		{
			pages.Clear();
			Shell.Instance.PathBar.ClearAll();
		}

		public void Push(DXCardPage page, string parent, bool display = true)
		{
			pages.Add(page);

			// With display false the page is stacked and still added to the path bar, but it is
			// neither loaded nor shown.
			if (display)
				ShowPage(page);

			PathBarItem item = new PathBarItem
			{
				ActiveText = page.Title,
				InactiveText = parent
			};
			Shell.Instance.PathBar.Push(item);
		}

		public void Pop(bool display = true)
		{
			// The root page is never popped. With one or zero pages this does nothing.
			if (Count <= 1)
				return;

			pages.Remove(CurrentPage);

			// With display false the page is removed from the list, but the shown page and the
			// path bar are left as they were.
			if (display)
			{
				Refresh();
				Shell.Instance.PathBar.Pop();
			}
		}

		private void ShowPage(DXCardPage page)
		{
			page.LoadCards();

			AppBar bar = Shell.Instance.AppBar;
			// The back button appears only when there is something below the current page to
			// return to.
			bar.HasBackButton = Count > 1;
			bar.Title = page.Title;

			// update layout

			UpdateLayout();
			Content = page;
		}

		public override void UpdateLayout(LayoutType type)
		{
			DXCardPage page = CurrentPage;

			// Does nothing on an empty stack.
			if (page == null)
				return;

			page.UpdateLayout(type);
			page.Scroll(false);
		}

		#endregion
	}
}
