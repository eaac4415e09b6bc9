/*
 * Exercises PinHelper and TileHelper through the stubbed Start screen, which records pins in a
 * static list and prints each tile update as 'Tile <id>: <xml>'; every test that pins removes its
 * pin at the end, so later tests start unpinned.
 */
using System;
using System.Threading.Tasks;
using MyFirstApp.Data;
using Windows.UI.Xaml;
using Xunit;

namespace MyFirstApp.Tests
{
    public class TileTests
    {
        private static SampleDataItem Item(string id, string imagePath)
        {
            return new SampleDataItem(uniqueId: id, title: "Title " + id, subtitle: null, imagePath: imagePath, description: "d", content: "d", group: null);
        }

        [Fact]
        public async Task Pin_CreatesTheItemsSecondaryTileWithItsContent()
        {
            SampleDataItem item = Item("pintest", "http://example.com/p.png");
            bool pinned = false;

            string output = await Local.CaptureOutput(async () => pinned = await PinHelper.Pin(item, new FrameworkElement()));

            Assert.True(pinned);
            // The tile update is printed first, under the id GetPinId gives for the item and with
            // the item's image as its source; 'Pin OK!' comes last.
            Assert.StartsWith("Tile " + PinHelper.GetPinId(item) + ": <?xml", output);
            Assert.Contains("src=\"http://example.com/p.png\"", output);
            Assert.EndsWith("Pin OK!" + Environment.NewLine, output);
            await PinHelper.RemovePin(item);
        }

        [Fact]
        public async Task IsPinned_FollowsPinAndRemovePin()
        {
            SampleDataItem item = Item("removetest", null);
            Assert.False(await PinHelper.IsPinned(item));

            // Pin's output is captured only to keep it off the console.
            await Local.CaptureOutput(() => PinHelper.Pin(item, new FrameworkElement()));
            Assert.True(await PinHelper.IsPinned(item));

            await PinHelper.RemovePin(item);
            Assert.False(await PinHelper.IsPinned(item));
        }

        [Fact]
        public async Task UpdatePrimaryTile_ShowsTheItemWithTheDefaultLogos()
        {
            string output = await Local.CaptureOutput(() =>
            {
                TileHelper.UpdatePrimaryTile(Item("primarytest", null));
                return Task.CompletedTask;
            });

            Assert.StartsWith("Tile App: ", output);
            // An item with no image gets the app's default wide and square logos.
            Assert.Contains("src=\"ms-appx:///Assets/WideLogo.png\"", output);
            Assert.Contains("src=\"ms-appx:///Assets/Logo.png\"", output);
            Assert.Contains(">Title primarytest<", output);
        }

        [Fact]
        public async Task UpdateSecondaryTile_UpdatesOnlyAPinnedItemsTile()
        {
            SampleDataItem item = Item("secondarytest", null);
            var logo = new Uri("ms-appx:///Assets/Small.png");
            Func<Task> update = () =>
            {
                TileHelper.UpdateSecondaryTile(item, logo, logo);
                return Task.CompletedTask;
            };

            // Before the item is pinned the update prints nothing, so it is skipped for a tile
            // that does not exist.
            Assert.Empty(await Local.CaptureOutput(update));
            await Local.CaptureOutput(() => PinHelper.Pin(item, new FrameworkElement()));
            string output = await Local.CaptureOutput(update);

            Assert.StartsWith("Tile " + PinHelper.GetPinId(item) + ": ", output);
            Assert.Contains("src=\"ms-appx:///Assets/Small.png\"", output);
            await PinHelper.RemovePin(item);
        }
    }
}
