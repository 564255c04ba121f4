/*
 * Plain mutable holder for one picture's file location, tags and keywords, with no logic of its
 * own; in the tests its FullFileName carries the catalogue path and its Keywords receive tag paths
 * such as "People/Anna".
 */
using System.Collections.ObjectModel;

namespace AdobePhotoElementsMetatagger
{
    /// <summary>
    /// A catalogue picture: where its file lies, its tags, and their paths, which are written as
    /// its keywords.
    /// </summary>
    internal class ElementsPicture
    {
        string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        string _path;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        string _fullFileName;

        public string FullFileName
        {
            get { return _fullFileName; }
            set { _fullFileName = value; }
        }
        /// <summary>
        /// Both collections start empty rather than null, so tags and keywords can be added without
        /// setup; the setters can swap in another collection.
        /// </summary>
        Collection<ElementsTag> _tags = new Collection<ElementsTag>();

        internal Collection<ElementsTag> Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }
        Collection<string> _keywords = new Collection<string>();

        public Collection<string> Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }
    }
}
