// Stand-in for ACT!'s SDK (Act.Framework.Histories), which can't be had: in-memory histories.
// A history type is known by its name, which its HistoryTypeId field reads.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Act.Data;
using Act.Framework.Contacts;

namespace Act.Framework.Histories
{
    public enum HistoryField { StartTime, HistoryTypeId }

    public class HistoryType
    {
        public HistoryType(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public class History : ContactRecord
    {
        public DateTime StartTime { get; set; }

        public HistoryType HistoryType { get; set; }

        public string Regarding { get; set; }
    }

    public class HistoryFieldDescriptor : FieldDescriptor
    {
        public HistoryFieldDescriptor(HistoryField field)
            : base(r => field == HistoryField.StartTime ? (object)((History)r).StartTime : ((History)r).HistoryType.Name)
        {
        }
    }

    public class HistorySortCriteria : SortCriteria
    {
        public HistorySortCriteria(HistoryFieldDescriptor field, ListSortDirection direction) : base(field, direction)
        {
        }
    }

    public class HistoryManager : RecordManager<History>
    {
        public List<History> GetHistories(HistorySortCriteria[] sorts, Contact contact, IFilterCriteria[] filters) =>
            this.Find(contact, filters, sorts);
    }
}
