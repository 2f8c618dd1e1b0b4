// Stand-in for ACT!'s SDK (Act.Framework.Activities), which can't be had: in-memory activities.
// Recurrence is not modelled: each stored activity is one instance, with its own OccurTime and its
// series' StartTime.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Act.Data;
using Act.Framework.Contacts;

namespace Act.Framework.Activities
{
    public enum ActivityField { StartTime, OccurTime }

    public enum FirstInstanceRestriction { AllInstances }

    public interface IActivityFilterCriteria : IFilterCriteria
    {
    }

    public class ActivityType
    {
        public ActivityType(int activityTypeId)
        {
            this.ActivityTypeId = activityTypeId;
        }

        public int ActivityTypeId { get; }
    }

    public class Activity : ContactRecord
    {
        public Guid ActivityId => this.ID;

        public ActivityType Type { get; set; }

        public int TypeId => this.Type.ActivityTypeId;

        public DateTime StartTime { get; set; }

        public DateTime OccurTime { get; set; }

        public string Regarding { get; set; }

        public string ScheduledWith => this.ContactList.Count > 0 ? this.ContactList[0].FullName : String.Empty;
    }

    public class ActivityFieldDescriptor : FieldDescriptor
    {
        public ActivityFieldDescriptor(ActivityField field)
            : base(r => field == ActivityField.StartTime ? ((Activity)r).StartTime : ((Activity)r).OccurTime)
        {
        }
    }

    public class ActivitySortCriteria : SortCriteria
    {
        public ActivitySortCriteria(ActivityFieldDescriptor field, ListSortDirection direction) : base(field, direction)
        {
        }
    }

    public class ActivityDateFilterCriteria : DateFilterCriteria, IActivityFilterCriteria
    {
        public ActivityDateFilterCriteria(ActivityFieldDescriptor field, DateTime start, DateTime end) : base(field, start, end)
        {
        }
    }

    public class ActivityManager : RecordManager<Activity>
    {
        public List<Activity> GetActivitiesForContact(ActivitySortCriteria sort, IActivityFilterCriteria[] filters, Contact contact, FirstInstanceRestriction restriction) =>
            this.Find(contact, filters, new[] { sort });
    }
}
