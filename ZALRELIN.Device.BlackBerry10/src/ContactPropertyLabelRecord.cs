namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactPropertyLabelRecord : DataRecord
    {
        public int id; //id. 
        public string name; //name.
        public string labelname; //labelname.

        /// <summary>
        /// Property type and kind are given as separate values for each label.
        /// </summary>
        public PropertyLabelType labeltype; //Property type.
        public PropertyLabelKind kind; //Property kind.        
    }
}
