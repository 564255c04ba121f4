using System;

namespace AdobePhotoElementsMetatagger
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ElementsHelper helper = new ElementsHelper();
            helper.ConnectToElements();
            helper.ProcessPictures();
            Console.WriteLine("Done");
            // Waits for Enter so the console window stays open.
            Console.ReadLine();
        }
    }
}
