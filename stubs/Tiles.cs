// Stand-in for the Windows Runtime's Start screen and tile notifications: it keeps the tiles pinned in this run,
// accepts every pin request, and shows a tile update by writing the tile's id and XML to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;
using Windows.Foundation;
using Windows.UI.Popups;

namespace Windows.UI.StartScreen
{
    [Flags]
    public enum TileOptions
    {
        ShowNameOnLogo = 1,
        ShowNameOnWideLogo = 2,
        CopyOnDeployment = 4
    }

    public enum ForegroundText
    {
        Dark
    }

    public class SecondaryTile
    {
        private static readonly List<SecondaryTile> pinned = new List<SecondaryTile>();

        /// <summary>
        /// This stub ignores shortName, displayName, arguments and tileOptions, which the Windows
        /// Runtime's SecondaryTile keeps.
        /// </summary>
        public SecondaryTile(string tileId, string shortName, string displayName, string arguments,
            TileOptions tileOptions, Uri logoReference, Uri wideLogoReference)
        {
            TileId = tileId;
            Logo = logoReference;
            WideLogo = wideLogoReference;
        }

        public string TileId { get; }

        public Uri Logo { get; }

        public Uri WideLogo { get; }

        public ForegroundText ForegroundText { get; set; }

        public static Task<IReadOnlyList<SecondaryTile>> FindAllAsync()
        {
            return Task.FromResult<IReadOnlyList<SecondaryTile>>(pinned.ToArray());
        }

        public static bool Exists(string tileId)
        {
            return pinned.Any(x => x.TileId == tileId);
        }

        public Task<bool> RequestCreateForSelectionAsync(Rect selection, Placement preferredPlacement)
        {
            pinned.RemoveAll(x => x.TileId == TileId);
            pinned.Add(this);
            return Task.FromResult(true);
        }

        public Task<bool> RequestDeleteAsync()
        {
            // Only this same object is removed here, while the Windows Runtime deletes the tile by
            // its id, so a new SecondaryTile with a pinned id gives false.
            return Task.FromResult(pinned.Remove(this));
        }
    }
}

namespace Windows.UI.Notifications
{
    public class TileNotification
    {
        public TileNotification(XmlDocument content)
        {
            Content = content;
        }

        internal XmlDocument Content { get; }

        public string Tag { get; set; }
    }

    public class TileUpdater
    {
        private readonly string tileId;

        internal TileUpdater(string tileId)
        {
            this.tileId = tileId;
        }

        public void EnableNotificationQueue(bool enable)
        {
        }

        public void Update(TileNotification notification)
        {
            Console.WriteLine("Tile " + tileId + ": " + notification.Content.OuterXml);
        }
    }

    public static class TileUpdateManager
    {
        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return new TileUpdater("App");
        }

        public static TileUpdater CreateTileUpdaterForSecondaryTile(string tileId)
        {
            return new TileUpdater(tileId);
        }
    }
}

namespace Windows.Data.Xml.Dom
{
    public class XmlDocument : System.Xml.XmlDocument
    {
    }
}
