using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactLabelList : ReadWriteSyncList<ContactLabel>, IContactPropertyLabelList
    {
        private readonly ArchiveDevice device;

        public ContactLabelList(ArchiveDevice device)
        {
            this.device = device;
        }

        /// <summary>The label of the id and type; a new one when there is none yet.</summary>
        public IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind)
        {
            IContactPropertyLabel label = this.Find(id, type);
            if (label == null)
            {
                ContactLabel added = new ContactLabel { Id = id, LabelName = labelName, Name = dispName, LabelType = type, Kind = kind };
                this.Add(added);
                label = added;
            }
            return label;
        }

        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            return this.Find(l => l.Id == id && (l.LabelType & type) != 0);
        }

        /// <summary>The label of the type whose label name or display name is the given one, ignoring case.</summary>
        public IContactPropertyLabel Find(string idName, PropertyLabelType type)
        {
            return this.Find(l => (l.LabelType & type) != 0 && (Same(l.LabelName, idName) || Same(l.Name, idName)));
        }

        public IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind)
        {
            return this.Find(l => (l.LabelType & type) != 0 && l.Kind == kind && (Same(l.LabelName, name) || Same(l.Name, name)));
        }

        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            return this.FindAll(l => (l.LabelType & type) != 0).ToArray();
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            List<ContactLabel> labels = RecordFile.Read<ContactLabel>(this.device.GetDataFile("ContactLabels.xml"));
            this.Clear();
            this.AddRange(labels);
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            lock (this.device.SyncRoot)
            {
                RecordFile.Write(this.device.GetDataFile("ContactLabels.xml"), new List<ContactLabel>(this));
                this.device.IsChanged = true;
            }
            return true;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
