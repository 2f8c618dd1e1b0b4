using System;
using Act.Framework.Activities;

namespace ActTimeLine
{
    // One item on the time line: a history, note, activity or opportunity, or the contact it belongs to.
    public class ActStuff
    {
        /// <summary>
        /// For a parent, the record it stands for; Program passes Guid.Empty for a name it cannot
        /// find.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// ActStuffComparer orders items by this value.
        /// </summary>
        public DateTime Date { get; set; }

        public TimeSpan Duration { get; set; }

        public String Name { get; set; }

        public String SecretName { get; set; }

        public String PresentationName { get; set; }

        public EntityType StuffType { get; set; }

        public System.Drawing.Icon Icon { get; set; }

        public int ActivityTypeID { get; set; }

        // The activity that a recurring instance belongs to.
        public Activity Trunk { get; set; }
    }
}
