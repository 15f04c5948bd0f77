/*
 * Builds a new English table that maps dotted keys to tooltip text for forms, settings, editors
 * and stat plugins, and returns it. Each call makes a fresh dictionary, so a caller that changes
 * one copy leaves later calls unaffected. Keys are grouped by their first segment (form, launch,
 * settings, organization, team and so on), and plugin keys go deeper as plugin, family, template
 * and field. Dictionary.Add throws ArgumentException on a key that is already present, so every
 * key here must stay unique or Load fails on its first call. The texts use "\n\n" to split
 * tooltips into paragraphs.
 */
using System.Collections.Generic;

namespace jalraDex
{
  public static class Tooltips_EN
  {
    public static Dictionary<string, string> Load()
    {
      var dict = new Dictionary<string, string>();

      // Create/Edit forms
      dict.Add("form.image", "Optionally select an image, either from your photo album or taken with the camera.");
      // Shared by all create and edit forms, so its key takes no entity prefix.
      dict.Add("form.lock", "This is a default or sample item and is locked. Changes will not be saved.");

      // Launch screen
      dict.Add("launch.start", "If you're a new user, tap Create New Account to get started.\n\nIf you already have an account, tap Use Existing Account.");
      // Keys for account creation start with create and keys for sign-in start with login. Both
      // sets share the launch section with launch.start. The length and character rules in
      // create.pswd are only display text, and this method checks nothing.
      dict.Add("create.user", "Enter the email address to be used as your unique username. It's easiest if you have access to the account on this device.");
      dict.Add("create.pswd", "Enter a secure password for your account. It must be at least 8 characters long and should include a combination of letters, numbers, and special characters.");
      dict.Add("create.pswd2", "Enter your password again to make sure you entered it correctly.");
      dict.Add("create.first", "Enter your first name to be used for display purposes within the app.");
      dict.Add("create.last", "Enter your last name to be used for display purposes within the app.");
      dict.Add("create.newsletter", "Signup for an occasional email newsletter containing tips, updates, and general announcements?\n\nYour email will NEVER be used in any other way.");
      dict.Add("login.user", "Enter the email address you used as the username when creating your account.");
      dict.Add("login.pswd", "Enter the secure password for your account.");

      // Settings tooltips
      dict.Add("settings.record.mode", "Should player cards show the metrics list within the card or in a popup window?\n\nCard mode is recommended for tablets and popup mode for smaller devices.");
      dict.Add("settings.analyze.digits", "How many decimal digits should be displayed in stat tables for averages and other non-integer values?\n");
      dict.Add("settings.general.sample", "Should the sample organization and its related data be shown in the interface?\n\nIt can be useful if you're new to the app, but feel free to turn it off at any time.");

      // Organization tooltips
      dict.Add("organization.type", "The type of your organization (Club, High School, College, etc).");
      dict.Add("organization.name", "The name of your organization ('Springfield High', 'Club Spikers', etc).");
      dict.Add("organization.abbreviation", "A short 1-5 character abbreviation for your organization name. Used in places where the full name will not fit.");
      dict.Add("organization.mascot", "Optional organization mascot ('Vikings', 'Golden Bears', etc).");
      dict.Add("organization.location", "Optional location (City, State) where the organization is based.");
      dict.Add("organization.color", "Optional primary uniform color of the organization. Used to customize colors throughout the app interface.");
      dict.Add("organization.notes", "Optional notes about the organization.");

      // Team and season
      dict.Add("team.gender", "Type of the team (Men's, Women's, Coed, etc).");
      // Team level has one key per organization type, club and hs, so the tooltip can follow the
      // organization's type, unlike the single key used for other team fields.
      dict.Add("team.level.club", "Age level of club team (18U, 16U, 14U, etc).");
      dict.Add("team.level.hs", "High school team level (Varsity, JV, etc).");
      dict.Add("team.sport", "The sport this team is playing (football, basketball, etc). An organization can contain one or more teams for each sport.");
      dict.Add("team.name", "Unique name of the team within the organization ('Varsity', '16-1', '14-Blue' etc).");
      dict.Add("team.league", "Optional league this team plays in ('Sunset League', 'SCVA', etc).");
      dict.Add("team.division", "Optional division this team plays in within the league ('4A', 'Division III', etc).");
      dict.Add("team.notes", "Optional notes about the team.");
      dict.Add("season.start", "Approximate starting date of the season.");
      dict.Add("season.end", "Approximate ending date of the season.");
      dict.Add("season.name", "Unique name of the season within the parent team ('Fall 2019', '2019-2020', etc).");
      dict.Add("season.desc", "Optional longer description of the season.");
      dict.Add("season.result", "Optional final result for the season ('League Champions', '2nd Place State', etc).");
      dict.Add("season.notes", "Optional notes about the season.");

      // Roster Editor
      dict.Add("player.first", "First name of the player.");
      dict.Add("player.last", "Last name of the player.");
      dict.Add("player.number", "Jersey number of the player. Should be unique on the roster. Leading zeroes are allowed.");
      dict.Add("player.position", "Optional position of the player (Guard, Forward, Shortstop, Setter, etc).");
      dict.Add("player.nickname", "Optional nickname for the player.");
      dict.Add("player.year", "Optional year in school of the player (Freshman, Senior, etc).");
      dict.Add("player.notes", "Optional notes about the player.");
      dict.Add("group.name", "Group display name shown in the recording inteface (Setters, Guards, B Team, etc).");
      dict.Add("group.desc", "Optional longer description of the group.");
      dict.Add("group.sort", "Should players in the group be alphabetically sorted? If not, you can drag 'n drop players into whatever order you choose.");

      // Coach and Statistician Editor
      dict.Add("coach.type", "The type of coach (Head Coach, Assistant Coach, etc).");
      dict.Add("coach.first", "First name of the coach.");
      dict.Add("coach.last", "Last name of the coach.");
      dict.Add("coach.nickname", "Optional nickname for the coach.");
      dict.Add("coach.notes", "Optional notes about this coach.");
      dict.Add("statistician.type", "The type of statistician (Coach, Parent, Volunteer, etc).");
      dict.Add("statistician.first", "First name of the statistician.");
      dict.Add("statistician.last", "Last name of the statistician.");
      dict.Add("statistician.nickname", "Optional nickname for the statistician.");
      dict.Add("statistician.notes", "Optional notes about this statistician.");

      // Venue Editor
      dict.Add("venue.name", "Name of the venue (gym, school, etc) where matches are held.");
      dict.Add("venue.desc", "Optional longer description for the venue.");
      dict.Add("venue.location", "Optional location (City, State) where this venue is located.");
      dict.Add("venue.notes", "Optional notes about the venue.");

      // Drill Editor
      dict.Add("drill.category", "Sport specific category to which this drill should belong.");
      dict.Add("drill.other", "Add a custom category for your sport.");
      dict.Add("drill.name", "Unique name of the drill. Should be recognizable by all coaches and players.");
      dict.Add("drill.groups", "The drill will be divided into this number of groups (2 groups could be 'Servers and Passers', 'Team A and B', etc).\n\nThere can be up to 4 groups, but only 2 groups are recommended on small devices.");
      dict.Add("drill.duration", "Estimated duration, in minutes, for the drill. This value is only a guideline, the real duration can change at practice time.");
      dict.Add("drill.desc", "Optional text describing the nature of the drill. May also include notes on how to run the drill.");
      dict.Add("drill.metrics", "The metrics to be tracked for each player in this drill. Each metric will automatically have a group summary.");

      // Metric Editor
      dict.Add("metric.category", "The sport-specific category to which this metric should belong.");
      dict.Add("metric.other", "Add a custom category for your sport.");
      dict.Add("metric.name", "The name of this metric, which must be unique within its category.");
      dict.Add("metric.short", "A shortened version of the metric name. Used in the recording interface where space is limited. Maximum 12 characters.");
      dict.Add("metric.desc", "Text describing what statistics data this metric represents.");
      dict.Add("metric.type", "The type of metric you want to record. Available types include Counter, Efficiency, Rating, and Speed.\n\nEach metric type has a variety of templates to choose from.");
      dict.Add("metric.template", "Choose a metric type, then choose from the list of available templates for that type.");
      dict.Add("metric.color", "Metric display color used in the recording interface. Use the default color for the metric template or choose your own.");

      // Event
      dict.Add("event.type", "The type of event (Practice, Scrimmage, Tryout, etc). The stat recording interface can be used for any event type.");
      dict.Add("event.date", "Calendar date on which this event will occur. The date cannot be changed once the event has started.");
      dict.Add("event.start", "Starting time for the event. The time cannot be changed once the event has started.");
      dict.Add("event.duration", "The length of time (in minutes) that the event is expected to be.");
      dict.Add("event.notes", "Optional notes about the event.");
      dict.Add("event.coach", "Optional coach leading the event. Coaches must be pre-created from Season Home.");
      dict.Add("event.stat", "Optional statistician taking stats for the event. Statisticians must be pre-created from Season Home.");
      dict.Add("event.venue", "Optional venue (gym, school, etc) where the event will take place. Venues must be pre-created from Season Home.");

      // Activity
      dict.Add("activity.type", "The type of activity (Drill, Scrimmage, Tryout, etc). Any activity type can use drill templates with the stat recording interface.");
      // The activity texts describe defaults taken from the last scheduled activity and the drill
      // template. For example, a 60 minute event starting at 4:00 with activities ending at 4:45
      // leaves at most 15 minutes for a new activity starting at 4:45.
      dict.Add("activity.start", "Start time of the activity within the parent event. The time will default to the ending time of the last scheduled activity.");
      dict.Add("activity.duration", "Estimated duration of the activity (minutes). This is only a guideline, the real time can be changed later.\n\nThe start time + duration must end within the event timeframe. The duration will default to the value from the drill template.");
      dict.Add("activity.template", "Drill template to be used for this activity. The available stat metrics will be defined by the template.\n\nDrill templates must be pre-created from Season Home.");
      // One tooltip lists all five assignment choices, each as its own paragraph led by its label
      // and a dash.
      dict.Add("activity.assign", "How should players be assigned to groups in the drill?\n\nBLANK- Start with a blank list and select any players from the roster.\n\nRANDOM- Randomly distribute players between the groups.\n\nFULL ROSTER- Use all players from the roster in each group.\n\nSAVED GROUP- Use a group that was pre-created from Season Home.\n\nPREVIOUS DRILL- Use the same players used in the previous drill.");
      dict.Add("activity.group", "Choose a group from your list of groups created via Season Home.");
      dict.Add("activity.notes", "Optional notes about the activity.");

      // Record form
      dict.Add("record.group.select", "Blah blah");

      // Counter plugin
      dict.Add("plugin.count", "Simple counters used to count increasing or decreasing values. Use them to track contacts, skills, etc.");

      // Add
      dict.Add("plugin.count.add", "Tracks a total count value. The value can only go up and cannot be negative.\n\nThe number of values entered, as well as the total value, will be tracked for analysis.");
      // Start and step fields exist for both the add and the addSub counter templates under
      // separate keys. So a counter with start 0 and step 0.5 reads 1.5 after three taps of '+'.
      dict.Add("plugin.count.add.start", "Starting value for the counter.");
      dict.Add("plugin.count.add.add", "The count will increase by this amount each time the '+' button is tapped. Fractional values are supported.");

      // Add/Sub
      dict.Add("plugin.count.addSub", "Tracks a total count value. The value can go up or down.\n\nThe number of values entered, as well as the total value, will be tracked for analysis.");
      dict.Add("plugin.count.addSub.start", "Starting value for the counter.");
      dict.Add("plugin.count.addSub.addSub", "The count will increase/decrease by this amount each time the '+/-' buttons are tapped. Fractional values are supported.");

      // Measurement plugin
      dict.Add("plugin.measure", "Used to measure units of length, height, weight, speed, or distance. The unit system (Imperial or Metric) can be configured in Settings.");

      // Length
      dict.Add("plugin.measure.length", "Used to measure length in either inches or feet and inches.\n\nThe number of values entered, average length, and min/max lengths will all be tracked for analysis.");
      dict.Add("plugin.measure.length.units", "Choose between measuring in inches or feet and inches.");

      // Height
      dict.Add("plugin.measure.height", "Used to measure height in either inches or feet and inches.\n\nThe number of values entered, average height, and min/max heights will all be tracked for analysis.");
      dict.Add("plugin.measure.height.units", "Choose between measuring in inches or feet and inches.");

      // Weight
      dict.Add("plugin.measure.weight", "Allows entry of a numeric value for weight in pounds. Fractional values are supported.\n\nThe number of values entered, average weight, and min/max weights will all be tracked for analysis.");

      // Speed
      dict.Add("plugin.measure.speed", "Allows entry of a numeric value for miles per hour. Up to two decimal places are supported.\n\nThe number of values entered, average speed, and min/max speeds will all be tracked for analysis.");

      // Distance
      dict.Add("plugin.measure.distance", "Used to track distances in either yards or miles. Useful for running, swimming, rowing, etc.");
      dict.Add("plugin.measure.distance.units", "Choose between yards for shorter distances or miles for longer distances.");

      // Percent plugin
      dict.Add("plugin.percent", "Used to track the success or error percentage of a particular action or skill. Can also be used to track efficiency as the balance between successes and errors.");

      // Success
      dict.Add("plugin.percent.success", "Tracks successful attempts and errors for a particular skill.\n\nTotal attempts and success % will be tracked for analysis.");

      // Error
      dict.Add("plugin.percent.error", "Tracks attempts and errors for a particular skill.\n\nTotal attempts and error % will be tracked for analysis.");

      // Conversion
      dict.Add("plugin.percent.convert", "Tracks attempts and point conversions for a particular skill.\n\nTotal attempts and conversion % will be tracked for analysis.\n\nThe conversion type is customizable.");
      dict.Add("plugin.percent.convert.label", "Abbreviation for the conversion type for this metric ('ACE', 'KILL', etc).");

      // Efficiency
      dict.Add("plugin.percent.efficiency", "Tracks attempts, errors, and successful conversions for a particular skill.\n\nSkill efficiency will be tracked as (Conversions - Errors) / Attempts for analysis.\n\nError % and Conversion % will also be tracked.\n\nThe conversion type is customizable.");
      dict.Add("plugin.percent.efficiency.label", "Abbreviation for the conversion type for this efficiency metric ('ACE', 'KILL', etc).");

      // Points
      dict.Add("plugin.point", "Used to track points or the score for a game, drill, or specific action. Supports increasing and decreasing values.");

      // PointsAdd
      dict.Add("plugin.point.add", "Tracks a total point value. The value can only go up and cannot be negative.\n\nThe number of points recorded, as well as the total score, will be tracked for analysis.");
      dict.Add("plugin.point.add.start", "Starting value for the score.");
      dict.Add("plugin.point.add.add", "The score will increase by this many points each time the '+' button is tapped. Fractional values are supported.");
      dict.Add("plugin.point.add.reset", "Should stat entry include a Reset button to clear the points value?");

      // PointsAddSub
      dict.Add("plugin.point.addSub", "Tracks a total point value. The value can go up or down.\n\nThe number of points recorded, as well as the total score, will be tracked for analysis.");
      dict.Add("plugin.point.addSub.start", "Starting value for the score.");
      dict.Add("plugin.point.addSub.addSub", "The score will increase/decrease by this many points each time the '+/-' buttons are tapped. Fractional values are supported.");
      dict.Add("plugin.point.addSub.reset", "Should stat entry include a Reset button to clear the points value?");

      // Ratings
      dict.Add("plugin.rating", "Used to rate the quality of skills, contacts, etc with a range of numbers.");

      // Plus/Minus
      dict.Add("plugin.rating.plusMinus", "Used to rate on a fixed scale of -1, 0, +1.\n\nThe number of values entered, as well as the average rating, will be tracked for analysis.");

      // Rating Range
      dict.Add("plugin.rating.range", "Used to rate on a numeric scale.\n\nThe minimum and maximum values, as well as the increment between values, can be customized. There can be at most 5 values on the scale.\n\nThe number of values entered, as well as the average rating, will be tracked for analysis.");
      // A range scale has at most 5 values per the text. With min 0, max 8 and step 2 the scale is
      // 0, 2, 4, 6, 8, which is five values. Raising max to 10 would make six.
      dict.Add("plugin.rating.range.min", "Minimum value for the rating scale. The value must be 0 or greater.");
      dict.Add("plugin.rating.range.max", "Maximum value for the rating scale. The value must be less than 1000.");
      dict.Add("plugin.rating.range.step", "Increment amount between each value on the rating scale (0-2-4 would be an increment of 2). There can be at most 5 values on the rating scale.");

      // Time tracking
      dict.Add("plugin.time", "Used to track elapsed time. Useful for timing sprints, laps, intervals, or any other time-based task.");

      // Stopwatch
      dict.Add("plugin.time.stopwatch", "Stopwatch style controls with start, stop, and pause buttions for tracking elapsed time.\n\nYou can start the entire group at the same time, then stop individuals players as they finish.\n\nTotal elapsed time will be tracked for analysis.");

      return dict;
    }

  } // end of class
} // end of namespace
