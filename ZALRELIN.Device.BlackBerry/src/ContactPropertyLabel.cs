/*
 * Keeps contact property labels in an in-memory list that is filled only through Add, because load
 * and save do nothing. Labels can be looked up by numeric id together with an exact type. They can
 * also be looked up by label name, with type and kind used as bit masks. A string id that parses
 * as an integer is looked up by id; any other string is looked up by name among system and user
 * labels. GetLabels returns the labels that carry all bits of the requested type and drops
 * repeated display names.
 */
using System;
using System.Collections.Generic;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class ContactPropertyLabelList : ReadWriteSyncList<IContactPropertyLabel>, IContactPropertyLabelList
    {
        const string LabelListName = "Labels.list";

        ContactManager owner;

        public ContactPropertyLabelList(ContactManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        public IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind)
        {
            var label = new ContactPropertyLabel(id, labelName, dispName, type, kind);
            this.Add(label);
            return label;
        }

        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            foreach (var label in this)
            {
                if (label.Id == id && label.LabelType == type)
                    return label;
            }
            return null;
        }

        /// <summary>
        /// Example: "3" finds the label with id 3 and exactly this type. "Home" is matched by label
        /// name among System or User labels, where sharing any bit with the type is enough.
        /// </summary>
        public IContactPropertyLabel Find(string idName, PropertyLabelType type)
        {
            int id;
            if (int.TryParse(idName, out id))
                return this.Find(id, type);
            else
                return this.Find(idName, type, PropertyLabelKind.System | PropertyLabelKind.User);
        }

        public IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind)
        {
            foreach (var label in this)
            {
                // A label matches when it shares at least one bit with type, at least one bit with
                // kind, and has the same label name ignoring case. The first such label in list
                // order is returned.
                if ((label.LabelType & type) != 0 &&
                    (label.Kind & kind) != 0 &&
                    string.Compare(name, label.LabelName, true) == 0)
                    return label;
            }
            return null;
        }

        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            List<IContactPropertyLabel> labels = new List<IContactPropertyLabel>();
            string lastLabelName = String.Empty;
            foreach (IContactPropertyLabel label in this)
            {
                // Unlike Find, a label qualifies here only when every bit of type is set on it.
                if ((label.LabelType & type) == type)
                {
                    //List may many same PropertyLabels
                    if (label.Name != lastLabelName)
                    {
                        // Only a display name equal to the last kept one is skipped, so repeats
                        // are dropped only when they follow each other. Names A, A, B, A give A,
                        // B, A.
                        lastLabelName = label.Name;
                        labels.Add(label);
                    }
                }
            }
            return labels.ToArray();
        }
    }

    /// <summary>
    /// All values are fixed in the constructor and never change. Name and ToString give the display
    /// name, while LabelName holds the name that Find(name, type, kind) compares against.
    /// </summary>
    class ContactPropertyLabel : IContactPropertyLabel
    {
        int id;
        string labelName;
        string dispName;
        PropertyLabelType labelType;
        PropertyLabelKind kind;

        public ContactPropertyLabel(int id, string labelName, string dispName, PropertyLabelType labelType, PropertyLabelKind kind)
        {
            this.id = id;
            this.labelName = labelName;
            this.dispName = dispName;
            this.labelType = labelType;
            this.kind = kind;

        }

        public int Id { get { return id; } }

        public string Name { get { return dispName; } }

        public string LabelName { get { return labelName; } }

        public PropertyLabelType LabelType { get { return labelType; } }

        public PropertyLabelKind Kind { get { return kind; } }

        public override string ToString()
        {
            return dispName;
        }
    }
}
