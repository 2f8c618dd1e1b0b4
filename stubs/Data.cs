// Stand-in for ACT!'s SDK (Act.Data), which can't be had: the field, sort and filter types that
// ActTimeLine calls, evaluated for real on the records that the stand-in ActFramework holds.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Act.Data
{
    public interface IFilterCriteria
    {
        bool Matches(object record);
    }

    // Names a field by how it is read off a record.
    public class FieldDescriptor
    {
        private readonly Func<object, object> read;

        public FieldDescriptor(Func<object, object> read)
        {
            this.read = read;
        }

        public object Read(object record) => this.read(record);
    }

    public class SortCriteria
    {
        public SortCriteria(FieldDescriptor field, ListSortDirection direction)
        {
            this.Field = field;
            this.Direction = direction;
        }

        public FieldDescriptor Field { get; }

        public ListSortDirection Direction { get; }
    }

    public class FilterClause : IFilterCriteria
    {
        public enum LogicalConnector { And, Or }

        private readonly IFilterCriteria[] criteria;
        private readonly LogicalConnector connector;

        public FilterClause(IFilterCriteria[] criteria, LogicalConnector connector)
        {
            this.criteria = criteria;
            this.connector = connector;
        }

        public bool Matches(object record) => this.connector == LogicalConnector.And
            ? this.criteria.All(c => c.Matches(record))
            : this.criteria.Any(c => c.Matches(record));
    }

    public class ComparisonFilterCriteria : IFilterCriteria
    {
        public enum Operation { Equals, NotEquals }

        private readonly FieldDescriptor field;
        private readonly Operation operation;
        private readonly object value;

        public ComparisonFilterCriteria(FieldDescriptor field, Operation operation, object value)
        {
            this.field = field;
            this.operation = operation;
            this.value = value;
        }

        // Compares by value: an enum equals its Int32.
        public bool Matches(object record) =>
            object.Equals(Plain(this.field.Read(record)), Plain(this.value)) == (this.operation == Operation.Equals);

        private static object Plain(object value) => value is Enum ? Convert.ToInt32(value) : value;
    }

    // Keeps start <= value < end, on the date parts alone where UseShortDateTime is set.
    public class DateFilterCriteria : IFilterCriteria
    {
        private readonly FieldDescriptor field;
        private readonly DateTime start;
        private readonly DateTime end;

        public DateFilterCriteria(FieldDescriptor field, DateTime start, DateTime end)
        {
            this.field = field;
            this.start = start;
            this.end = end;
        }

        public bool UseShortDateTime { get; set; }

        public bool Matches(object record)
        {
            var value = (DateTime)this.field.Read(record);
            return this.UseShortDateTime
                ? this.start.Date <= value.Date && value.Date < this.end.Date
                : this.start <= value && value < this.end;
        }
    }

    internal static class Query
    {
        // The records that pass every filter, in the order of the sorts (as given when there are none).
        internal static List<T> Select<T>(IEnumerable<T> records, IEnumerable<IFilterCriteria> filters, IEnumerable<SortCriteria> sorts)
        {
            var result = records.Where(r => (filters ?? new IFilterCriteria[0]).All(f => f.Matches(r))).ToList();
            foreach (var sort in (sorts ?? new SortCriteria[0]).Where(s => s != null).Reverse())
            {
                result = (sort.Direction == ListSortDirection.Ascending
                    ? result.OrderBy(r => sort.Field.Read(r))
                    : result.OrderByDescending(r => sort.Field.Read(r))).ToList();
            }
            return result;
        }
    }
}
