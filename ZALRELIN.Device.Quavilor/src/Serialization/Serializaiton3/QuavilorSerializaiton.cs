/*
 * Declares the classes that a contact-backup XML maps onto through ParseBase. Each list class
 * passes its child nodes to ParseBase, which keeps only elements named exactly like the item
 * class: ContactStoreItem, ContactGroupStoreItem or GroupMatchItem. The item classes add no
 * members, so their fields come from their base classes.
 */
namespace ZALRELIN.Device.Quavilor.Serialization.Serializaiton3
{
    using System.Xml;
    using System.Xml.Serialization;
    using System.Reflection;
    using ZALRELIN.Device.Quavilor.Serialization;
    [global::System.Reflection.Obfuscation]
    class PhoneBookData
    {
        /// <summary>
        /// These property names must match the child element names exactly, because ParseBase
        /// compares names case-sensitively.
        /// </summary>
        public dataList dataList { get; set; }
        public groupList groupList { get; set; }
        public matchList matchList { get; set; }
        public syncAccountList syncAccountList { get; set; }

    }
    [global::System.Reflection.Obfuscation]
    class dataList : ParseBase<ContactStoreItem>
    {
        public dataList(XmlNodeList nodes)
            : base(nodes)
        {
        }

    }
    [global::System.Reflection.Obfuscation]
    class ContactStoreItem : PhonebookItem
    {


    }

    [global::System.Reflection.Obfuscation]
    class groupList : ParseBase<ContactGroupStoreItem>
    {
        public groupList(XmlNodeList nodes)
            : base(nodes)
        {

        }

    }
    [global::System.Reflection.Obfuscation]
    class ContactGroupStoreItem : PhoneBookGroupItem
    {


    }
    class matchList : ParseBase<GroupMatchItem>
    {
        public matchList(XmlNodeList nodes)
            : base(nodes)
        {

        }
    }
    [global::System.Reflection.Obfuscation]
    class GroupMatchItem : GroupMacthItem
    {


    }
}
