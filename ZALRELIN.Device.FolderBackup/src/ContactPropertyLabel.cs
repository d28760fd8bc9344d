/*
 * Keeps the labels that tag a contact's phone numbers, emails, IM ids, events, addresses, websites
 * and relations. The constructor fills the list with built-in Preset labels whose display text
 * comes from ML.GetText, and OnLoad appends the labels stored in the backup's Labels table.
 * Lookups go by numeric Id plus type, or by the label's key name with type and kind flags.
 * GetLabels gives the list for one type. Ids repeat across types and even within a type, so an Id
 * alone does not identify a label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;
using ML = DORLAVIO.Localization.ML;
using LT = DORLAVIO.Logging.LogTracer;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// 联系人属性标签表.
    /// ID不一定唯一,姓名唯一
    /// </summary>
    class ContactPropertyLabelList : ReadWriteSyncList<IContactPropertyLabel>, IContactPropertyLabelList
    {
        ContactManager owner;

        public ContactPropertyLabelList(ContactManager owner)
        {
            this.owner = owner;

            // 常规类型
            Add(1, "Home", ML.GetText("INF_Home", "Home"), PropertyLabelType.Phone );
            // Mobile and Cell share Id 2 and the same text key. A lookup of Id 2 with Phone
            // returns Mobile because it was added first.
            Add(2, "Mobile", ML.GetText("INF_Mobile", "Mobile"), PropertyLabelType.Phone );
            Add(2, "Cell", ML.GetText("INF_Mobile", "Cell"), PropertyLabelType.Phone );
            Add(3, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Phone );
            Add(4, "Work Fax", ML.GetText("INF_WorkFax", "Work Fax"), PropertyLabelType.Phone );
            Add(5, "Home Fax", ML.GetText("INF_HomeFax", "Home Fax"), PropertyLabelType.Phone );
            Add(6, "Pager", ML.GetText("INF_Pager", "Pager"), PropertyLabelType.Phone );
            Add(7, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Phone );
            Add(8, "Callback", ML.GetText("INF_CallBack", "Callback"), PropertyLabelType.Phone );
            Add(9, "Car", ML.GetText("INF_Car", "Car"), PropertyLabelType.Phone );
            Add(10, "Company Main", ML.GetText("INF_CompanyMain", "Company Main"), PropertyLabelType.Phone );
            Add(11, "Isdn", ML.GetText("INF_Isdn", "Isdn"), PropertyLabelType.Phone );
            Add(12, "Main", ML.GetText("INF_Main", "Main"), PropertyLabelType.Phone );
            Add(13, "Other Fax", ML.GetText("INF_OtherFax", "Other Fax"), PropertyLabelType.Phone );
            Add(14, "Radio", ML.GetText("INF_Radio", "Radio"), PropertyLabelType.Phone );
            Add(15, "Telex", ML.GetText("INF_Telex", "Telex"), PropertyLabelType.Phone );
            Add(16, "TTY TDD", ML.GetText("INF_TTYTDD", "TTY TDD"), PropertyLabelType.Phone);
            Add(17, "Work Mobile", ML.GetText("INF_WorkMobile", "Work Mobile"), PropertyLabelType.Phone);
            Add(18, "Work Pager", ML.GetText("INF_WorkPager", "Work Pager"), PropertyLabelType.Phone);
            Add(19, "Assistant", ML.GetText("INF_Assistant", "Assistant"), PropertyLabelType.Phone);
            Add(20, "MMS", ML.GetText("INF_MMS", "MMS"), PropertyLabelType.Phone );
            
            // Email Ids start again at 1, so the same Id names different labels under different
            // types: Id 2 is Mobile for Phone but Work for Email.
            Add(1, "Home", ML.GetText("INF_Home", "Home"), PropertyLabelType.Email);
            Add(2, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Email);
            Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Email);
            Add(4, "Mobile", ML.GetText("INF_Mobile", "Mobile"), PropertyLabelType.Email);
            
            // IM Ids start at 0 rather than 1.
            Add(0, "AIM", ML.GetText("INF_AIM", "AIM"), PropertyLabelType.IMid );
            Add(1, "MSN", ML.GetText("INF_MSN", "MSN"), PropertyLabelType.IMid );
            Add(2, "Yahoo", ML.GetText("INF_Yahoo", "Yahoo"), PropertyLabelType.IMid );
            Add(3, "Skype", ML.GetText("INF_Skype", "Skype"), PropertyLabelType.IMid );
            Add(4, "QQ", ML.GetText("INF_QQ", "QQ"), PropertyLabelType.IMid );
            Add(5, "Google Talk", ML.GetText("INF_GoogleTalk", "Google Talk"), PropertyLabelType.IMid );
            Add(6, "ICQ", ML.GetText("INF_ICQ", "ICQ"), PropertyLabelType.IMid );
            Add(7, "Jabber", ML.GetText("INF_Jabber", "Jabber"), PropertyLabelType.IMid );
            Add(8, "Netmeeting", ML.GetText("INF_Netmeeting", "Netmeeting"), PropertyLabelType.IMid);
            
            // Event Ids are not in order here: Birthday is 3 and Other is 2.
            Add(1, "Anniversary", ML.GetText("INF_Anniversary", "Anniversary"), PropertyLabelType.Event );
            Add(3, "Birthday", ML.GetText("INF_Birthday", "Birthday"), PropertyLabelType.Event );
            Add(2, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Event );
            
            Add(1, "Home", ML.GetText("INF_Home", "Home"), PropertyLabelType.Postal );
            Add(2, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Postal );
            Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Postal );
            
            Add(1, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Website );
            Add(2, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Website );
            
            Add(1, "Home", ML.GetText("INF_Home", "Home"), PropertyLabelType.Relation );
            Add(2, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Relation );
            Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Relation );
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // Rows are added after the presets without clearing the list. A stored label can
            // therefore sit beside a preset with the same Id and name, and a lookup returns the
            // preset because it comes first.
            ContactsDataSet dataContext = owner.DataContext;
            if (dataContext != null)
            {
                foreach (ContactsDataSet.LabelsRow row in dataContext.Labels)
                {
                    // LabelType is cast straight from the stored number to PropertyLabelType, and
                    // IsPreset chooses between the Preset and Custom kinds.
                    Add(row.Id, row.Label, row.DisplayText, (PropertyLabelType)row.LabelType, row.IsPreset ? PropertyLabelKind.Preset : PropertyLabelKind.Custom);
                }
            }
            return true;
        }

        public ContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType labelType)
        {
            // Every label added through this overload is a Preset label. The cast holds because
            // the five-argument overload returns the ContactPropertyLabel it created.
            return (ContactPropertyLabel)Add(id, labelName, dispName, labelType, PropertyLabelKind.Preset);
        }

        public IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind)
        {
            ContactPropertyLabel label = new ContactPropertyLabel(id, labelName, dispName, type, kind);
            Add(label);
            return label;
        }
        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            foreach (IContactPropertyLabel label in this)
            {
                // Needs an exact match on type, so a combined flag value such as two types
                // together finds nothing here, unlike the name lookup below.
                if (label.Id == id && label.LabelType == type )
                {
                    return label;
                }
            }
            return null;
        }

        public IContactPropertyLabel Find(string idName, PropertyLabelType type)
        {
            int id;
            // A numeric string is treated as an Id: "2" with Phone returns Mobile. A string such
            // as "Cell" goes to the name lookup, which accepts both Preset and Custom labels.
            if (int.TryParse(idName, out id))
            {
                return Find(id, type);
            }
            else
            {
                return Find(idName, type, PropertyLabelKind.Preset | PropertyLabelKind.Custom);
            }
        }

        public IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind)
        {
            foreach (IContactPropertyLabel label in this )
            {
                // A label passes if it shares any bit with type and any bit with kind, and its
                // LabelName matches case-insensitively. The display text is never compared.
                if ( (label.LabelType & type) != 0 &&
                    (label.Kind & kind) != 0 &&
                    string.Compare(name, label.LabelName, true) == 0 )
                {
                    return label;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取指定类型的标签列表
        /// </summary>
        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            List<IContactPropertyLabel> labels = new List<IContactPropertyLabel>();
            // A label is skipped only when its display Name equals that of the label just before
            // it among the matches. So if Mobile and Cell resolve to the same text, only Mobile is
            // listed, while equal names that are further apart both stay.
            string lastName = string.Empty;
            foreach (IContactPropertyLabel label in this)
            {
                // Here every bit of type must be set in the label, which is stricter than the
                // any-bit test in Find.
                if ((label.LabelType & type) == type)
                {
                    if (label.Name != lastName)
                    {
                        lastName = label.Name;
                        labels.Add(label);
                    }
                }
            }
            return labels.ToArray();
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            // Saving is not supported, so this list can only be loaded.
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.SyncRecorded; }
        }
    }

    /// <summary>
    /// A label that cannot change after construction. Name and ToString return the localized
    /// display text, while LabelName is the fixed key that the name lookups compare.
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

        public override string ToString()
        {
            return dispName ;
        }

        #region ILabel 成员

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return dispName; }
        }

        public string LabelName
        {
            get { return labelName; }
        }

        public PropertyLabelType LabelType
        {
            get { return labelType; }
        }

        public PropertyLabelKind Kind
        {
            get { return kind; }
        }

        #endregion
    }
}
