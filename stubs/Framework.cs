// Stand-in for ACT!'s SDK (Act.Framework), which can't be had: an in-memory framework that holds
// contacts and the records linked to them; a caller puts them in with Contacts.Add and the managers' Add.
using System;
using System.Collections.Generic;
using System.Linq;
using Act.Data;
using Act.Framework.Activities;
using Act.Framework.Contacts;
using Act.Framework.Histories;
using Act.Framework.Notes;
using Act.Framework.Opportunities;

namespace Act.Framework
{
    public class ActFramework
    {
        public ActFramework()
        {
            this.Contacts = new ContactManager(this);
        }

        public ContactManager Contacts { get; }

        public HistoryManager Histories { get; } = new HistoryManager();

        public NoteManager Notes { get; } = new NoteManager();

        public ActivityManager Activities { get; } = new ActivityManager();

        public OpportunityManager Opportunities { get; } = new OpportunityManager();
    }

    // A record linked to one or more contacts.
    public abstract class ContactRecord
    {
        public Guid ID { get; } = Guid.NewGuid();

        public List<Contact> ContactList { get; set; } = new List<Contact>();

        public int ContactCount => this.ContactList.Count;
    }

    public class RecordManager<T> where T : ContactRecord
    {
        private readonly List<T> records = new List<T>();

        public T Add(T record)
        {
            this.records.Add(record);
            return record;
        }

        internal List<T> Find(Contact contact, IEnumerable<IFilterCriteria> filters, IEnumerable<SortCriteria> sorts) =>
            Query.Select(this.records.Where(r => r.ContactList.Contains(contact)), filters, sorts);
    }
}
