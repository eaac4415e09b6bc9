using System;
using System.Threading.Tasks;
using MyFirstApp.Data;
using Windows.UI.Xaml;

namespace MyFirstApp
{
    /// <summary>
    /// The start: loads a feed into a group and lists its items, then does with the first item what the item page
    /// and the user would: puts it on the app's tile, pins it to Start and removes the pin.
    /// </summary>
    class Program
    {
        internal static async Task<int> Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project src -- <feed-url> <title>");
                return 1;
            }

            SampleDataGroup group = await ServiceManager.LoadGroupAsync(new Uri(args[0]), args[1]);
            Console.WriteLine(group.Title + ": " + group.Items.Count + " items");
            foreach (SampleDataItem item in group.Items)
            {
                Console.WriteLine(item.Title + " " + item.ImageUrl);
            }
            if (group.Items.Count == 0)
            {
                return 1;
            }

            SampleDataItem first = group.Items[0];
            TileHelper.UpdatePrimaryTile(first);
            await PinHelper.Pin(first, new FrameworkElement());
            Console.WriteLine("Pinned: " + await PinHelper.IsPinned(first));
            await PinHelper.RemovePin(first);
            Console.WriteLine("Pinned: " + await PinHelper.IsPinned(first));
            return 0;
        }
    }
}
