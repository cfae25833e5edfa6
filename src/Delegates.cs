namespace ZalsaVel.Genealogy
{
    /// <summary>
    /// Reports a progress message, e.g. the person or list being written.
    /// </summary>
    public delegate void ShowProgressDelegate(string message);

    /// <summary>
    /// Asks the data store to resolve the father or mother of the child with this id.
    /// </summary>
    public delegate void LazyLoadParentDelegate(int childId);

    /// <summary>
    /// Asks the data store to resolve the husband and wife of the marriage with this id.
    /// </summary>
    public delegate void LazyLoadMarriageParthersDelegate(int marriageId);

    /// <summary>
    /// Reports what the data store is reading, e.g. each person loaded.
    /// </summary>
    public delegate void DebugInfoDelegate(string message);
}
