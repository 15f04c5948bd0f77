using TorvoVik.UI.Card;
using TorvoVik.UI.Control;

namespace jalraDex
{
    /// <summary>
    /// Card page for one kind of item, with an optional "Add New" card at the end of the list.
    /// </summary>
    public abstract class CardPage : DXCardPage
    {
        protected CardPage(object data) : base(data)
        {
        }

        /// <summary>
        /// Adds the "Add New" card last, so call it after the item cards. The type names the
        /// string prefix ("team" shows "Add New Team"); the height should match the item cards,
        /// because every grid row takes the height of the first card.
        /// </summary>
        protected void AddNewCard(string type, double height)
        {
            DXCardNew card = new DXCardNew
            {
                Type = type,
                CardHt = height,
                IsTappable = true,
                CardTapped = OnNewCardTapped
            };

            AddCard(card);
        }

        /// <summary>
        /// Called when the "Add New" card is tapped; pages that add one open their create form
        /// here.
        /// </summary>
        protected virtual void OnNewCardTapped(DXCard card)
        {
            DXSpinner.Instance.Stop();
            card.Reset();
        }
    }
}
