namespace ActTimeLine
{
    // The kinds of ACT! records that an item or a parent can be.
    public enum EntityType
    {
        /// <summary>
        /// Program parses these names from the command line, so renaming one changes its input.
        /// </summary>
        Contacts,
        Groups,
        Companies,
        Histories,
        Notes,
        Activities,
        Opportunities
    }
}
