// Stand-in for ACT!'s SDK (Act.Framework.Contacts), which can't be had: in-memory contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using Act.Data;
using Act.Framework.Opportunities;

namespace Act.Framework.Contacts
{
    public class Contact
    {
        public Contact(string firstName, string lastName)
        {
            this.FirstName = firstName;
            this.LastName = lastName;
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string FirstName { get; }

        public string LastName { get; }

        public string FullName => this.FirstName + " " + this.LastName;

        internal ActFramework Framework { get; set; }

        public List<Opportunity> GetOpportunities(SortCriteria[] sorts, IFilterCriteria[] filters) =>
            this.Framework.Opportunities.Find(this, filters, sorts);
    }

    public class ContactManager
    {
        private readonly ActFramework framework;
        private readonly List<Contact> contacts = new List<Contact>();

        internal ContactManager(ActFramework framework)
        {
            this.framework = framework;
        }

        public Contact Add(Contact contact)
        {
            contact.Framework = this.framework;
            this.contacts.Add(contact);
            return contact;
        }

        public List<Contact> GetContactsByID(SortCriteria[] sorts, params Guid[] ids) =>
            Query.Select(this.contacts.Where(c => ids.Contains(c.ID)), null, sorts);

        public FieldDescriptor GetContactFieldDescriptor(string name)
        {
            if (name != "TBL_CONTACT.LASTNAME")
            {
                throw new ArgumentException("The stand-in has no contact field " + name);
            }
            return new FieldDescriptor(c => ((Contact)c).LastName);
        }
    }
}
