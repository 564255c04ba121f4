/*
 * Drives the tagging run: it loads the folder rows into a tag tree, then walks every image row,
 * attaches the keyword paths of that image's tags, and writes those keywords into the image file.
 * ConnectToElements must run before ProcessPictures, because only it creates the tag helper that
 * ProcessPictures uses.
 */
using System;
using System.IO;
using AdobePhotoElementsMetatagger.ElementsDSTableAdapters;

namespace AdobePhotoElementsMetatagger
{
    class ElementsHelper
    {
        ElementsTagHelper _tagHelper;
        ElementsDS _elementsDS;
        ImageTableAdapter _imageTableAdapter;
        FolderTableAdapter _folderTableAdapter;
        public ElementsHelper()
        {
            _elementsDS = new ElementsDS();
            _imageTableAdapter = new ImageTableAdapter();
            _folderTableAdapter = new FolderTableAdapter();
        }

        public void ConnectToElements()
        {
            CreateTags();
        }

        public void ProcessPictures()
        {
            // Fills the typed image table through its adapter; each row then yields one picture.
            _imageTableAdapter.Fill(_elementsDS.ImageTable);
            foreach (ElementsDS.ImageTableRow row in _elementsDS.ImageTable)
            {
                ElementsPictureHelper pictureHelper = new ElementsPictureHelper(row);
                // Tags must be attached before UpdateMetaData, which writes the picture's Keywords
                // list into the file.
                _tagHelper.AddTagsToPicture(pictureHelper.Picture, pictureHelper.TagIds);
                Console.WriteLine("Processing {0}", pictureHelper.Picture.FullFileName);
                // A file that can't be opened or written is reported with its own error, any other
                // exception as an invalid JPEG, and the loop moves on, so one bad file never stops
                // the run.
                try
                {
                    pictureHelper.UpdateMetaData();
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Console.WriteLine(ex.Message);
                }
                catch
                {
                    Console.WriteLine("Not valid jpg");
                }
            }
        }

        private void CreateTags()
        {
            // Builds the whole tag tree once from every folder row, so later lookups by id need no
            // database access.
            _tagHelper = new ElementsTagHelper(_folderTableAdapter.GetData());
        }
    }
}
