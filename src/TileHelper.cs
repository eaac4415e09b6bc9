/*
 * Builds live tile content for a data item and sends it either to the app's primary tile or to the
 * item's secondary tile. Both paths share GetTileXml, which fills one wide and one square template
 * with the item's image, title and subtitle. Both also use PinHelper.GetPinId, so the content
 * matches the id that Pin gave the tile.
 */
using MyFirstApp.Data;
using System;
using System.Diagnostics;
using System.Xml.Linq;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using Windows.UI.StartScreen;

namespace MyFirstApp
{
    public static class TileHelper
    {
        public static void UpdatePrimaryTile(SampleDataItem content, Uri wideLogo = null, Uri logo = null)
        {
            // With the queue on, the primary tile cycles through several notifications; tagging
            // each with the item's id makes a later update for the same item replace its earlier
            // one instead of adding another.
            TileUpdateManager.CreateTileUpdaterForApplication().EnableNotificationQueue(true);
            if (logo == null) logo = new Uri("ms-appx:///Assets/Logo.png");
            if (wideLogo == null) wideLogo = new Uri("ms-appx:///Assets/WideLogo.png");

            XmlDocument xmlTile = GetTileXml(content, wideLogo, logo);

            // Failures while creating or sending the notification only reach debug output; errors
            // from GetTileXml above are not caught.
            try
            {
                TileNotification notification = new TileNotification(xmlTile);
                notification.Tag = PinHelper.GetPinId(content);
                TileUpdateManager.CreateTileUpdaterForApplication().Update(notification);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Tile: " + ex.Message);
            }
        }

        public static void UpdateSecondaryTile(SampleDataItem content, Uri wideLogo, Uri logo)
        {
            string pinId = PinHelper.GetPinId(content);
            // Without a pinned tile for this id no updater is created, so the call does nothing.
            if (SecondaryTile.Exists(pinId))
            {
                XmlDocument xmlTile = GetTileXml(content, wideLogo, logo);

                TileUpdater updater = TileUpdateManager.CreateTileUpdaterForSecondaryTile(pinId);
                updater.Update(new TileNotification(xmlTile));
            }
        }

        private static XmlDocument GetTileXml(SampleDataItem content, Uri wideLogo, Uri logo)
        {
            var xml = new XDocument(new XElement("tile",
           new XElement("visual",
               new XElement("binding", new XAttribute("template", "TileWideImageAndText01"),
                    new XElement("image", new XAttribute("id", "1"), new XAttribute("src", content.ImageUrl ?? wideLogo.ToString())),
                    new XElement("text", new XAttribute("id", "1"), content.Title),
                    new XElement("text", new XAttribute("id", "2"), content.Subtitle)),
                      new XElement("binding", new XAttribute("template", "TileSquarePeekImageAndText04"),
                          new XElement("image", new XAttribute("id", "1"), new XAttribute("src", content.ImageUrl ?? logo.ToString())),
                          new XElement("text", new XAttribute("id", "1"), content.Title),
                          new XElement("text", new XAttribute("id", "2"), content.Subtitle)))));

            XmlDocument xmlTile = new XmlDocument();
            // XDocument.ToString leaves out the declaration, so one is prepended before loading
            // the text into the WinRT XmlDocument that TileNotification takes.
            xmlTile.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8"" ?>" + xml.ToString());
            return xmlTile;
        }
    }
}
