/*
 * Defines an XML-serializable root that holds lists of people, marriages and photos, and an
 * abstract file-backed data store that is generic over its container type. Loading records the
 * path, calls the subclass's LoadData, then SetRelationObjects and then RefreshCacheObjects.
 * Saving writes through SaveData. Only the parameterless save refreshes the caches afterward; the
 * overload that takes a path changes SourceFilePath first.
 */
namespace ZalsaVel.Genealogy.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Xml;
    using System.Windows.Forms;

    using ZalsaVel.Genealogy.Utility;

    [Serializable()]
    [XmlType("gfdb")]
    public class GFDBDataContainer
    {
        /// <summary>
        /// Each list item serializes as a repeated short-named element directly under the root,
        /// with no wrapper element around the list.
        /// </summary>
        [XmlElement("p")]
        public List<Person> Persons = new List<Person>();
        [XmlElement("m")]
        public List<Marriage> Marriages = new List<Marriage>();
        [XmlElement("img")]
        public List<Photo> Photos = new List<Photo>();
    }

    public abstract class DataXMLFileBase<T>: IDataStore where T : class
    {

        /// <summary>
        /// Source file path.
        /// </summary>
        public String SourceFilePath;

        /// <summary>
        /// Data container.
        /// </summary>
        internal T DataContainer;

        #region IDataStore Members

        public abstract bool CreateNewDataStore();

        public bool LoadDataStore(String source)
        {
            // LoadData takes no argument, so the path reaches it only through this field, which
            // must be set first.
            this.SourceFilePath = source;
            this.LoadData();

            this.SetRelationObjects();
            this.RefreshCacheObjects();
            // Returns true on every path that completes.
            return true;
        }

        public bool SaveDataStore()
        {
            this.SaveData();
            this.RefreshCacheObjects();
            return true;
        }

        public bool SaveDataStore(String destination)
        {
            this.SourceFilePath = destination;
            this.SaveData();
            return true;
        }

        #endregion

        #region Abstract methods

        internal abstract void SetRelationObjects();

        internal abstract void RefreshCacheObjects();

        internal abstract void LoadData();

        internal abstract void SaveData();

        public abstract void Close();

        #endregion

    }
}
