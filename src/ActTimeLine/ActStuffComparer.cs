using System;
using System.Collections.Generic;

namespace ActTimeLine
{
    // Orders items by Date, earliest first.
    public class ActStuffComparer : IComparer<ActStuff>
    {
        /// <summary>
        /// Equal dates give 0 with no tie-break, and a null item throws.
        /// </summary>
        public int Compare(ActStuff x, ActStuff y) => DateTime.Compare(x.Date, y.Date);
    }
}
