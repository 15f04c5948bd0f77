/*
 * Represents one coach stored in the Coaches collection and tied to a season through SeasonId.
 * Season.Populate hands each loaded coach its parent season through Populate, and both BuildData
 * and Delete(true) depend on that reference. Equality and hashing go by UniqueId, so list lookups
 * and removal match stored records rather than object instances.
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
    public class Coach : DXImageModel
    {
        public const string CollectionKey = "Coaches";

        /// <summary>
        /// These are the values stored in Type; IsHead compares against HeadKey, and
        /// Season.GetHomeCoach returns the first coach for which that holds.
        /// </summary>
        public const string HeadKey = "head";
        public const string AssistantKey = "asst";
        public const string ManagerKey = "manager";

        #region Data

        public string Type { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Nickname { get; set; }

        public string Notes { get; set; }

        public string SeasonId { get; set; }

        /// <summary>
        /// Properties marked Ignored are computed in memory and are not written to the store;
        /// TypeName resolves Type through the coach type lookup table.
        /// </summary>
        [Ignored] public string TypeName { get { return DXString.GetLookupValue("coach.type", Type); } }

        [Ignored] public string FullName { get { return FirstName + " " + LastName; } }

        [Ignored] public override string ObjectName { get { return FullName; } }

        [Ignored] public bool IsHead { get { return Type == HeadKey; } }

        [Ignored] public Season Season { get; set; }

        #endregion

        #region Initialization

        public Coach()
        {
            BaseCollectionKey = CollectionKey;
        }

        /// <summary>
        /// Two coach objects with the same UniqueId compare equal; a non-coach or null argument
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Coach coach))
                return false;

            return coach.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the analysis of every event in the parent season whose coach equals this one into
        /// the shared data object and returns it; Season must already be set by Populate.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Event ev in Season.Events)
            {
                if (Equals(ev.Coach))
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

        public static async Task<Coach> Read(string uniqueId)
        {
            return await Read<Coach>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// With remove true, the coach is also dropped from the season's in-memory Coaches list,
        /// matched by UniqueId through Equals, before the stored record is deleted.
        /// </summary>
        public async override Task Delete(bool remove = false)
        {
            if (remove)
                Season.Coaches.Remove(this);

            await base.Delete();
        }

        #endregion
    }
}
