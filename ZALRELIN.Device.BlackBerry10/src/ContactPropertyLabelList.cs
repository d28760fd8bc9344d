using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// The labels the backup's contacts use, gathered through CheckAdd while the contacts load.
    /// </summary>
    class ContactPropertyLabelList : ReadSyncList<IContactPropertyLabel>, IContactPropertyLabelList
    {
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        public IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind)
        {
            var label = new ContactPropertyLabel(id, labelName, dispName, type, kind);
            this.Add(label);
            return label;
        }

        /// <summary>
        /// Adds a label of the device under that name unless one is there.
        /// </summary>
        public void CheckAdd(string labelName, PropertyLabelType type)
        {
            if (this.Find(labelName, type, PropertyLabelKind.System | PropertyLabelKind.User) == null)
                this.Add(this.Count + 1, labelName, labelName, type, PropertyLabelKind.DeviceSide);
        }

        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            return this.Find(label => label.Id == id && label.LabelType == type);
        }

        /// <summary>
        /// A number is looked up as an id, anything else as a label name.
        /// </summary>
        public IContactPropertyLabel Find(string idName, PropertyLabelType type)
        {
            int id;
            if (int.TryParse(idName, out id))
                return this.Find(id, type);
            return this.Find(idName, type, PropertyLabelKind.System | PropertyLabelKind.User);
        }

        public IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind)
        {
            return this.Find(label => (label.LabelType & type) != 0 && (label.Kind & kind) != 0 &&
                string.Compare(name, label.LabelName, true) == 0);
        }

        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            return this.FindAll(label => (label.LabelType & type) == type).ToArray();
        }
    }
}
