/*
 * Represents one venue stored in the Venues collection and linked to a season by SeasonId.
 * Season.Populate assigns its parent, which BuildData and Delete(true) use, and equality and
 * hashing go by UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Plugin.CloudFirestore.Attributes;
using SkiaSharp;
using Xamarin.Forms;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class Venue : DXImageModel
    {
        public const string CollectionKey = "Venues";

        #region Data

        public string Name { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public string Notes { get; set; }

        public string SeasonId { get; set; }

        /// <summary>
        /// The display name is the venue's Name; Season.GetVenueByName matches it
        /// case-insensitively.
        /// </summary>
        [Ignored] public override string ObjectName { get { return Name; } }

        [Ignored] public Season Season { get; set; }

        #endregion

        #region Initialization

        public Venue()
        {
            BaseCollectionKey = CollectionKey;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Venue venue))
                return false;

            return venue.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds every event of the parent season held at this venue into the shared data object and
        /// returns it.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Event ev in Season.Events)
            {
                if (Equals(ev.Venue))
                    await ev.BuildData(data);
            }

            return data;
        }

        public static bool CanCreate(Season season)
        {
            return (Shell.CurrentUser.IsAdmin || !season.IsSample);
        }

        public void Populate(Season season)
        {
            Season = season;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// With remove true, the venue is also taken out of the season's list before the stored
        /// record is deleted.
        /// </summary>
        public async override Task Delete(bool remove = false)
        {
            if (remove)
                Season.Venues.Remove(this);

            await base.Delete();
        }

        #endregion
    }
}
