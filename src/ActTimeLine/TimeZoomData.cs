/*
 * Gathers one record's opportunities, histories, notes and activities in a date range from the Act
 * framework and groups them into consecutive time buckets for a timeline. Construction only stores
 * settings. The first read of Buckets creates the dictionary and runs BuildTimeZoomData. That
 * build generates bucket boundaries from Start, End and Period, queries each interested entity
 * type with filter criteria built from the same range, merges and sorts the results, and places
 * each item in the bucket holding its date. Everything exposes the merged list after that build,
 * and helper methods supply each item's names and icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Act.Data;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Opportunities;
using Act.Framework.Activities;
using Act.Framework.Histories;
using Act.Framework.Notes;
using Act.Framework.MutableEntities;
using Act.Shared.Collections;
using Act.Shared.Images;

namespace ActTimeLine
{
    public class TimeZoomData {
        /// <summary>
        /// Always midnight of the day given to Start; it is the inclusive lower bound of the range.
        /// </summary>
        private DateTime _start;
        /// <summary>
        /// Midnight after the last day given to End, so it acts as an exclusive upper bound.
        /// </summary>
        private DateTime _end;
        private ActFramework _fw;
        /// <summary>
        /// Maps each bucket's start time to the items dated in that bucket; null until Buckets is
        /// first read, and buckets with no items get no key at all.
        /// </summary>
        private Dictionary<DateTime, List<ActStuff>> _buckets;
        /// <summary>
        /// Merged, sorted list from the last build that passed its guard; null before then.
        /// </summary>
        private List<ActStuff> everything;
        /// <summary>
        /// Entity types to load; the range query calls Contains on it for a contact parent, so it
        /// must not be null when such a parent is built.
        /// </summary>
        private EntityType[] interest;

        /// <summary>
        /// Assigns through the Start and End setters so both bounds are normalized at once; nothing
        /// is loaded until Buckets is read.
        /// </summary>
        public TimeZoomData(ActStuff parent, DateTime start, DateTime end, Period period, ActFramework afr, EntityType[] interestedTypes, bool iconOnly)
        {
            this.Parent = parent;
            this.Start = start;
            this.End = end;
            this.Period = period;
            this.Fw = afr;
            this.interest = interestedTypes;
            this.IconOnly = iconOnly;
        }

        public DateTime Start
        {
            get => this._start;
            set
            {
                // Drops the time of day: a value of day D at 14:30 is stored as D at 00:00.
                this._start = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0);
            }
        }

        public DateTime End
        {
            get => this._end;
            set
            {
                // Moves to the next day before truncating, so End given as day D at 14:30 is
                // stored as D+1 at 00:00, and every moment of D satisfies date < End.
                var dy = value.AddDays(1.0);
                this._end = new DateTime(dy.Year, dy.Month, dy.Day, 0, 0, 0);
            }
        }

        public Period Period { get; set; }

        public ActStuff Parent { get; set; }

        internal ActFramework Fw
        {
            get => this._fw;
            set => this._fw = value;
        }

        /// <summary>
        /// Lazy build: the first read creates the dictionary and fills it. Later reads return the
        /// same contents even if Start, End, Period or Interest change, unless BuildTimeZoomData is
        /// called again.
        /// </summary>
        public Dictionary<DateTime, List<ActStuff>> Buckets
        {
            get
            {
                if (this._buckets == null)
                {
                    this._buckets = new Dictionary<DateTime, List<ActStuff>>();
                    this.BuildTimeZoomData();
                }
                return this._buckets;
            }
        }

        /// <summary>
        /// Null until a build has run and passed its guard.
        /// </summary>
        public IEnumerable<ActStuff> Everything => this.everything;

        public EntityType[] Interest
        {
            get => this.interest;
            set => this.interest = value;
        }

        private bool IconOnly { get; set; }

        /// <summary>
        /// Runs only when the range is non-empty and both Parent and Fw are set; otherwise existing
        /// buckets and Everything stay as they were.
        /// </summary>
        public void BuildTimeZoomData()
        {
            if (this.Start < this.End && this.Parent != null && this.Fw != null)
            {
                // Clear needs the dictionary to exist already, which the Buckets getter ensures
                // before it calls this method.
                this._buckets.Clear();
                var bucketDates = this.GenerateBuckets();
                var actStuffByCategory = this.GetActStuffByRangeDate();
                // Only the merged All list is kept; the per-type lists built alongside it are
                // dropped here.
                var everything = this.everything = actStuffByCategory["All"];
                this.StuffActStuffIntoBuckets(bucketDates, everything);
            }
        }

        /// <summary>
        /// Walks items in list order and keeps bindex at the last bucket used, so each search
        /// starts there instead of at bucket zero. An item dated before that bucket, or outside
        /// every bucket, gets -1 and is left out of Buckets, though it stays in Everything.
        /// </summary>
        private void StuffActStuffIntoBuckets(List<Pair<DateTime, DateTime>> bucketDates, List<ActStuff> actStuff)
        {
            // I can be more efficient because the dates in actStuffByCategory are in order!
            int bindex = 0;
            for (int index = 0; index < actStuff.Count; index++)
            {
                var bucketNeed = this.FindMyBucket(bucketDates, bindex, actStuff[index]);
                if (bucketNeed != (-1))
                {
                    bindex = bucketNeed;
                    // Reuses the list already stored for this bucket start or creates a new one,
                    // then stores it back under the same key.
                    var need = this._buckets.ContainsKey(bucketDates[bucketNeed].First) ?
                        this._buckets[bucketDates[bucketNeed].First] : new List<ActStuff>();
                    need.Add(actStuff[index]);
                    this._buckets[bucketDates[bucketNeed].First] = need;
                }
            }
        }

        /// <summary>
        /// Scans forward from startBucket for the first bucket with First &lt;= Date &lt; Second
        /// and returns its index, or -1 if none matches or the bucket list is null. Example: with
        /// day buckets D, D+1, D+2 and startBucket 1, an item on D+2 returns 2 and an item on D
        /// returns -1.
        /// </summary>
        private int FindMyBucket(List<Pair<DateTime, DateTime>> bucketDates, int startBucket, ActStuff stuff)
        {
            int result = -1;
            if (bucketDates != null)
            {
                int index = startBucket;
                while (index < bucketDates.Count && result == (-1))
                {
                    if (stuff.Date >= bucketDates[index].First && stuff.Date < bucketDates[index].Second)
                    {
                        result = index;
                    }
                    else
                    {
                        index++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds per-type lists for the parent record plus a merged list, under the keys History,
        /// Note, Activity, Opportunities and All. Every key is always present. The lists are empty
        /// when the range sits at DateTime.MinValue or MaxValue, when the parent has one of the
        /// listed non-contact types, or when no contact is found for Parent.ID.
        /// </summary>
        private Dictionary<String, List<ActStuff>> GetActStuffByRangeDate()
        {
            var actStuffByCategory = new Dictionary<String, List<ActStuff>>();
            var allStuff = new List<ActStuff>();
            var historyStuff = new List<ActStuff>();
            var noteStuff = new List<ActStuff>();
            var activityStuff = new List<ActStuff>();
            var opportunityStuff = new List<ActStuff>();
            if (this.Start > DateTime.MinValue && this.End < DateTime.MaxValue)
            {
                // Parents of the listed types load nothing. Any other type is treated as a contact
                // and looked up by Parent.ID with no sort, and only the first match is used.
                switch (this.Parent.StuffType)
                {
                    case EntityType.Groups:
                    case EntityType.Activities:
                    case EntityType.Notes:
                    case EntityType.Companies:
                    case EntityType.Histories:
                    case EntityType.Opportunities:
                        break;
                    default:
                        var contacts = this.Fw.Contacts.GetContactsByID(null, this.Parent.ID);
                        if (contacts != null && contacts.Count > 0)
                        {
                            var contact = contacts[0];
                            if (this.interest.Contains(EntityType.Opportunities))
                            {
                                // The filter returns open or pending opportunities by estimated
                                // close date and closed or lost ones by actual close date, which
                                // matches the date chosen for each item below.
                                var pass_to_it = this.GetOpportunityFilterCriteria();
                                var orvilles = contact.GetOpportunities(null, pass_to_it);
                                for (int index = 0; index < orvilles.Count; index++)
                                {
                                    var stuff = new ActStuff();
                                    stuff.ID = orvilles[index].ID;
                                    // Open and Pending use EstimatedCloseDate and every other
                                    // status uses ActualCloseDate. The time is then dropped so the
                                    // item lands in the bucket for its day.
                                    stuff.Date = (orvilles[index].Status == OpportunityStatus.Open || orvilles[index].Status == OpportunityStatus.Pending) ?
                                        orvilles[index].EstimatedCloseDate :
                                        orvilles[index].ActualCloseDate;
                                    stuff.Date = new DateTime(stuff.Date.Year, stuff.Date.Month, stuff.Date.Day);
                                    stuff.Duration = new TimeSpan(0);
                                    // Name and SecretName get the same composed text.
                                    stuff.SecretName = stuff.Name = this.GetOpportunitySecretName(orvilles[index], contact);
                                    // When IconOnly is set, the visible label is empty and the
                                    // item is identified only by its icon and names.
                                    stuff.PresentationName = (this.IconOnly) ? String.Empty : Strings.OpportunityTitle;
                                    stuff.StuffType = EntityType.Opportunities;
                                    stuff.Icon = ImageManager.GetIcon("opportunity.ico");
                                    opportunityStuff.Add(stuff);
                                }
                            }
                            if (this.interest.Contains(EntityType.Histories))
                            {
                                var pass_to_it = this.GetHistoryFilterCriteria();
                                // Histories are requested in ascending StartTime order, as are
                                // notes and activities below; the merged list is sorted again
                                // afterwards.
                                var sortCrit = new HistorySortCriteria[1] { new HistorySortCriteria(new HistoryFieldDescriptor(HistoryField.StartTime), System.ComponentModel.ListSortDirection.Ascending) };
                                var histories = this.Fw.Histories.GetHistories(sortCrit, contact, pass_to_it);
                                for (int index = 0; index < histories.Count; index++)
                                {
                                    var stuff = new ActStuff();
                                    stuff.ID = histories[index].ID;
                                    // Truncated to midnight like the other types, so bucket
                                    // comparisons work by whole day.
                                    stuff.Date = new DateTime(histories[index].StartTime.Year, histories[index].StartTime.Month, histories[index].StartTime.Day);
                                    stuff.Duration = new TimeSpan(0);
                                    stuff.SecretName = stuff.Name = this.GetHistorySecretName(histories[index], contact);
                                    stuff.PresentationName = (this.IconOnly) ? String.Empty : histories[index].HistoryType.Name;
                                    stuff.StuffType = EntityType.Histories;
                                    stuff.Icon = ImageManager.GetIcon("history.ico");
                                    historyStuff.Add(stuff);
                                }
                            }
                            if (this.interest.Contains(EntityType.Notes))
                            {
                                var pass_to_it = this.GetNoteFilterCriteria();
                                var notes = this.Fw.Notes.GetNotes(new NoteSortCriteria[1] { new NoteSortCriteria(new NoteFieldDescriptor(NoteField.StartTime), System.ComponentModel.ListSortDirection.Ascending) }, contact, pass_to_it);
                                for (int index = 0; index < notes.Count; index++)
                                {
                                    var stuff = new ActStuff();
                                    stuff.ID = notes[index].ID;
                                    stuff.Date = new DateTime(notes[index].DisplayDate.Year, notes[index].DisplayDate.Month, notes[index].DisplayDate.Day);
                                    stuff.Duration = new TimeSpan(0);
                                    stuff.SecretName = stuff.Name = this.GetNoteSecretName(notes[index], contact);
                                    stuff.PresentationName = (this.IconOnly) ? String.Empty : Strings.NoteTitle;
                                    stuff.StuffType = EntityType.Notes;
                                    stuff.Icon = ImageManager.GetIcon("note.ico");
                                    noteStuff.Add(stuff);
                                }
                            }
                            if (this.interest.Contains(EntityType.Activities))
                            {
                                var pass_to_it = this.GetActivityFilterCriteria();
                                var sortCrit = new ActivitySortCriteria(new ActivityFieldDescriptor(ActivityField.StartTime), System.ComponentModel.ListSortDirection.Ascending);
                                // Each returned activity is dated by OccurTime, the same field the
                                // activity filter uses.
                                var activities = this.Fw.Activities.GetActivitiesForContact(sortCrit, pass_to_it, contact, FirstInstanceRestriction.AllInstances);
                                for (int index = 0; index < activities.Count; index++)
                                {
                                    var stuff = new ActStuff();
                                    stuff.ID = activities[index].ActivityId;
                                    stuff.ActivityTypeID = activities[index].Type.ActivityTypeId;
                                    stuff.Date = new DateTime(activities[index].OccurTime.Year, activities[index].OccurTime.Month, activities[index].OccurTime.Day);
                                    stuff.Duration = new TimeSpan(0);
                                    stuff.SecretName = stuff.Name = this.GetActivitySecretName(activities[index], contact);
                                    stuff.PresentationName = (this.IconOnly) ? String.Empty : this.GetActivityPresentationName(activities[index]);
                                    stuff.StuffType = EntityType.Activities;
                                    stuff.Icon = this.GetActivityIcon(activities[index]);
                                    // The Activity object is kept in Trunk only when its StartTime
                                    // and OccurTime differ; otherwise Trunk is left unset.
                                    if (DateTime.Compare(activities[index].StartTime, activities[index].OccurTime) != 0)
                                    {
                                        stuff.Trunk = activities[index];
                                    }
                                    activityStuff.Add(stuff);
                                }
                            }
                        }
                        break;
                }
            }
            // Merge order is histories, notes, activities, then opportunities; ActStuffComparer
            // then decides the final order that the bucket walk relies on.
            allStuff.AddRange(historyStuff);
            allStuff.AddRange(noteStuff);
            allStuff.AddRange(activityStuff);
            allStuff.AddRange(opportunityStuff);
            allStuff.Sort(new ActStuffComparer());
            actStuffByCategory["History"] = historyStuff;
            actStuffByCategory["Note"] = noteStuff;
            actStuffByCategory["Activity"] = activityStuff;
            actStuffByCategory["Opportunities"] = opportunityStuff;
            actStuffByCategory["All"] = allStuff;
            return actStuffByCategory;
        }

        /// <summary>
        /// Builds the opportunity name, a separator, then a contact label. The label is the given
        /// contact's full name when the opportunity has no contact list or exactly one contact.
        /// Otherwise it is "+" and the full name of the first contact sorted by last name
        /// ascending. Null inputs give an empty string.
        /// </summary>
        private String GetOpportunitySecretName(Opportunity opportunity, Contact buddyContact)
        {
            string result = String.Empty;
            if (opportunity != null && buddyContact != null)
            {
                result = opportunity.Name;
                var lastName = this.Fw.Contacts.GetContactFieldDescriptor("TBL_CONTACT.LASTNAME");
                var sortCrit = new SortCriteria[1] { new SortCriteria(lastName, System.ComponentModel.ListSortDirection.Ascending) };
                var contactList = opportunity.GetContacts(sortCrit);
                if (contactList == null || contactList.Count == 1)     // no one else!
                {
                    result += Strings.Separator + buddyContact.FullName;
                }
                else
                {
                    result += Strings.Separator + "+" + contactList[0].FullName;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the given contact's full name when the note has fewer than two contacts,
        /// otherwise "+" and the first entry in ContactList; no note text is included. Null inputs
        /// give an empty string.
        /// </summary>
        private String GetNoteSecretName(Note note, Contact buddyContact)
        {
            string result = String.Empty;
            if (note != null && buddyContact != null)
            {
                if (note.ContactCount < 2) {
                    result = buddyContact.FullName;
                } else {
                	result = "+" + note.ContactList[0].FullName;
                }
            }
            return result;
        }

        /// <summary>
        /// Regarding text and a separator, then the given contact's full name when there are fewer
        /// than two contacts, or "+" and the first ContactList entry when there are more.
        /// </summary>
        private String GetHistorySecretName(History history, Contact buddyContact)
        {
            string result = String.Empty;
            if (history != null && buddyContact != null)
            {
                if (history.ContactList.Count < 2) {
                    result = history.Regarding + Strings.Separator + buddyContact.FullName;
                } else {
                    result = history.Regarding + Strings.Separator + "+" + history.ContactList[0].FullName;
                }
            }
            return result;
        }

        /// <summary>
        /// Both branches use ScheduledWith rather than buddyContact; with two or more contacts it
        /// only gains a "+" prefix. A null buddyContact still yields an empty string.
        /// </summary>
        private String GetActivitySecretName(Activity activity, Contact buddyContact) {
            string result = String.Empty;
            if (activity != null && buddyContact != null)
            {
				if (activity.ContactCount < 2) {
                    result = activity.Regarding + Strings.Separator + activity.ScheduledWith;
                } else {
                    result = activity.Regarding + Strings.Separator + "+" + activity.ScheduledWith;
                }
            }
            return result;
        }

        /// <summary>
        /// Maps TypeId to a localized title: 0 call, 1 meeting, 2 to-do, 5 personal activity, 6
        /// appointment, 7 vacation. Any other id, or a null activity, gets the generic activity
        /// title.
        /// </summary>
        private String GetActivityPresentationName(Activity activity) {
            string result;
            if (activity != null )
            {
                switch (activity.TypeId)
                {
                    case 0:
                        result = Strings.CallTitle;
                        break;
                    case 1:
                        result = Strings.MeetingTitle;
                        break;
                    case 2:
                        result = Strings.TodoTitle;
                        break;
                    case 5:
                        result = Strings.PersonalActivityTitle;
                        break;
                    case 6:
                        result = Strings.AppointmentTitle;
                        break;
                    case 7:
                        result = Strings.VacationTitle;
                        break;
                    default:
                        result = Strings.ActivityTitle;
                        break;
                }
            }
            else {
            	result = Strings.ActivityTitle;
            }
            
            return result;
        }

        /// <summary>
        /// Uses the same TypeId cases as the presentation name, but unknown ids fall back to
        /// meeting.ico rather than a generic icon, and a null activity returns null.
        /// </summary>
        private System.Drawing.Icon GetActivityIcon(Activity activity) {
        	System.Drawing.Icon result = null;
        	if (activity != null) {
        		string icon_file_name;
	            switch (activity.TypeId)
	            {
	                case 0:
	                    icon_file_name = "call.ico";
	                    break;
	                case 1:
	                    icon_file_name = "meeting.ico";
	                    break;
	                case 2:
	                    icon_file_name = "todo.ico";
	                    break;
	                case 5:
	                    icon_file_name = "personal.ico";
	                    break;
	                case 6:
	                    icon_file_name = "outlook_appointment.ico";
	                    break;
	                case 7:
	                    icon_file_name = "vacation.ico";
	                    break;
	                default:
	                    icon_file_name = "meeting.ico";
	                    break;
	            }
	            result = ImageManager.GetIcon(icon_file_name);
        	}
        	return result;
        }

        /// <summary>
        /// Produces a single clause: (status Open or Pending AND EstimatedCloseDate in Start..End)
        /// OR (status Closed or Lost AND ActualCloseDate in Start..End). Opportunities with any
        /// other status are not returned.
        /// </summary>
        private IFilterCriteria[] GetOpportunityFilterCriteria() {
            MutableEntityFieldDescriptor status = this.Fw.Opportunities.GetMutableEntityFieldDescriptor(StandardOpportunityField.Status);
            FilterClause part1 = null;
            FilterClause part2 = null;
            MutableEntityFieldDescriptor expecting = this.Fw.Opportunities.GetMutableEntityFieldDescriptor(StandardOpportunityField.EstimatedCloseDate);
            // Status values are compared as their Int32 enum values.
            IFilterCriteria[] openOrPending = new IFilterCriteria[2] { new ComparisonFilterCriteria(status, ComparisonFilterCriteria.Operation.Equals, (Int32)OpportunityStatus.Open), new ComparisonFilterCriteria(status, ComparisonFilterCriteria.Operation.Equals, (Int32)OpportunityStatus.Pending), };
            DateFilterCriteria dfc = new DateFilterCriteria(expecting, this.Start, this.End);
            dfc.UseShortDateTime = true;
            IFilterCriteria[] openInRange = new IFilterCriteria[2] { new FilterClause(openOrPending, FilterClause.LogicalConnector.Or), dfc };
            part1 = new FilterClause(openInRange, FilterClause.LogicalConnector.And);
            MutableEntityFieldDescriptor closed = this.Fw.Opportunities.GetMutableEntityFieldDescriptor(StandardOpportunityField.ActualCloseDate);
            IFilterCriteria[] closedOrLost = new IFilterCriteria[2] { new ComparisonFilterCriteria(status, ComparisonFilterCriteria.Operation.Equals, (Int32)OpportunityStatus.Closed), new ComparisonFilterCriteria(status, ComparisonFilterCriteria.Operation.Equals, (Int32)OpportunityStatus.Lost), };
            DateFilterCriteria dateFilterCriteria = new DateFilterCriteria(closed, this.Start, this.End);
            dateFilterCriteria.UseShortDateTime = true;
            IFilterCriteria[] closedInRange = new IFilterCriteria[2] { new FilterClause(closedOrLost, FilterClause.LogicalConnector.Or), dateFilterCriteria };
            part2 = new FilterClause(closedInRange, FilterClause.LogicalConnector.And);
            FilterClause temp = new FilterClause(new IFilterCriteria[2] { part1, part2 }, FilterClause.LogicalConnector.Or);
            return new IFilterCriteria[1] { temp };
        }

        /// <summary>
        /// Loads items for one period, from stuffDate up to GetEndDate(stuffDate). Unlike the range
        /// version it ignores Interest, keeps full timestamps, sets no icons and does not sort the
        /// result.
        /// </summary>
        private List<ActStuff> GetActStuffByDate(DateTime stuffDate)
        {
            var actStuffByDate = new List<ActStuff>();
            if (stuffDate > DateTime.MinValue && stuffDate < DateTime.MaxValue)
            {
                switch (this.Parent.StuffType)
                {
                    case EntityType.Groups:
                    case EntityType.Activities:
                    case EntityType.Notes:
                    case EntityType.Companies:
                    case EntityType.Histories:
                    case EntityType.Opportunities:
                        break;
                    default:
                        var contacts = this.Fw.Contacts.GetContactsByID(null, this.Parent.ID);
                        if (contacts != null && contacts.Count > 0)
                        {
                            var contact = contacts[0];
                            // Opportunities here use the whole Start..End filter, not the
                            // stuffDate period.
                            var filterCrit = this.GetOpportunityFilterCriteria();
                            var orvilles = contact.GetOpportunities(null, filterCrit);
                            for (int index = 0; index < orvilles.Count; index++)
                            {
                                var stuff = new ActStuff();
                                stuff.ID = orvilles[index].ID;
                                stuff.Date = (orvilles[index].Status == OpportunityStatus.Open || orvilles[index].Status == OpportunityStatus.Pending) ?
                                    orvilles[index].EstimatedCloseDate :
                                    orvilles[index].ActualCloseDate;
                                stuff.Duration = new TimeSpan(0);
                                stuff.SecretName = stuff.Name = this.GetOpportunitySecretName(orvilles[index], contact);
                                stuff.PresentationName = (this.IconOnly) ? String.Empty : Strings.OpportunityTitle;
                                stuff.StuffType = EntityType.Opportunities;
                                actStuffByDate.Add(stuff);
                            }
                            // Do history
                            filterCrit = this.GetHistoryFilterCriteria(stuffDate);
                            // No sort criteria are passed, so items keep the order the query
                            // returns.
                            var histories = this.Fw.Histories.GetHistories(null, contact, filterCrit);
                            for (var index = 0; index < histories.Count; index++)
                            {
                                var stuff = new ActStuff();
                                stuff.ID = histories[index].ID;
                                stuff.Date = histories[index].StartTime;
                                stuff.Duration = new TimeSpan(0);
                                stuff.SecretName = stuff.Name = this.GetHistorySecretName(histories[index], contact);
                                stuff.PresentationName = (this.IconOnly) ? String.Empty : histories[index].HistoryType.Name;
                                stuff.StuffType = EntityType.Histories;
                                actStuffByDate.Add(stuff);
                            }
                            // Do note
                            filterCrit = this.GetNoteFilterCriteria(stuffDate);
                            var notes = this.Fw.Notes.GetNotes(null, contact, filterCrit);
                            for (var index = 0; index < notes.Count; index++)
                            {
                                var stuff = new ActStuff();
                                stuff.ID = notes[index].ID;
                                stuff.Date = notes[index].DisplayDate;
                                stuff.Duration = new TimeSpan(0);
                                stuff.SecretName = stuff.Name = this.GetNoteSecretName(notes[index], contact);
                                stuff.PresentationName = (this.IconOnly) ? String.Empty : Strings.NoteTitle;
                                stuff.StuffType = EntityType.Notes;
                                actStuffByDate.Add(stuff);
                            }
                            // Do Activity 
                            var activityCrit = this.GetActivityFilterCriteria(stuffDate);
                            var activity = this.Fw.Activities.GetActivitiesForContact((ActivitySortCriteria)null, activityCrit, contact, FirstInstanceRestriction.AllInstances);
                            for (var index = 0; index < activity.Count; index++)
                            {
                                var stuff = new ActStuff();
                                stuff.ID = activity[index].ActivityId;
                                stuff.ActivityTypeID = activity[index].Type.ActivityTypeId;
                                stuff.Date = activity[index].OccurTime;
                                stuff.Duration = new TimeSpan(0);
                                stuff.SecretName = stuff.Name = this.GetActivitySecretName(activity[index], contact);
                                stuff.PresentationName = (this.IconOnly) ? String.Empty : this.GetActivityPresentationName(activity[index]);
                                stuff.StuffType = EntityType.Activities;
                                actStuffByDate.Add(stuff);
                            }
                        }
                        break;
                }
            }
            return actStuffByDate;
        }

        /// <summary>
        /// Keeps histories whose StartTime is between Start and End and whose HistoryTypeId does
        /// not equal the value "Library Document"; the two tests are joined with And.
        /// </summary>
        private IFilterCriteria[] GetHistoryFilterCriteria() {
            // Only get Histories!
            var startF = new HistoryFieldDescriptor(HistoryField.StartTime);
            var startC = new DateFilterCriteria(startF, this.Start, this.End);
            var libraryF = new HistoryFieldDescriptor(HistoryField.HistoryTypeId);
            var libraryC = new ComparisonFilterCriteria(libraryF, ComparisonFilterCriteria.Operation.NotEquals, "Library Document");
            var filteredHistory = new IFilterCriteria[2] { startC, libraryC };
            var fc = new FilterClause(filteredHistory, FilterClause.LogicalConnector.And);
            var all = new IFilterCriteria[1] { fc };
            return all;
        }

        /// <summary>
        /// Same shape as the range version, but bounded by stuffDate and GetEndDate(stuffDate), and
        /// the excluded HistoryTypeId value is -1 instead of text.
        /// </summary>
        private IFilterCriteria[] GetHistoryFilterCriteria(DateTime stuffDate) {
            // Only get Histories!
            var startF = new HistoryFieldDescriptor(HistoryField.StartTime);
            var startC = new DateFilterCriteria(startF, stuffDate, this.GetEndDate(stuffDate));
            var libraryF = new HistoryFieldDescriptor(HistoryField.HistoryTypeId);
            var libraryC = new ComparisonFilterCriteria(libraryF, ComparisonFilterCriteria.Operation.NotEquals, -1);
            var filteredHistory = new IFilterCriteria[2] { startC, libraryC };
            var fc = new FilterClause(filteredHistory, FilterClause.LogicalConnector.And);
            var all = new IFilterCriteria[1] { fc };
            return all;
        }

        /// <summary>
        /// Notes are filtered on StartTime, while each note item is later dated by DisplayDate.
        /// </summary>
        private IFilterCriteria[] GetNoteFilterCriteria() {
            var dateF = new NoteFieldDescriptor(NoteField.StartTime);
            var dateC = new DateFilterCriteria(dateF, this.Start, this.End);
            var all = new IFilterCriteria[1] { dateC };
            return all;
        }

        private IFilterCriteria[] GetNoteFilterCriteria(DateTime stuffDate) {
            var dateF = new NoteFieldDescriptor(NoteField.StartTime);
            var dateC = new DateFilterCriteria(dateF, stuffDate, this.GetEndDate(stuffDate));
            var all = new IFilterCriteria[1] { dateC };
            return all;
        }

        /// <summary>
        /// Filters on OccurTime between Start and End, the same field used to date each activity
        /// item.
        /// </summary>
        private IActivityFilterCriteria[] GetActivityFilterCriteria() {
            var ocAC = new ActivityDateFilterCriteria(new ActivityFieldDescriptor(ActivityField.OccurTime), this.Start, this.End);
            var all = new IActivityFilterCriteria[1] { ocAC };
            return all;
        }

        private IActivityFilterCriteria[] GetActivityFilterCriteria(DateTime stuffDate) {
            var ocAC = new ActivityDateFilterCriteria(new ActivityFieldDescriptor(ActivityField.OccurTime), stuffDate, this.GetEndDate(stuffDate));
            var all = new IActivityFilterCriteria[1] { ocAC };
            return all;
        }

        /// <summary>
        /// Returns start plus one Period: 1 day, 7 days, 1 month, 3 months or 1 year, and one day
        /// for any other value. Example: Quarter from the 15th of a month gives the 15th three
        /// months later.
        /// </summary>
        private DateTime GetEndDate(DateTime start) {
            var result = start;
            switch (this.Period)
            {
                case Period.Day:
                    result = start.AddDays(1.0);
                    break;
                case Period.Week:
                    result = start.AddDays(7.0);
                    break;
                case Period.Month:
                    result = start.AddMonths(1);
                    break;
                case Period.Quarter:
                    result = start.AddMonths(3);
                    break;
                case Period.Year:
                    result = start.AddYears(1);
                    break;
                default:
                    result = start.AddDays(1.0);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Creates consecutive [start, start+period) pairs from Start while the pair's start is at
        /// or before End, so the last bucket may begin at End itself. Example: Day period, Start D
        /// and End stored as D+3 give four buckets, D through D+3. Any other Period steps by one
        /// month here, unlike GetEndDate's one day. An empty range yields an empty list.
        /// </summary>
        private List<Pair<DateTime, DateTime>> GenerateBuckets() {
            var result = new List<Pair<DateTime, DateTime>>();
            if (this.Start < this.End)
            {
                switch (this.Period)
                {
                    case Period.Day:
                        for (var index = this.Start; index <= this.End; index = index.AddDays(1.0))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddDays(1.0)));
                        }
                        break;
                    case Period.Week:
                        for (var index = this.Start; index <= this.End; index = index.AddDays(7.0))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddDays(7.0)));
                        }
                        break;
                    case Period.Month:
                        // Chained AddMonths clamps to the last day of shorter months, so a range
                        // starting on the 31st keeps stepping from the clamped day afterwards.
                        for (var index = this.Start; index <= this.End; index = index.AddMonths(1))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddMonths(1)));
                        }
                        break;
                    case Period.Quarter:
                        for (var index = this.Start; index <= this.End; index = index.AddMonths(3))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddMonths(3)));
                        }
                        break;
                    case Period.Year:
                        for (var index = this.Start; index <= this.End; index = index.AddYears(1))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddYears(1)));
                        }
                        break;
                    default:
                        for (var index = this.Start; index <= this.End; index = index.AddMonths(1))
                        {
                            result.Add(new Pair<DateTime, DateTime>(index, index.AddMonths(1)));
                        }
                        break;
                }
            }
            return result;
        }

    }
}
