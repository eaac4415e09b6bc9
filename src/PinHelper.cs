/*
 * Pins, finds and unpins Start screen secondary tiles for a data item, keying each tile by an id
 * hashed from the item's UniqueId. Pin asks the user to confirm next to an on-screen element, then
 * hands the new tile to TileHelper for its first live content. IsPinned and RemovePin look tiles
 * up by the same id.
 */
using MyFirstApp.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Popups;
using Windows.UI.StartScreen;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace MyFirstApp
{
    public static class PinHelper
    {

        /// <summary>
        /// Lists every secondary tile of the app and reports whether any has this item's id; the id
        /// is recomputed for each tile compared.
        /// </summary>
        public async static Task<bool> IsPinned(SampleDataItem content)
        {
            IReadOnlyList<SecondaryTile> secondaryTiles = await SecondaryTile.FindAllAsync();
            return secondaryTiles.Where(x => x.TileId == GetPinId(content)).Count() > 0;
        }

        internal static string GetPinId(SampleDataItem content)
        {
            // Takes the first 8 bytes of the SHA-256 digest as 16 uppercase hex characters, so the
            // id has a fixed length whatever the UniqueId; a null UniqueId makes GetBytes throw.
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(content.UniqueId)), 0, 8);
        }

        public async static Task RemovePin(SampleDataItem content)
        {
            IReadOnlyList<SecondaryTile> tiles = await SecondaryTile.FindAllAsync();
            SecondaryTile tile = tiles.FirstOrDefault(x => x.TileId == GetPinId(content));
            // When no tile has this id, nothing is requested.
            if (tile != null)
            {
                await tile.RequestDeleteAsync();
            }
        }

        public async static Task<bool> Pin(SampleDataItem content, FrameworkElement anchorElement)
        {
            string displayName = content.Title;
            string tileName = content.Title;

            // The UniqueId goes in as the tile's activation argument, while the hashed id only
            // identifies the tile.
            SecondaryTile s = new SecondaryTile(GetPinId(content),
                                displayName,
                                tileName,
                                content.UniqueId,
                                TileOptions.ShowNameOnWideLogo | TileOptions.ShowNameOnLogo | TileOptions.CopyOnDeployment,
                                new Uri("ms-appx:///Assets/Logo.png"),
                                new Uri("ms-appx:///Assets/WideLogo.png"));

            s.ForegroundText = ForegroundText.Dark;

            // The result is false when the user dismisses the prompt, and in that case the tile
            // content is not updated.
            bool isPinned = await s.RequestCreateForSelectionAsync(GetElementRect(anchorElement), Placement.Left);
            if (isPinned)
            {
                TileHelper.UpdateSecondaryTile(content, s.WideLogo, s.Logo);
                await new MessageDialog("Pin OK!").ShowAsync();
            }
            else
            {
                await new MessageDialog("Pin annullato").ShowAsync();
            }
            return isPinned;
        }

        private static Rect GetElementRect(FrameworkElement element)
        {
            GeneralTransform buttonTransform = element.TransformToVisual(null);
            Point point = buttonTransform.TransformPoint(new Point());
            // Uses the element's top-left corner in window coordinates, with zero width and the
            // element's full height, so the prompt sits against its left edge.
            return new Rect(point, new Size(0, element.ActualHeight));
        }

    }
}
