/*
 * Builds a fresh English lookup table on each call to Load, mapping dotted keys to display text
 * for sports categories and volleyball metrics. Category entries are keyed by sport and index, and
 * each packs a short key and a label separated by a pipe. Metric entries are keyed by sport,
 * category key, metric key and field, where name is the full title, sname the short title and desc
 * the description. Every key must be unique, because Dictionary.Add throws on a duplicate key.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace jalraDex
{
    public static class Sports_EN
    {
        public static Dictionary<string, string> Load()
        {
            // Entries are added one at a time with Add, so a repeated key fails the whole load
            // instead of overwriting the earlier text.
            Dictionary<string, string> list = new Dictionary<string, string>();

            //*************************************
            // BASKETBALL
            //*************************************

            list.Add("basketball.category.0", "offense|Offense");
            list.Add("basketball.category.1", "defense|Defense");

            //*************************************
            // VOLLEYBALL
            // Serving
            // Hitting
            // Passing
            // Blocking
            // Setting
            // Defense
            //*************************************

            list.Add("volleyball.category.0", "serve|Serving");
            list.Add("volleyball.category.1", "hit|Hitting");
            list.Add("volleyball.category.2", "pass|Passing");
            list.Add("volleyball.category.3", "block|Blocking");
            list.Add("volleyball.category.4", "set|Setting");
            list.Add("volleyball.category.5", "defense|Defense");

            //-------------------------------------
            // GENERAL
            //-------------------------------------

            list.Add("volleyball._general.time.name", "Stopwatch");
            list.Add("volleyball._general.time.sname", "Stopwatch");
            list.Add("volleyball._general.time.desc", "Tracks individual player elapsed time (0:00.0). Can be started/stopped for the entire group at once.");
            list.Add("volleyball._general.point.name", "Points");
            list.Add("volleyball._general.point.sname", "Points");
            list.Add("volleyball._general.point.desc", "Tracks total points scored. Points can only be added.");
            list.Add("volleyball._general.pointSub.name", "Points +/-");
            list.Add("volleyball._general.pointSub.sname", "Points");
            list.Add("volleyball._general.pointSub.desc", "Tracks total points scored. Points can be added or substracted.");
            list.Add("volleyball._general.touch.name", "Touches");
            list.Add("volleyball._general.touch.sname", "Touches");
            list.Add("volleyball._general.touch.desc", "Tracks the total number of touches for a skill contact.");

            //-------------------------------------
            // 0) SERVE STATS
            //-------------------------------------

            list.Add("volleyball.serve.percent.name", "Serve Percent");
            list.Add("volleyball.serve.percent.sname", "Serve %");
            list.Add("volleyball.serve.percent.desc", "Measures the percentage of successful serves without an error.");
            list.Add("volleyball.serve.rating.name", "Serve Rating");
            // Short names stay within 12 characters, the limit MetricForm sets on a metric's short
            // name; Serve Rating and Hitting Eff. use all 12.
            list.Add("volleyball.serve.rating.sname", "Serve Rating");
            list.Add("volleyball.serve.rating.desc", "Measures the quality of serve on a 0-4 scale, with 0 being an error, and 4 being an ace.");
            list.Add("volleyball.serve.speed.name", "Serve Speed");
            list.Add("volleyball.serve.speed.sname", "Serve Speed");
            list.Add("volleyball.serve.speed.desc", "Measures the min, max, and average speed (mph) of serves.");

            //-------------------------------------
            // 1) HIT STATS
            //-------------------------------------

            list.Add("volleyball.hit.efficiency.name", "Hitting Efficiency");
            list.Add("volleyball.hit.efficiency.sname", "Hitting Eff.");
            list.Add("volleyball.hit.efficiency.desc", "Measures hitting effectivenss as the balance between kills and errors (Kills - Errors) / Attempts.");
            // Besides name, sname and desc, the efficiency metric also has a label2 entry.
            list.Add("volleyball.hit.efficiency.label2", "Kill");

            //-------------------------------------
            // 2) PASS STATS
            //-------------------------------------

            list.Add("volleyball.pass.rating.name", "Pass Rating");
            list.Add("volleyball.pass.rating.sname", "Pass Rating");
            list.Add("volleyball.pass.rating.desc", "Measures the quality of a pass or serve receive on a 0-3 scale, with 0 being an error, and 1-2-3 typically representing the number of available hitters.");

            //-------------------------------------
            // 3) BLOCK STATS
            //-------------------------------------

            list.Add("volleyball.block.block.name", "Total Blocks");
            // The block, set and defense categories each have a single metric.
            list.Add("volleyball.block.block.sname", "Blocks");
            list.Add("volleyball.block.block.desc", "Tracks total number of blocks. Block assists are not currently supported.");

            //-------------------------------------
            // 4) SET STATS
            //-------------------------------------

            list.Add("volleyball.set.assist.name", "Assists");
            list.Add("volleyball.set.assist.sname", "Assists");
            list.Add("volleyball.set.assist.desc", "Tracks total number of setting assists.");

            //-------------------------------------
            // 5) DEFENSE STATS
            //-------------------------------------

            list.Add("volleyball.defense.dig.name", "Digs");
            list.Add("volleyball.defense.dig.sname", "Digs");
            list.Add("volleyball.defense.dig.desc", "Tracks total number of digs on defense.");

            // The caller receives a new dictionary, and nothing is cached here.
            return list;
        }
    }
}
