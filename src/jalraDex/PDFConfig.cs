/*
 * Holds what one PDF export needs. The JsonIgnore properties feed report drawing and email
 * addressing, while Line1 to Line4, which PDFPreamble fills, are the only ones serialized for the
 * email template data.
 */
using TorvoVik.Utils;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace jalraDex
{
    public class PDFConfig
    {
        [JsonIgnore]
        public string Title { get; set; }

        [JsonIgnore]
        public DateTimeOffset Date { get; set; }

        [JsonIgnore]
        public string Team { get; set; }

        [JsonIgnore]
        public List<GridCard> Cards { get; set; }

        [JsonIgnore]
        public AnalyzeData Data { get; set; }

        [JsonIgnore]
        public string Email { get; set; }

        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string Line4 { get; set; }
    }
}
