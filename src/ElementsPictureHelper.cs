/*
 * Turns one image row into a picture plus the ids of its tags, and writes that picture's Keywords
 * into the JPEG file's metadata. UpdateMetaData checks the extension and that the file exists. It
 * then tries to overwrite the keywords inside the file's existing metadata space. When that space
 * is too small, it re-encodes the image into a temporary file with extra XMP padding and puts that
 * file in place of the original.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace AdobePhotoElementsMetatagger
{
    class ElementsPictureHelper
    {
        /// <summary>
        /// Holds up to 100 tag ids; a zero entry marks the end of the list for AddTagsToPicture.
        /// </summary>
        int[] _tagIds = new int[100];

        public int[] TagIds
        {
            get { return _tagIds; }
            set { _tagIds = value; }
        }


        ElementsPicture _picture;

        internal ElementsPicture Picture
        {
            get { return _picture; }
            set { _picture = value; }
        }

        public ElementsPictureHelper(ElementsDS.ImageTableRow row)
        {
            _picture = new ElementsPicture();
            _picture.FileName = row.fImageOriginalFileName;
            _picture.Path = row.fImageOriginalFilePath;
            _picture.FullFileName = row.fMediaFullPath;
            for (int i=0;i<100;i++)
            {
                // Each id is a 4-byte integer read at offsets 0, 4, ..., 396, so fFolderInfoArray
                // needs at least 400 bytes; byte order follows BitConverter.IsLittleEndian on the
                // running machine.
                _tagIds[i] = BitConverter.ToInt32(row.fFolderInfoArray, i * 4);
            }
        }

        internal void UpdateMetaData()
        {
            if (TypeJpeg() == false || FileExists() == false)
                throw new ApplicationException("Not a valid jpeg.");
            // TrySave returns false when the new keywords do not fit the existing metadata block;
            // only then is the file re-encoded.
            if (UpdateMetaInPlace() == false)
            {
                UpdateMetaAndCopy();
                Console.WriteLine("Copied");
            }
            else
            {
                Console.WriteLine("In place");
            }
        }

        private void UpdateMetaAndCopy()
        {
            string fileName = _picture.FullFileName;
            string tempFileName = _picture.FullFileName + ".tmp";
            const uint padding = 2048; // 2 kibibytes

            using (Stream originalFileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                BitmapCreateOptions createOptions = BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile;
                BitmapDecoder decoder = BitmapDecoder.Create(originalFileStream, createOptions, BitmapCacheOption.None);
                JpegBitmapEncoder jpegEncoder = new JpegBitmapEncoder();
                if (decoder.Frames[0] != null && decoder.Frames[0].Metadata != null)
                {
                    BitmapMetadata metadata = decoder.Frames[0].Metadata.Clone() as BitmapMetadata;
                    // The padding reserves spare room in the XMP block so that later in-place
                    // writes have space to succeed.
                    metadata.SetQuery("/xmp/PaddingSchema:Padding", padding);
                    SetMetaInfo(metadata);
                    jpegEncoder.Frames.Add(BitmapFrame.Create(decoder.Frames[0], decoder.Frames[0].Thumbnail, metadata, decoder.Frames[0].ColorContexts));
                }

                using (Stream outputFileStream = System.IO.File.Open(tempFileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    jpegEncoder.Save(outputFileStream);
                }
            }
            // Runs only after both streams are closed; the original is deleted and the temp file
            // takes its name.
            File.Delete(fileName);
            File.Move(tempFileName, fileName);
        }

        private bool UpdateMetaInPlace()
        {
            using (Stream originalFileStream = File.Open(_picture.FullFileName, FileMode.Open, FileAccess.ReadWrite))
            {
                BitmapDecoder decoder = BitmapDecoder.Create(originalFileStream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                InPlaceBitmapMetadataWriter detailsWriter = decoder.Frames[0].CreateInPlaceBitmapMetadataWriter();
                SetMetaInfo(detailsWriter);
                return detailsWriter.TrySave();
            }
        }

        private void SetMetaInfo(BitmapMetadata bitmapMetadata)
        {
            // Replaces any existing keywords with the tag paths; InPlaceBitmapMetadataWriter
            // derives from BitmapMetadata, so both save routes share this method.
            bitmapMetadata.Keywords = new ReadOnlyCollection<string>(_picture.Keywords);
        }

        private bool FileExists()
        {
            return new FileInfo(_picture.FullFileName).Exists;
        }

        private bool TypeJpeg()
        {
            // Ordinal, case-insensitive match, so "PHOTO.JPG" passes while ".jpe" or ".png" does
            // not.
            if (_picture.FullFileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                _picture.FullFileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }
    }
}
