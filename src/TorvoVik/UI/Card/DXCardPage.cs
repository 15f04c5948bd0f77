/*
 * Base for scrolling pages that arrange a list of cards in a grid whose column count follows the
 * layout type. Subclasses fill the list through LoadCards and AddCard. UpdateLayout then sets the
 * padding, rebuilds the grid from the current cards and passes the layout type to each card. It is
 * the only step that places cards in the grid, so cards added or cleared later show up only after
 * the next UpdateLayout. With no cards, the grid shows an empty message built from Title.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SkiaSharp;
using TorvoVik.UI.Control;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using TorvoVik.Data.Model;

namespace TorvoVik.UI.Card;

public abstract class DXCardPage : DXScroll
{
    protected const double BasePadding = 15;
    /// <summary>
    /// Kept as given; the base class never reads it.
    /// </summary>
    protected readonly object data;
    protected DXGridLayout layout;
    protected List<DXCard> cards;
    /// <summary>
    /// Set by UpdateGrid to the row count of the last grid built. It keeps its old value when there
    /// are no cards.
    /// </summary>
    protected int rowCount;

    protected DXCardPage(object data)
    {
        this.data = data;
        BackgroundColor = DXStyle.Dark1;
        layout = new DXGridLayout
        {
            RowSpacing = BasePadding,
            ColumnSpacing = BasePadding,
            BackgroundColor = DXStyle.Dark1
        };
        Content = layout;
        cards = new List<DXCard>();
        // Start by default, so Scroll goes to the top unless End is set.
        ScrollPosition = ScrollToPosition.Start;
    }

    public abstract void LoadCards();
    public string Title { get; protected set; }
    public ScrollToPosition ScrollPosition { get; set; }
    
    // CARDS ///////////////////////////////////////////////////////////////////
    
    protected void AddCard(DXCard card)
    {
        cards.Add(card);
    }

    /// <summary>
    /// Matches cards by Equals on their Data, so every card showing the same model is refreshed.
    /// Cards with no data are skipped.
    /// </summary>
    public void UpdateCard(DXModel model)
    {
        foreach (var card in cards)
        {
            var cardData = card.Data;
            if (cardData is not null && cardData.Equals(model))
            {
                card.Update(model);
            }
        }
    }

    /// <summary>
    /// Empties only the card list. The grid keeps its views until UpdateLayout rebuilds it.
    /// </summary>
    protected void Clear()
    {
        cards.Clear();
    }
    
    // UTILITY /////////////////////////////////////////////////////////////////

    public void Reset()
    {
        foreach (var card in cards)
        {
            card.Reset();
        }
    }

    /// <summary>
    /// Every row gets the first card's height, so the cards are expected to share one height.
    /// UpdateGrid calls this only when there is at least one card, so -1 does not reach the grid
    /// from there.
    /// </summary>
    private double GetCardHt()
    {
        if (cards.Count > 0)
        {
            return cards[0].GetViewHt();
        }
        return -1;
    }

    public void Scroll(bool animated = false)
    {
        if (ScrollPosition == ScrollToPosition.End && cards.Count > 0)
        {
            // The last card is the one in the bottom row.
            var card = cards[^1];
            ScrollToView(card, animated);
        }
        else
        {
            ScrollToTop(animated);
        }
    }
    
    // LAYOUT //////////////////////////////////////////////////////////////////
    
    private void AddEmpty()
    {
        var message = DXString.Get("card.empty", Title);
        var label = new DXLabel
        {
            Text = message,
            TextColor = DXStyle.Dark3,
            FontResource = DXLabel.FontType.RobotoBoldItalic,
            FontSize = 30,
            Horizontal = LayoutOptions.Center,
            Vertical = LayoutOptions.Center
        };
        
        // The two star rows split the height one third to two thirds, and the message sits in the
        // top third.
        layout.AddStarRow(33);
        layout.AddStarRow(67);
        layout.Add(label, 0, 0);
    }

    public override void UpdateLayout(LayoutType type)
    {
        // The bottom padding is dropped on iOS. The left and right safe-area insets are added on
        // top of the base padding.
        var bottom = DXDevice.IsIOS ? 0 : BasePadding;
        var baseInsets = new Thickness(BasePadding, BasePadding, BasePadding, bottom);
        Padding = baseInsets.AddPadding(DXDevice.SafeAreaLR());
        
        // Landscape gets three columns, Portrait and MobileLandscape two, and MobilePortrait one.
        // Any other layout type leaves the grid as it was, but still updates padding, cards and
        // spinner.
        switch (type)
        {
            case LayoutType.Landscape:
                UpdateGrid(3);
                break;
            case LayoutType.Portrait:
                UpdateGrid(2);
                break;
            case LayoutType.MobileLandscape:
                UpdateGrid(2);
                break;
            case LayoutType.MobilePortrait:
                UpdateGrid(1);
                break;
        }

        foreach (var card in cards)
        {
            card.UpdateLayout(type);
        }
        
        // Stops the shared spinner once layout is done.
        DXSpinner.Instance.Stop();
    }

    private void UpdateGrid(int colCount)
    {
        layout.ClearAll();
        int cardCount = cards.Count;

        if (cardCount > 0)
        {
            // Rounds up: 5 cards in 2 columns give 5 / 2 = 2 rows, plus one for the remainder, so
            // 3 rows.
            rowCount = cardCount / colCount;
            if (cardCount % colCount != 0) rowCount++;
            
            for (int row = 0; row < rowCount; row++)
            {
                layout.AddFixedRow(GetCardHt());
            }

            for (int col = 0; col < colCount; col++)
            {
                layout.AddStarColumn();
            }
            
            for (int row = 0; row < rowCount; row++)
            {
                for (int col = 0; col < colCount; col++)
                {
                    // Cards fill each row left to right. With 5 cards in 2 columns, the last row
                    // holds only index 4 in column 0, and the check below leaves column 1 empty.
                    int index = row * colCount + col;
                    if (cardCount > index)
                    {
                        var card = cards[index];
                        // Unless the card is new, its Background view goes into the same cell
                        // first, so the card added after it is drawn on top.
                        if (!card.IsNew)
                        {
                            layout.Add(card.Background, col, row);
                        }
                        layout.Add(card, col, row);
                    }
                }
            }
        }
        else
        {
            AddEmpty();
        }
    }
}
