namespace ZalsaVel.Genealogy.DataAccess
{
    using System;

    /// <summary>
    /// A store that can be created, loaded from a source and saved back.
    /// </summary>
    public interface IDataStore
    {
        bool CreateNewDataStore();

        bool LoadDataStore(String source);

        bool SaveDataStore();

        bool SaveDataStore(String destination);
    }
}
