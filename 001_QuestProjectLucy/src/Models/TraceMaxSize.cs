/*
 * Fixed set of maximum trace file size choices, each with a padded label. Default is the first
 * entry, which uses int.MaxValue to mean no limit.
 */
using System.Collections.Generic;

namespace Quest.ProjectLucy.Models
{
    public class TraceMaxSize
    {
        /// <summary>
        /// The no-limit entry must stay at index 0, because Default reads that position.
        /// </summary>
        public static readonly TraceMaxSize[] List =
        {
            new TraceMaxSize {
                Value = int.MaxValue,
                DisplayText = "No limit"
            },
            new TraceMaxSize {
                Value = 10,
                DisplayText = "  10 MB"
            },
            new TraceMaxSize {
                Value = 100,
                DisplayText = "100 MB"
            },
            new TraceMaxSize {
                Value = 250,
                DisplayText = "250 MB"
            },
            new TraceMaxSize {
                Value = 1024,
                DisplayText = "    1 GB"
            },
            new TraceMaxSize {
                Value = 2048,
                DisplayText = "    2 GB"
            }
        };

        /// <summary>
        /// Size in megabytes, so 1024 is labeled 1 GB; int.MaxValue means there is no limit.
        /// </summary>
        public int Value { get; set; }
        public string DisplayText { get; set; }

        public static TraceMaxSize Default
        {
            get
            {
                return List[0];
            }
        }
    }
}
