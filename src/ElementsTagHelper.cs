/*
 * Builds a tree of tags from folder rows keyed by folder id, gives every tag its full path such as
 * "Places/Beach", and adds those paths as keywords to pictures. The constructor links all rows
 * first and computes paths second, so every parent link exists before any path is built.
 */
using System;
using System.Collections.Generic;

namespace AdobePhotoElementsMetatagger
{
    class ElementsTagHelper
    {
        Dictionary<int, ElementsTag> _tags = new Dictionary<int, ElementsTag>();

        internal Dictionary<int, ElementsTag> Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        public ElementsTagHelper(ElementsDS.FolderTableDataTable folderTable)
        {
            GenerateTags(folderTable);
            GeneratePaths();
        }

        private void GenerateTags(ElementsDS.FolderTableDataTable folderTable)
        {
            foreach (ElementsDS.FolderTableRow row in folderTable.Rows)
            {
                ElementsTag tag;
                // A tag may already exist as a placeholder created when a child row came before
                // it; its name is then filled in here.
                if (!Tags.TryGetValue(row.fFolderId, out tag))
                {
                    tag = new ElementsTag();
                    tag.Number = row.fFolderId;
                    Tags.Add(tag.Number, tag);
                }
                tag.Name = row.fFolderName;
                // Parent id 0 marks a root, which gets no parent link.
                if (row.fParentFolderId != 0)
                {
                    ElementsTag parent;
                    if (!Tags.TryGetValue(row.fParentFolderId, out parent))
                    {
                        parent = new ElementsTag();
                        parent.Number = row.fParentFolderId;
                        Tags.Add(parent.Number, parent);
                    }
                    parent.Children.Add(tag);
                    tag.Parent = parent;
                }
            }
        }

        private void GeneratePaths()
        {
            foreach (ElementsTag tag in Tags.Values)
            {
                tag.Path = GetTagPath(tag);
            }
        }

        public string GetTagPath(int tagNumber)
        {
            ElementsTag tag;
            if (!Tags.TryGetValue(tagNumber, out tag))
                throw new ApplicationException(string.Format("Tag {0} Not Found", tagNumber));
            return GetTagPath(tag);
        }

        public string GetTagPath(ElementsTag tag)
        {
            if (tag.Parent != null)
            {
                // An empty name adds no segment: with root "Places", an unnamed child and its
                // child "Beach", the path is "Places/Beach".
                if (tag.Name != string.Empty)
                    return GetTagPath(tag.Parent) + "/" + tag.Name;
                else
                    return GetTagPath(tag.Parent);
            }
            else
            {
                // A root returns just its own name, so it forms the first path segment.
                return tag.Name;
            }
        }

        /// <summary>
        /// Not called anywhere.
        /// </summary>
        private void SetTagValues(ref ElementsTag tag, ref ElementsDS.FolderTableRow row)
        {
            tag.Number = row.fFolderId;
            tag.Name = row.fFolderName;
        }

        internal void AddTagsToPicture(ElementsPicture pic, int[] tagIds)
        {
            for (int i=0;i<tagIds.Length;i++)
            {
                // The first zero ends the list, so ids after it are ignored; a non-zero id missing
                // from the tag table throws KeyNotFoundException from the dictionary indexer.
                if (tagIds[i]==0)
                    return;
                pic.Tags.Add(_tags[tagIds[i]]);
                pic.Keywords.Add(_tags[tagIds[i]].Path);
            }
        }
    }
}
