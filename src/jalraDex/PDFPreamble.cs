/*
 * Draws the heading block under the logo and, as a side effect, fills the config's Team, Date and
 * Line1 to Line4 for the filename and email. Draw picks a layout from the analysis scope string.
 * Each layout casts ScopeObject to the type for that scope, writes the config, then draws up to
 * three lines: the first starts four spacing units below y, and each later one starts one unit
 * below the previous bottom. An unknown scope draws nothing, leaves the config untouched and
 * returns y.
 */
using TorvoVik.Data.Model;
using TorvoVik.UI;
using TorvoVik.Utils;
using System;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;

namespace jalraDex
{
    public class PDFPreamble
    {
        private readonly PDFConfig config;
        private readonly PdfPage page;
        private readonly AnalyzeData data;

        /// <summary>
        /// Computed once from the dark style color and used for all preamble text.
        /// </summary>
        private static readonly PdfColor TextColor = PDFUtils.GetColor(DXStyle.Dark1);

        public PDFPreamble(PDFConfig config, PdfPage page)
        {
            this.config = config;
            this.page = page;
            data = config.Data;
        }

        /// <summary>
        /// Returns the new bottom y so PDFReport can keep stacking content. The player, drill,
        /// metric, coach, statistician and venue scopes share DrawModel, which takes team and
        /// season from data.Season rather than from the scope object.
        /// </summary>
        public float Draw(float y)
        {
            return data.Scope switch
            {
                "organization" => DrawOrganization(y),
                "team" => DrawTeam(y),
                "season" => DrawSeason(y),
                "event" => DrawEvent(y),
                "activity" => DrawActivity(y),
                "player" => DrawModel(y),
                "drill" => DrawModel(y),
                "metric" => DrawModel(y),
                "coach" => DrawModel(y),
                "statistician" => DrawModel(y),
                "venue" => DrawModel(y),
                _ => y
            };
        }

        #region Specific preambles

        /// <summary>
        /// An organization has no date of its own, so Date is the export time and the second line
        /// is the career label. Example: with Spacing 2, the name starts at y+8 and the label 2
        /// points below the name's bottom.
        /// </summary>
        private float DrawOrganization(float y)
        {
            Organization org = data.ScopeObject as Organization;
            string name = org.Name;
            string title = GetCareer();
            config.Team = org.Name;
            config.Date = DateTimeOffset.Now;
            config.Line1 = GetTitle();
            config.Line2 = name;
            config.Line3 = title;
            config.Line4 = null;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(name, yy + delta * 4);
            yy = DrawLine2(title, yy + delta);
            return yy;
        }

        private float DrawTeam(float y)
        {
            Team team = data.ScopeObject as Team;
            string tname = GetTeam(team);
            string title = GetCareer();
            config.Team = tname;
            config.Date = DateTimeOffset.Now;
            config.Line1 = GetTitle();
            config.Line2 = tname;
            config.Line3 = title;
            config.Line4 = null;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(tname, yy + delta * 4);
            yy = DrawLine2(title, yy + delta);
            return yy;
        }

        /// <summary>
        /// A season report is dated by the season's start date.
        /// </summary>
        private float DrawSeason(float y)
        {
            Season season = data.ScopeObject as Season;
            string tname = GetTeam(season.Team);
            string sname = GetSeason(season);
            config.Team = tname;
            config.Date = season.StartDate;
            config.Line1 = GetTitle();
            config.Line2 = tname;
            config.Line3 = sname;
            config.Line4 = null;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(tname, yy + delta * 4);
            yy = DrawLine2(sname, yy + delta);
            return yy;
        }

        /// <summary>
        /// Dated by the event's start time; the venue name fills Line4 and the third drawn line,
        /// and when it is null DrawLine3 draws nothing.
        /// </summary>
        private float DrawEvent(float y)
        {
            Event evt = data.ScopeObject as Event;
            string tname = GetTeam(evt.Team);
            string ename = GetEvent(evt);
            string vname = GetVenue(evt.Venue);
            DateTimeOffset dt = evt.StartTime;
            config.Team = tname;
            config.Date = dt;
            config.Line1 = GetTitle();
            config.Line2 = tname;
            config.Line3 = ename;
            config.Line4 = vname;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(tname, yy + delta * 4);
            yy = DrawLine2(ename, yy + delta);
            yy = DrawLine3(vname, yy + delta);
            return yy;
        }

        /// <summary>
        /// Team and event come from the activity's event, and the date is the activity's own start
        /// time.
        /// </summary>
        private float DrawActivity(float y)
        {
            Activity activity = data.ScopeObject as Activity;
            Event evt = activity.Event;
            string tname = GetTeam(evt.Team);
            string ename = GetEvent(evt);
            string aname = GetActivity(activity);
            DateTimeOffset dt = activity.StartTime;
            config.Team = tname;
            config.Date = dt;
            config.Line1 = GetTitle();
            config.Line2 = tname;
            config.Line3 = ename;
            config.Line4 = aname;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(tname, yy + delta * 4);
            yy = DrawLine2(ename, yy + delta);
            yy = DrawLine3(aname, yy + delta);
            return yy;
        }

        /// <summary>
        /// The model's name comes first, then team and season, with Date set to the season's start.
        /// </summary>
        private float DrawModel(float y)
        {
            DXModel model = data.ScopeObject as DXModel;
            Season season = data.Season;
            string mname = GetModel(model);
            string tname = GetTeam(season.Team);
            string sname = GetSeason(season);
            config.Team = tname;
            config.Date = season.StartDate;
            config.Line1 = GetTitle();
            config.Line2 = mname;
            config.Line3 = tname;
            config.Line4 = sname;
            float delta = PDFReport.Spacing;
            float yy = y;
            yy = DrawLine1(mname, yy + delta * 4);
            yy = DrawLine2(tname, yy + delta);
            yy = DrawLine2(sname, yy + delta);
            return yy;
        }

        #endregion

        #region Utilities

        /// <summary>
        /// DrawLine1 to DrawLine3 differ only in font: 12 bold, 10 regular and 8 regular. A null
        /// text returns y unchanged, so the spacing before the next line still applies.
        /// </summary>
        private float DrawLine1(string text, float y)
        {
            float yy = y;
            if (text != null)
            {
                yy = PDFUtils.DrawText(page, text, PDFUtils.BoldFont, 12, TextColor, 0, yy);
            }
            return yy;
        }

        private float DrawLine2(string text, float y)
        {
            float yy = y;
            if (text != null)
            {
                yy = PDFUtils.DrawText(page, text, PDFUtils.RegularFont, 10, TextColor, 0, yy);
            }
            return yy;
        }

        private float DrawLine3(string text, float y)
        {
            float yy = y;
            if (text != null)
            {
                yy = PDFUtils.DrawText(page, text, PDFUtils.RegularFont, 8, TextColor, 0, yy);
            }
            return yy;
        }

        private string GetTitle() => config.Title.ToUpper(); 

        private string GetCareer() => DXString.Get("analyze.career");

        private string GetTeam(Team team) => team.FullName;

        private string GetSeason(Season season) => season.Name;

        private string GetEvent(Event evt) => evt.Name;

        private string GetActivity(Activity activity) => activity.Name;

        /// <summary>
        /// Venue is optional; a missing venue yields a null name.
        /// </summary>
        private string GetVenue(Venue venue) => venue?.Name;

        private string GetModel(DXModel model) => model.ObjectName;

        #endregion
    }
}
