/*
 * Represents one statistician record in the Statisticians collection, linked to a season by
 * SeasonId. Season.Populate gives each loaded statistician its parent season, which BuildData and
 * Delete(true) need. Equality and hashing use UniqueId, so list lookups and removal match stored
 * records rather than instances.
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
    public class Statistician : DXImageModel
    {
        public const string CollectionKey = "Statisticians";

        #region Data

        public string Type { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Nickname { get; set; }

        public string Notes { get; set; }

        public string SeasonId { get; set; }

        /// <summary>
        /// TypeName resolves Type through the statistician type lookup table; it and the other
        /// Ignored properties are not stored.
        /// </summary>
        [Ignored] public string TypeName { get { return DXString.GetLookupValue("statistician.type", Type); } }

        [Ignored] public string FullName { get { return FirstName + " " + LastName; } }

        [Ignored] public override string ObjectName { get { return FullName; } }

        [Ignored] public Season Season { get; set; }

        #endregion

        #region Initialization

        public Statistician()
        {
            BaseCollectionKey = CollectionKey;
        }

        /// <summary>
        /// Equal when the other object is a statistician with the same UniqueId; anything else,
        /// including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Statistician statistician))
                return false;

            return statistician.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Feeds every event in the parent season recorded by this statistician into the shared
        /// data object and returns it; Season must be set first.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Event ev in Season.Events)
            {
                if (Equals(ev.Statistician))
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

        public static async Task<Statistician> Read(string uniqueId)
        {
            return await Read<Statistician>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// With remove true, the statistician also leaves the season's in-memory list before the
        /// stored record is deleted.
        /// </summary>
        public async override Task Delete(bool remove = false)
        {
            if (remove)
                Season.Statisticians.Remove(this);

            await base.Delete();
        }

        #endregion
    }
}
