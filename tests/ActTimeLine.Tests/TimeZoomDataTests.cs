/*
 * Checks TimeZoomData against an in-memory ActFramework that holds the contacts Ann Lee and Bob
 * Adams. Each test adds records through the helpers, builds a time line for Ann with Zoom, then
 * asserts on bucket keys, the items' kinds, dates and names, and the order of Everything. Zoom
 * covers 2026-01-01 to 2026-03-31 and all four record kinds unless a test overrides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Act.Framework;
using Act.Framework.Activities;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.Framework.Notes;
using Act.Framework.Opportunities;
using Xunit;

namespace ActTimeLine.Tests
{
    public class TimeZoomDataTests
    {
        private static readonly EntityType[] AllKinds = { EntityType.Histories, EntityType.Notes, EntityType.Activities, EntityType.Opportunities };

        /// <summary>
        /// xunit makes a new instance for each test, so every test starts from an empty framework
        /// holding only the contacts added below.
        /// </summary>
        private readonly ActFramework fw = new ActFramework();
        private readonly Contact ann;
        private readonly Contact bob;

        public TimeZoomDataTests()
        {
            this.ann = this.fw.Contacts.Add(new Contact("Ann", "Lee"));
            this.bob = this.fw.Contacts.Add(new Contact("Bob", "Adams"));
        }

        private static DateTime D(int month, int day) => new DateTime(2026, month, day);

        // Under Mono, xunit compares an enum array as an Int32 array, so kinds are compared by name.
        private static string Kinds(IEnumerable<ActStuff> items) => String.Join(",", items.Select(s => s.StuffType));

        private History AddHistory(DateTime start, string type, params Contact[] contacts) =>
            this.fw.Histories.Add(new History { StartTime = start, HistoryType = new HistoryType(type), Regarding = "Intro", ContactList = contacts.ToList() });

        private Note AddNote(DateTime date, params Contact[] contacts) =>
            this.fw.Notes.Add(new Note { DisplayDate = date, ContactList = contacts.ToList() });

        private Activity AddActivity(DateTime start, DateTime occurs, int type, params Contact[] contacts) =>
            this.fw.Activities.Add(new Activity { StartTime = start, OccurTime = occurs, Type = new ActivityType(type), Regarding = "Review", ContactList = contacts.ToList() });

        private Opportunity AddOpportunity(OpportunityStatus status, DateTime estimated, DateTime actual, params Contact[] contacts) =>
            this.fw.Opportunities.Add(new Opportunity { Name = "Deal", Status = status, EstimatedCloseDate = estimated, ActualCloseDate = actual, ContactList = contacts.ToList() });

        /// <summary>
        /// The parent is Ann, found by ID, with a kind that tests can change to check that a
        /// non-contact parent yields nothing.
        /// </summary>
        private TimeZoomData Zoom(Period period, EntityType[] kinds = null, bool iconOnly = false, EntityType parentType = EntityType.Contacts, DateTime? end = null) =>
            new TimeZoomData(new ActStuff { ID = this.ann.ID, StuffType = parentType }, D(1, 1), end ?? D(3, 31), period, this.fw, kinds ?? AllKinds, iconOnly);

        /// <summary>
        /// Puts one record of each kind for Ann in the quarter: a history on 1/10, a note on 2/3,
        /// an activity on 2/15 and an open opportunity estimated for 3/20. It then adds records
        /// that must not appear.
        /// </summary>
        private void AddQuarter()
        {
            this.AddHistory(D(1, 10).AddHours(15), "Call made", this.ann);
            this.AddNote(D(2, 3), this.ann);
            this.AddActivity(D(2, 15), D(2, 15).AddHours(9), 1, this.ann);
            this.AddOpportunity(OpportunityStatus.Open, D(3, 20), D(6, 1), this.ann);
            // Outside the range, or not Ann's.
            this.AddHistory(new DateTime(2025, 12, 31, 23, 0, 0), "Call made", this.ann);
            this.AddNote(D(4, 1), this.ann);
            this.AddActivity(D(4, 2), D(4, 2), 0, this.ann);
            // Open, so the test expects it dated by its estimated close, 4/5, which is outside the
            // range even though its actual close, 3/5, is inside.
            this.AddOpportunity(OpportunityStatus.Open, D(4, 5), D(3, 5), this.ann);
            this.AddNote(D(2, 4), this.bob);
        }

        [Fact]
        public void MonthZoomPutsEachRecordInTheBucketOfItsMonth()
        {
            this.AddQuarter();
            var zoom = this.Zoom(Period.Month);

            var buckets = zoom.Buckets;

            Assert.Equal(new[] { D(1, 1), D(2, 1), D(3, 1) }, buckets.Keys.OrderBy(k => k));
            Assert.Equal("Histories", Kinds(buckets[D(1, 1)]));
            Assert.Equal("Notes,Activities", Kinds(buckets[D(2, 1)]));
            Assert.Equal("Opportunities", Kinds(buckets[D(3, 1)]));
            // Everything is expected earliest first and without times. The history at 15:00 on
            // 1/10 and the activity at 09:00 on 2/15 come out as midnight dates.
            Assert.Equal(new[] { D(1, 10), D(2, 3), D(2, 15), D(3, 20) }, zoom.Everything.Select(s => s.Date));
        }

        [Fact]
        public void BuildTimeZoomDataRefillsTheBucketsAfterARezoom()
        {
            this.AddQuarter();
            var zoom = this.Zoom(Period.Month);
            Assert.Equal(3, zoom.Buckets.Count);

            // Changing Period alone is not enough here: the buckets are rebuilt only by the
            // following BuildTimeZoomData call.
            zoom.Period = Period.Week;
            zoom.BuildTimeZoomData();

            // Weeks run from the Start, 2026-01-01.
            Assert.Equal(new[] { D(1, 8), D(1, 29), D(2, 12), D(3, 19) }, zoom.Buckets.Keys.OrderBy(k => k));
            // Week keys are Start plus whole weeks. 2/3 is 33 days in, giving 4 weeks and key
            // 1/29. 2/15 is 45 days in, giving 6 weeks and key 2/12. 3/20 is 78 days in, giving 11
            // weeks and key 3/19. The note and the activity land in different weeks.
            Assert.Equal(2, zoom.Buckets[D(1, 29)].Count + zoom.Buckets[D(2, 12)].Count);
        }

        [Fact]
        public void OnlyTheKindsAskedForAreShownUnderTheirNames()
        {
            this.AddHistory(D(1, 5), "Call made", this.ann);
            this.AddHistory(D(1, 6), "Meeting held", this.bob, this.ann);
            this.AddHistory(D(1, 7), "Library Document", this.ann);
            this.AddNote(D(1, 8), this.ann);
            this.AddOpportunity(OpportunityStatus.Open, D(1, 9), D(1, 9), this.ann);
            var cy = this.fw.Contacts.Add(new Contact("Cy", "Zed"));
            this.AddNote(D(1, 10), cy, this.ann);
            this.AddOpportunity(OpportunityStatus.Open, D(1, 11), D(1, 11), this.ann, cy, this.bob);
            // Each type ID is expected to map to the presentation name at the same position in the
            // list asserted below.
            var types = new[] { 0, 1, 2, 5, 6, 7, 9 };
            for (var index = 0; index < types.Length; index++)
            {
                this.AddActivity(D(2, 1 + index), D(2, 1 + index), types[index], index == 0 ? new[] { this.bob, this.ann } : new[] { this.ann });
            }

            var shown = this.Zoom(Period.Month, new[] { EntityType.Histories, EntityType.Activities }).Buckets.SelectMany(b => b.Value).ToList();

            // A history is expected to be named "Regarding - contact". When its first contact is
            // not the parent, a "+" comes before that contact, as with Bob on 1/6. The "Library
            // Document" history is expected to be left out.
            Assert.Equal(new[] { "Intro - Ann Lee", "Intro - +Bob Adams" }, shown.Where(s => s.StuffType == EntityType.Histories).Select(s => s.Name));
            Assert.Equal(new[] { "Call made", "Meeting held" }, shown.Where(s => s.StuffType == EntityType.Histories).Select(s => s.PresentationName));
            var activities = shown.Where(s => s.StuffType == EntityType.Activities).ToList();
            Assert.Equal(new[] { "Call", "Meeting", "To-do", "Personal Activity", "Appointment", "Vacation", "Activity" }, activities.Select(s => s.PresentationName));
            Assert.Equal(types, activities.Select(s => s.ActivityTypeID));
            Assert.Equal(new[] { "Review - +Bob Adams", "Review - Ann Lee" }, activities.Take(2).Select(s => s.Name));
            // Two histories plus seven activities. The notes and opportunities are excluded
            // because only Histories and Activities were asked for.
            Assert.Equal(9, shown.Count);

            var others = this.Zoom(Period.Month, new[] { EntityType.Notes, EntityType.Opportunities }, iconOnly: true).Buckets[D(1, 1)];
            // Expected in date order: note 1/8, opportunity 1/9, note 1/10, opportunity 1/11.
            Assert.Equal("Notes,Opportunities,Notes,Opportunities", Kinds(others));
            // A shared record names its first contact; an opportunity's contacts are sorted by last name.
            Assert.Equal(new[] { "Ann Lee", "Deal - Ann Lee", "+Cy Zed", "Deal - +Bob Adams" }, others.Select(s => s.Name));
            // With iconOnly set, every item is expected to have an empty PresentationName.
            Assert.All(others, s => Assert.Equal(String.Empty, s.PresentationName));
        }

        [Fact]
        public void OpportunitiesAreDatedByTheirCloseDateForTheirStatus()
        {
            // Open and Pending are expected to be dated by estimated close, Closed and Lost by
            // actual close. The last two records each have their relevant date on 5/1, outside the
            // range. The 17:00 actual close is expected as plain 3/10.
            this.AddOpportunity(OpportunityStatus.Open, D(1, 10), D(5, 1), this.ann);
            this.AddOpportunity(OpportunityStatus.Pending, D(2, 10), D(5, 1), this.ann);
            this.AddOpportunity(OpportunityStatus.Closed, D(5, 1), D(3, 10).AddHours(17), this.ann);
            this.AddOpportunity(OpportunityStatus.Lost, D(5, 1), D(3, 11), this.ann);
            this.AddOpportunity(OpportunityStatus.Open, D(5, 1), D(1, 12), this.ann);
            this.AddOpportunity(OpportunityStatus.Closed, D(1, 13), D(5, 1), this.ann);

            var zoom = this.Zoom(Period.Day);

            Assert.Equal(new[] { D(1, 10), D(2, 10), D(3, 10), D(3, 11) }, zoom.Buckets.Keys.OrderBy(k => k));
            Assert.Equal(new[] { D(1, 10), D(2, 10), D(3, 10), D(3, 11) }, zoom.Everything.Select(s => s.Date));
        }

        [Fact]
        public void RecurringInstancesKeepTheirActivityAndNoParentOrRangeGivesNoBuckets()
        {
            // An activity whose start and occur times differ is expected to carry itself as Trunk
            // and be dated by its occur time, 2/5. The second one, with equal times, is expected
            // to have no Trunk.
            var series = this.AddActivity(D(1, 5), D(2, 5), 0, this.ann);
            this.AddActivity(D(3, 5), D(3, 5), 0, this.ann);

            var items = this.Zoom(Period.Quarter).Buckets[D(1, 1)];

            Assert.Same(series, items[0].Trunk);
            Assert.Equal(D(2, 5), items[0].Date);
            Assert.Null(items[1].Trunk);
            // A Groups parent, and an end before the start, are each expected to give no buckets
            // at all.
            Assert.Empty(this.Zoom(Period.Month, parentType: EntityType.Groups).Buckets);
            Assert.Empty(this.Zoom(Period.Month, end: new DateTime(2025, 12, 30)).Buckets);
        }
    }
}
