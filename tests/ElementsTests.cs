/*
 * Exercises the catalogue adapters and helpers against a database that the constructor rebuilds
 * before every fact, since xUnit creates a new class instance for each one. The facts pin down the
 * console report of a full run, how a picture's tag ids become tags and keyword paths, the errors
 * for an unknown tag id, and the refusal to update metadata of files that are not valid JPEGs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.IO;
using AdobePhotoElementsMetatagger.ElementsDSTableAdapters;
using Xunit;

namespace AdobePhotoElementsMetatagger.Tests
{
    public class ElementsTests
    {
        /// <summary>
        /// Builds the App.config entry's catalogue from the stand-in script, through its provider.
        /// </summary>
        public ElementsTests()
        {
            // Same "Elements" entry as ElementsTableAdapter, so the adapters read exactly the
            // database this script builds.
            ConnectionStringSettings entry = ConfigurationManager.ConnectionStrings["Elements"];
            DbProviderFactory factory = DbProviderFactories.GetFactory(entry.ProviderName);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = entry.ConnectionString;
                connection.Open();
                DbCommand command = connection.CreateCommand();
                // The whole catalog.sql file, read from the test output directory, goes to the
                // provider as one command text.
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.sql"));
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void RunReportsEveryPicture()
        {
            // Output is captured by swapping Console.Out, and the finally block restores the
            // original writer even when the run throws, so later facts write to the real console.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                ElementsHelper helper = new ElementsHelper();
                helper.ConnectToElements();
                helper.ProcessPictures();
            }
            finally
            {
                Console.SetOut(console);
            }
            // RemoveEmptyEntries drops the empty piece after the final newline, leaving one entry
            // per reported line.
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[]
            {
                "Processing photos/2024/beach.jpg", "Not valid jpg",
                "Processing photos/2024/empty.jpg", "Not valid jpg",
                "Processing photos/scans/scan.png", "Not valid jpg",
            }, lines);
        }

        [Fact]
        public void PictureGetsItsTagPathsAsKeywords()
        {
            ElementsTagHelper tagHelper = new ElementsTagHelper(new FolderTableAdapter().GetData());
            ElementsDS elementsDS = new ElementsDS();
            new ImageTableAdapter().Fill(elementsDS.ImageTable);
            // Row 0 is the beach.jpg picture in the script's data, as the first assertion checks.
            ElementsPictureHelper pictureHelper = new ElementsPictureHelper((ElementsDS.ImageTableRow)elementsDS.ImageTable.Rows[0]);

            tagHelper.AddTagsToPicture(pictureHelper.Picture, pictureHelper.TagIds);

            Assert.Equal("photos/2024/beach.jpg", pictureHelper.Picture.FullFileName);
            Assert.Equal(new[] { "People/Anna", "Places/Paris" }, pictureHelper.Picture.Keywords);
            Assert.Equal(new[] { tagHelper.Tags[3], tagHelper.Tags[5] }, pictureHelper.Picture.Tags);
        }

        [Fact]
        public void TagRules()
        {
            ElementsTagHelper tagHelper = new ElementsTagHelper(new FolderTableAdapter().GetData());
            ElementsPicture picture = new ElementsPicture();

            // The 0 in the middle ends the id list, so 99 after it is never looked up and only tag
            // 1's path becomes a keyword.
            tagHelper.AddTagsToPicture(picture, new[] { 1, 0, 99 });
            Assert.Equal(new[] { "People" }, picture.Keywords);

            // Looking up 99 throws KeyNotFoundException from AddTagsToPicture but an
            // ApplicationException with its own message from GetTagPath.
            Assert.Throws<KeyNotFoundException>(() => tagHelper.AddTagsToPicture(picture, new[] { 99 }));
            ApplicationException notFound = Assert.Throws<ApplicationException>(() => tagHelper.GetTagPath(99));
            Assert.Equal("Tag 99 Not Found", notFound.Message);
        }

        [Fact]
        public void UpdateMetaDataRefusesWhatIsNotAJpegFile()
        {
            ElementsDS elementsDS = new ElementsDS();
            new ImageTableAdapter().Fill(elementsDS.ImageTable);
            // Every row, including scan.png, is refused with the same message.
            foreach (ElementsDS.ImageTableRow row in elementsDS.ImageTable)
            {
                ElementsPictureHelper pictureHelper = new ElementsPictureHelper(row);
                ApplicationException refused = Assert.Throws<ApplicationException>(() => pictureHelper.UpdateMetaData());
                Assert.Equal("Not a valid jpeg.", refused.Message);
            }
        }
    }
}
