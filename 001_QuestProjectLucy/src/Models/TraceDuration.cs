/*
 * Fixed set of trace length choices, each pairing a number of minutes with a display label.
 * Default picks the one-hour entry.
 */
using System.Linq;
using System.Collections.Generic;

namespace Quest.ProjectLucy.Models
{
    public class TraceDuration
    {
        /// <summary>
        /// Entries run from shortest to longest. Labels with a one-digit number carry leading
        /// spaces so the entries line up when listed.
        /// </summary>
        public static readonly TraceDuration[] List =
        {
            new TraceDuration {
                Value = 1,
                DisplayText = "  1 minute"
            },
            new TraceDuration {
                Value = 2,
                DisplayText = "  2 minutes"
            },
            new TraceDuration {
                Value = 5,
                DisplayText = "  5 minutes"
            },
            new TraceDuration {
                Value = 15,
                DisplayText = "15 minutes"
            },
            new TraceDuration {
                Value = 60,
                DisplayText = "  1 hour"
            },
            new TraceDuration {
                Value = 180,
                DisplayText = "  3 hours"
            },
            new TraceDuration {
                Value = 360,
                DisplayText = "  6 hours"
            },
            new TraceDuration {
                Value = 720,
                DisplayText = "12 hours"
            },
            new TraceDuration {
                Value = 1440,
                DisplayText = "24 hours"
            }
        };

        /// <summary>
        /// Length in minutes, as the labels show: 720 is displayed as 12 hours and 1440 as 24
        /// hours.
        /// </summary>
        public int Value { get; set; }
        public string DisplayText { get; set; }

        public static TraceDuration Default
        {
            get
            {
                // Single throws if no entry has the value 60, or if more than one does. Keep
                // exactly one 60-minute entry.
                return List.Single(d => d.Value == 60);
            }
        }
    }
}
