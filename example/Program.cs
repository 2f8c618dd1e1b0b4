// Plays ACT!'s part for ActTimeLine: fills the stand-in ActFramework from a data file, builds a
// TimeZoomData for one contact and prints its Buckets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.Framework.Notes;
using Act.Framework.Opportunities;

namespace ActTimeLine.Example
{
    public static class Program
    {
        /// <summary>
        /// Loads the data file into a new ActFramework, builds one TimeZoomData for the named
        /// contact and prints its buckets. It returns 2 when fewer than five arguments are given
        /// and 0 after printing. A bad record, date, enum name or unknown contact throws instead.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                // The usage goes to standard error, so standard output stays empty on this path.
                Console.Error.WriteLine("usage: ActTimeLine.Example.exe FILE \"FULL NAME\" START END PERIOD [TYPES] [icon-only]");
                return 2;
            }
            var fw = new ActFramework();
            var contacts = new Dictionary<string, Contact>();
            // A line is skipped as a comment only when '#' is its very first character. Lines of
            // nothing but white space are skipped too.
            foreach (var line in File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                // Fields are split on '|' with no quoting, so no field can hold a '|'. A record
                // with too few fields throws IndexOutOfRangeException.
                var f = line.Split('|');
                switch (f[0])
                {
                    case "contact":
                        // contact|First|Last is keyed by FullName, e.g. "Ann Lee". A second
                        // contact with the same full name replaces the first in the dictionary,
                        // though both stay in fw.
                        var contact = fw.Contacts.Add(new Contact(f[1], f[2]));
                        contacts[contact.FullName] = contact;
                        break;
                    case "history":
                        // history|start|type name|regarding|contacts.
                        fw.Histories.Add(new History { StartTime = Date(f[1]), HistoryType = new HistoryType(f[2]), Regarding = f[3], ContactList = Named(contacts, f[4]) });
                        break;
                    case "note":
                        fw.Notes.Add(new Note { DisplayDate = Date(f[1]), ContactList = Named(contacts, f[2]) });
                        break;
                    case "activity":
                        // activity|start|occur|type id|regarding|contacts, e.g.
                        // activity|2026-01-02|2026-02-02 09:30|0|Call back|Ann Lee.
                        fw.Activities.Add(new Activity { StartTime = Date(f[1]), OccurTime = Date(f[2]), Type = new ActivityType(int.Parse(f[3])), Regarding = f[4], ContactList = Named(contacts, f[5]) });
                        break;
                    case "opportunity":
                        // The status is an OpportunityStatus member name such as Open or Pending.
                        var status = (OpportunityStatus)Enum.Parse(typeof(OpportunityStatus), f[2]);
                        // opportunity|name|status|estimated close|actual close|contacts. An empty
                        // actual close, as in opportunity|Deal|Open|2026-01-20||Ann Lee, becomes
                        // DateTime.MinValue.
                        fw.Opportunities.Add(new Opportunity { Name = f[1], Status = status, EstimatedCloseDate = Date(f[3]), ActualCloseDate = Date(f[4]), ContactList = Named(contacts, f[5]) });
                        break;
                    default:
                        // An unknown first field stops the whole run before anything is printed.
                        throw new FormatException("Unknown record: " + line);
                }
            }

            // A name that the file lacks gives a parent that ACT! can't find.
            var parent = new ActStuff { ID = contacts.TryGetValue(args[1], out var who) ? who.ID : Guid.Empty, StuffType = EntityType.Contacts };
            // A sixth argument is taken as the kinds unless it is icon-only. In that case all four
            // record kinds are used.
            var types = args.Length > 5 && args[5] != "icon-only" ? args[5] : "Histories,Notes,Activities,Opportunities";
            // Each kind must name an EntityType member, e.g. "Notes,Activities".
            var interest = types.Split(',').Select(t => (EntityType)Enum.Parse(typeof(EntityType), t)).ToArray();
            var period = (Period)Enum.Parse(typeof(Period), args[4]);
            // icon-only is read from the last argument wherever it stands. With exactly five
            // arguments the last one is PERIOD, so the flag is off.
            var zoom = new TimeZoomData(parent, Date(args[2]), Date(args[3]), period, fw, interest, args.Last() == "icon-only");

            // Keys are printed earliest first as yyyy-MM-dd. Each key's items follow on indented
            // lines, in the order the bucket holds them.
            foreach (var bucket in zoom.Buckets.OrderBy(b => b.Key))
            {
                Console.WriteLine(bucket.Key.ToString("yyyy-MM-dd"));
                foreach (var stuff in bucket.Value)
                {
                    // Date, kind, presentation name and name, two spaces apart, e.g. "  2026-01-15
                    // Notes  Note  Ann Lee".
                    Console.WriteLine("  " + String.Join("  ", stuff.Date.ToString("yyyy-MM-dd"), stuff.StuffType, stuff.PresentationName, stuff.Name));
                }
            }
            if (zoom.Buckets.Count == 0)
            {
                Console.WriteLine("(empty)");
            }
            return 0;
        }

        // A blank date (an open opportunity's actual close) is none.
        private static DateTime Date(string text) => text.Length == 0 ? DateTime.MinValue
            : DateTime.ParseExact(text, new[] { "yyyy-MM-dd", "yyyy-MM-dd HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

        /// <summary>
        /// Names are trimmed, so "Ann Lee, Bob Adams" works. A name that no earlier contact line
        /// loaded throws KeyNotFoundException, so contact lines must come before the records that
        /// name them.
        /// </summary>
        private static List<Contact> Named(Dictionary<string, Contact> contacts, string names) =>
            names.Split(',').Select(n => contacts[n.Trim()]).ToList();
    }
}
