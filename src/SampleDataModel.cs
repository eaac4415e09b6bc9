using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace MyFirstApp.Data
{
    /// <summary>
    /// What items and groups share. They are data contracts that keep object references, so that a group
    /// with its items, which point back at it, is cached by Persister and reads back whole.
    /// </summary>
    [DataContract(IsReference = true)]
    public abstract class SampleDataCommon
    {
        protected SampleDataCommon(string uniqueId, string title, string subtitle, string imagePath, string description)
        {
            UniqueId = uniqueId;
            Title = title;
            Subtitle = subtitle;
            ImageUrl = imagePath;
            Description = description;
        }

        [DataMember]
        public string UniqueId { get; private set; }

        [DataMember]
        public string Title { get; private set; }

        [DataMember]
        public string Subtitle { get; private set; }

        /// <summary>The image path given to the constructor.</summary>
        [DataMember]
        public string ImageUrl { get; private set; }

        [DataMember]
        public string Description { get; private set; }
    }

    [DataContract(IsReference = true)]
    public class SampleDataItem : SampleDataCommon
    {
        public SampleDataItem(string uniqueId, string title, string subtitle, string imagePath, string description, string content, SampleDataGroup group)
            : base(uniqueId, title, subtitle, imagePath, description)
        {
            Content = content;
            Group = group;
        }

        [DataMember]
        public string Content { get; private set; }

        [DataMember]
        public SampleDataGroup Group { get; private set; }
    }

    [DataContract(IsReference = true)]
    public class SampleDataGroup : SampleDataCommon
    {
        public SampleDataGroup(string uniqueId, string title, string subtitle, string imagePath, string description)
            : base(uniqueId, title, subtitle, imagePath, description)
        {
            Items = new ObservableCollection<SampleDataItem>();
        }

        [DataMember]
        public ObservableCollection<SampleDataItem> Items { get; private set; }
    }
}
