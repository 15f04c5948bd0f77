/*
 * Creates, edits and deletes a player on a season's roster. Saving first checks that no other
 * roster player has the same number. It then copies the fields into the existing player, or into a
 * new player added to season.Players, and persists it. Around each save and delete, ValidateName
 * recomputes the DuplicateFirst and DuplicateLast flags across the whole roster so they match the
 * current names. Every path that completes closes the form through the shell.
 */
using TorvoVik.UI.Alert;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;

namespace jalraDex
{
    public class PlayerForm : DXForm
    {
        /// <summary>
        /// Holds the roster that ValidateNumber and ValidateName scan and that new players join.
        /// </summary>
        private readonly Season season;

        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public PlayerForm(Player player, Season season) : base(player, "player", false)
        {
            this.season = season;
            // A new player gets a generated header in place of a full name.
            header.Title = HasData ? player.FullName : CreateHeader();
            imagePanel.Color = season.Color;

            AddControl(new DXTextField() { Key = "first", Title = "player.first", Text = player?.FirstName, MinLength = 1, MaxLength = 32, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "player.first" }, true, true);
            AddControl(new DXTextField() { Key = "last", Title = "player.last", Text = player?.LastName, MinLength = 1, MaxLength = 32, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "player.last" }, true, true);
            // The number is kept as text and limited to the range 0 through 99.
            AddControl(new DXNumericField() { Key = "number", Title = "player.number", Text = player?.Number, MinValue = 0, MaxValue = 99, Hint = HintType.RequiredRange, Help = "player.number" }, true, true);
            AddControl(new DXTextField() { Key = "position", Title = "player.position", Text = player?.Position, MinLength = 1, MaxLength = 32, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "player.position" }, false, false);
            AddControl(new DXTextField() { Key = "nickname", Title = "player.nickname", Text = player?.Nickname, MaxLength = 32, Type = FieldType.CapitalizeWords, Help = "player.nickname" }, false, false);
            AddControl(new DXSelectorField() { Key = "year", Title = "player.year", Items = "player.year", SelectedItem = player?.Year, Hint = HintType.None, Help = "player.year" }, false, false);
            AddControl(new DXTextArea() { Key = "notes", Title = "form.notes", Text = player?.Notes, MaxLength = 1024, Help = "player.notes" }, false, false);

            SetImage(player?.ImageUrl);
            Init();
        }

        /**************************************************************************************/
        /* PROTECTED */
        /**************************************************************************************/

        protected override async void OnDeleteConfirmed()
        {
            // Names are rechecked after the awaited delete, so the duplicate flags reflect the
            // roster at that point.
            base.OnDeleteConfirmed();

            Player player = data as Player;
            await player.Delete(true);
            ValidateName();

            Shell.Instance.HideDataForm(true);
        }

        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();
            Shell.Instance.HideDataForm(true);
        }

        protected override async void OnSaveTapped()
        {
            // A taken number stops the save before the base handler runs, which leaves the form
            // open with the error shown.
            if (!ValidateNumber()) return;
            base.OnSaveTapped();

            string first = GetString("first", true);
            string last = GetString("last", true);
            string number = GetString("number", true);
            string position = GetString("position", false);
            string nickname = GetString("nickname", false);
            string year = GetString("year", false);
            string notes = GetString("notes", false);

            Player player;
            if (HasData)
            {
                player = data as Player;
                player.FirstName = first;
                player.LastName = last;
                player.Number = number;
                player.Position = position;
                player.Nickname = nickname;
                player.Year = year;
                player.Notes = notes;
                // Fields and image are set before ValidateName and Update, so the duplicate check
                // sees the new names.
                await SaveImage(player);
                ValidateName();
                await player.Update();
            }
            else
            {
                player = new Player()
                {
                    FirstName = first,
                    LastName = last,
                    Number = number,
                    Position = position,
                    Nickname = nickname,
                    Year = year,
                    Notes = notes,
                    SeasonId = season.UniqueId,
                    Season = season
                };
                await SaveImage(player);
                // The new player joins season.Players before ValidateName, so its name counts in
                // the duplicate check; it also joins before Create is awaited.
                season.Players.Add(player);
                ValidateName();
                await player.Create();
            }

            Shell.Instance.HideDataForm(true);
        }

        /**************************************************************************************/
        /* PRIVATE */
        /**************************************************************************************/

        private bool ValidateNumber()
        {
            // Numbers are compared as strings, so 7 and 07 count as different. When editing, the
            // player itself is skipped; when adding, data is null and every roster player is
            // compared. The first match shows the roster error and returns false.
            string number = GetString("number", true);
            Player player = data as Player;

            foreach (Player p in season.Players)
            {
                if (!p.Equals(player) && p.Number == number)
                {
                    DXAlert.ShowError("player.roster", "player.err.num");
                    return false;
                }
            }

            return true;
        }

        private void ValidateName()
        {
            // Each player's flags are cleared and then set again from a full comparison, so a name
            // that is no longer shared loses its flag. For example, Ann Lee and Ann Park both get
            // DuplicateFirst, and neither gets DuplicateLast. The work grows with the square of
            // the roster size.
            foreach (Player source in season.Players)
            {
                if (source.DuplicateFirst)
                {
                    source.DuplicateFirst = false;
                }

                if (source.DuplicateLast)
                {
                    source.DuplicateLast = false;
                }

                foreach (Player target in season.Players)
                {
                    // A player is never compared with itself.
                    if (!source.Equals(target))
                    {
                        if (source.FirstName == target.FirstName)
                        {
                            source.DuplicateFirst = true;
                        }

                        if (source.LastName == target.LastName)
                        {
                            source.DuplicateLast = true;
                        }
                    }
                }
            }
        }
    }
}
