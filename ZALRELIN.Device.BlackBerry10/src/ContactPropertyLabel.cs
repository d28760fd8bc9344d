/*
 * Read-only label description: the constructor fixes all five values, and they are exposed only
 * through getters.
 */
namespace ZALRELIN.Device.BlackBerry
{
    class ContactPropertyLabel : DataItem<ContactPropertyLabelRecord>, IContactPropertyLabel
    {
        /// <summary>
        /// Mind the argument order: labelName comes before name, and each goes into its own record
        /// field.
        /// </summary>
        public ContactPropertyLabel(int id, string labelName, string name, PropertyLabelType labelType, PropertyLabelKind kind)
        {
            Record.id = id;
            Record.name = name;
            Record.labelname = labelName;
            Record.labeltype = labelType;
            Record.kind = kind;
        }

        public int Id
        {
            get { return Record.id; }
        }

        public string Name
        {
            get { return Record.name; }
        }

        public string LabelName
        {
            get { return Record.labelname; }
        }

        public PropertyLabelType LabelType
        {
            get { return Record.labeltype; }
        }

        public PropertyLabelKind Kind
        {
            get { return Record.kind; }
        }
    }
}
