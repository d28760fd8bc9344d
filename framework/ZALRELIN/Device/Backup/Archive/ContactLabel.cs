using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A label of contact properties; written as it is to ContactLabels.xml.</summary>
    [Serializable]
    public class ContactLabel : IContactPropertyLabel, IMobileAssignable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string LabelName { get; set; }

        public PropertyLabelType LabelType { get; set; }

        public PropertyLabelKind Kind { get; set; }

        public void Assign(object source)
        {
            IContactPropertyLabel label = (IContactPropertyLabel)source;
            this.Id = label.Id;
            this.Name = label.Name;
            this.LabelName = label.LabelName;
            this.LabelType = label.LabelType;
            this.Kind = label.Kind;
        }
    }
}
