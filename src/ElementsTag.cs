/*
 * Holds one node of the tag tree: its id, name, notes, parent link, children and slash-joined
 * path, filled in by ElementsTagHelper.
 */
using System.Collections.ObjectModel;

namespace AdobePhotoElementsMetatagger
{
    internal class ElementsTag
    {
        int _number;

        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }
        string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        string _notes;

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
        string _path;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        /// <summary>
        /// Null for a root tag, whose folder row has parent id 0.
        /// </summary>
        ElementsTag _parent;

        internal ElementsTag Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        /// <summary>
        /// Starts as an empty collection, so a tag with no children can be walked without a null
        /// check.
        /// </summary>
        Collection<ElementsTag> _children = new Collection<ElementsTag>();

        internal Collection<ElementsTag> Children
        {
            get { return _children; }
            set { _children = value; }
        }
    }
}
