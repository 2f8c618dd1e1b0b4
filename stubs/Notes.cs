// Stand-in for ACT!'s SDK (Act.Framework.Notes), which can't be had: in-memory notes.
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Act.Data;
using Act.Framework.Contacts;

namespace Act.Framework.Notes
{
    public enum NoteField { StartTime }

    public class Note : ContactRecord
    {
        public DateTime DisplayDate { get; set; }
    }

    // NoteField.StartTime reads the note's date.
    public class NoteFieldDescriptor : FieldDescriptor
    {
        public NoteFieldDescriptor(NoteField field) : base(r => ((Note)r).DisplayDate)
        {
        }
    }

    public class NoteSortCriteria : SortCriteria
    {
        public NoteSortCriteria(NoteFieldDescriptor field, ListSortDirection direction) : base(field, direction)
        {
        }
    }

    public class NoteManager : RecordManager<Note>
    {
        public List<Note> GetNotes(NoteSortCriteria[] sorts, Contact contact, IFilterCriteria[] filters) =>
            this.Find(contact, filters, sorts);
    }
}
