// Stand-in for ACT!'s SDK (Act.Framework.Opportunities and .MutableEntities), which can't be had:
// in-memory opportunities.
using System;
using System.Collections.Generic;
using Act.Data;
using Act.Framework.Contacts;
using Act.Framework.MutableEntities;

namespace Act.Framework.Opportunities
{
    public enum OpportunityStatus { Open, Closed, Lost, Pending }

    public enum StandardOpportunityField { Status, EstimatedCloseDate, ActualCloseDate }

    public class Opportunity : ContactRecord
    {
        public string Name { get; set; }

        public OpportunityStatus Status { get; set; }

        public DateTime EstimatedCloseDate { get; set; }

        public DateTime ActualCloseDate { get; set; }

        public List<Contact> GetContacts(SortCriteria[] sorts) => Query.Select(this.ContactList, null, sorts);
    }

    public class OpportunityManager : RecordManager<Opportunity>
    {
        public MutableEntityFieldDescriptor GetMutableEntityFieldDescriptor(StandardOpportunityField field) =>
            new MutableEntityFieldDescriptor(r => field == StandardOpportunityField.Status ? ((Opportunity)r).Status
                : field == StandardOpportunityField.EstimatedCloseDate ? ((Opportunity)r).EstimatedCloseDate
                : (object)((Opportunity)r).ActualCloseDate);
    }
}

namespace Act.Framework.MutableEntities
{
    public class MutableEntityFieldDescriptor : FieldDescriptor
    {
        public MutableEntityFieldDescriptor(Func<object, object> read) : base(read)
        {
        }
    }
}
