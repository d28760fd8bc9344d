/*
 * Builds a fixed table of contact property labels in the constructor, grouped by property type:
 * phone, email, IM, date, address, website and SIP. Each label pairs a numeric id and a label name
 * with display text from ML.GetText, which is called with a key and an English string. Lookups go
 * by id and exact type, by numeric or plain name text, or by name with type and kind flags.
 * GetLabels lists the labels of one type for display.
 */
using System.Collections.Generic;


using DORLAVIO.Localization;
using ZALRELIN.Device.Base;


namespace ZALRELIN.Device.Quavilor
{
    class ContactPropertyLabelList : ReadWriteSyncList<IContactPropertyLabel>,IContactPropertyLabelList
    {
        private ContactManager owner;
        /// <summary>
        /// Ids are unique only per type, and not always then: Phone has two entries with id 2.
        /// Every label made here gets kind PCSide through the four-argument Add. List order matters
        /// because every lookup returns the first match.
        /// </summary>
        public ContactPropertyLabelList(ContactManager owner)
            : base()
        {
            //电话属性
            this.Add(1, "LandlinePrivate", ML.GetText("INF_Home", "Home"), PropertyLabelType.Phone);        //住宅电话
            this.Add(2, "Mobile", ML.GetText("INF_Mobile", "Mobile"), PropertyLabelType.Phone);
            // Find(2, Phone) returns Mobile, which is listed first, so Cell is reached only by
            // name. If both display texts come out equal, GetLabels keeps only Mobile, since it
            // drops a label whose display name repeats the one just kept.
            this.Add(2, "Cell", ML.GetText("INF_Mobile", "Cell"), PropertyLabelType.Phone);
            this.Add(3, "LandlineBusiness", ML.GetText("INF_Work", "Work"), PropertyLabelType.Phone);      //单位电话
            this.Add(4, "FaxBusiness", ML.GetText("INF_WorkFax", "Work Fax"), PropertyLabelType.Phone);     //单位传真机
            this.Add(5, "FaxPrivate", ML.GetText("INF_HomeFax", "Home Fax"), PropertyLabelType.Phone);      //住宅传真机
            this.Add(6, "Pager", ML.GetText("INF_Pager", "Pager"), PropertyLabelType.Phone);
            // ETC here and None at id 21 both show as Other; they are not adjacent, so GetLabels
            // lists both.
            this.Add(7, "ETC", ML.GetText("INF_Other", "Other"), PropertyLabelType.Phone);
            this.Add(8, "Callback", ML.GetText("INF_CallBack", "Callback"), PropertyLabelType.Phone);
            this.Add(9, "Car", ML.GetText("INF_Car", "Car"), PropertyLabelType.Phone);
            this.Add(10, "Company Main", ML.GetText("INF_CompanyMain", "Company Main"), PropertyLabelType.Phone);
            this.Add(11, "Isdn", ML.GetText("INF_Isdn", "Isdn"), PropertyLabelType.Phone);
            this.Add(12, "Main", ML.GetText("INF_Main", "Main"), PropertyLabelType.Phone);
            this.Add(13, "Other Fax", ML.GetText("INF_OtherFax", "Other Fax"), PropertyLabelType.Phone);
            this.Add(14, "Radio", ML.GetText("INF_Radio", "Radio"), PropertyLabelType.Phone);
            this.Add(15, "Telex", ML.GetText("INF_Telex", "Telex"), PropertyLabelType.Phone);
            this.Add(16, "TTY TDD", ML.GetText("INF_TTYTDD", "TTY TDD"), PropertyLabelType.Phone);
            this.Add(17, "Work Mobile", ML.GetText("INF_WorkMobile", "Work Mobile"), PropertyLabelType.Phone);
            this.Add(18, "Work Pager", ML.GetText("INF_WorkPager", "Work Pager"), PropertyLabelType.Phone);

            this.Add(19, "Assistant", ML.GetText("INF_Assistant", "Assistant"), PropertyLabelType.Phone);
            this.Add(20, "MMS", ML.GetText("INF_MMS", "MMS"), PropertyLabelType.Phone);

            this.Add(21, "None", ML.GetText("INF_Other", "Other"), PropertyLabelType.Phone);

            //邮箱属性
            this.Add(1, "Private", ML.GetText("INF_Home", "Home"), PropertyLabelType.Email);               //个人邮箱
            this.Add(2, "Business", ML.GetText("INF_Work", "Work"), PropertyLabelType.Email);            //单位邮箱
            this.Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Email);

            this.Add(4, "Mobile", ML.GetText("INF_Mobile", "Mobile"), PropertyLabelType.Email);
            // Office shares the Business display text but keeps its own id and name, so a label of
            // either name resolves.
            this.Add(5, "Office", ML.GetText("INF_Work", "Work"), PropertyLabelType.Email);

            //IM属性
            this.Add(0, "AIM", ML.GetText("INF_AIM", "AIM"), PropertyLabelType.IM);
            this.Add(1, "MSN", ML.GetText("INF_MSN", "MSN"), PropertyLabelType.IM);
            this.Add(2, "Yahoo", ML.GetText("INF_Yahoo", "Yahoo"), PropertyLabelType.IM);
            this.Add(3, "Skype", ML.GetText("INF_Skype", "Skype"), PropertyLabelType.IM);
            this.Add(4, "QQ", ML.GetText("INF_QQ", "QQ"), PropertyLabelType.IM);
            this.Add(5, "GoogleTalk", ML.GetText("INF_GoogleTalk", "Google Talk"), PropertyLabelType.IM);
            this.Add(6, "ICQ", ML.GetText("INF_ICQ", "ICQ"), PropertyLabelType.IM);
            this.Add(7, "Jabber", ML.GetText("INF_Jabber", "Jabber"), PropertyLabelType.IM);
            this.Add(8, "Netmeeting", ML.GetText("INF_Netmeeting", "Netmeeting"), PropertyLabelType.IM);
            // WindowsLive reuses the MSN display text; the two are not adjacent, so GetLabels(IM)
            // lists both.
            this.Add(9, "WindowsLive", ML.GetText("INF_MSN", "MSN"), PropertyLabelType.IM);

            //日期属性
            this.Add(1, "Anniversary", ML.GetText("INF_Anniversary", "Anniversary"), PropertyLabelType.Date);
            // Date ids run 1, 3, 2, 4 in list order, so GetLabels(Date) yields Anniversary,
            // Birthday and Other, with None dropped when its display text equals that of Other.
            this.Add(3, "Birthday", ML.GetText("INF_Birthday", "Birthday"), PropertyLabelType.Date);
            this.Add(2, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Date);
            this.Add(4, "None", ML.GetText("INF_Other", "Other"), PropertyLabelType.Date);

            //地址属性
            this.Add(1, "Private", ML.GetText("INF_Home", "Home"), PropertyLabelType.Address);            //住宅地址
            this.Add(2, "Business", ML.GetText("INF_Work", "Work"), PropertyLabelType.Address);           //单位地址
            this.Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Address);
            this.Add(4, "Office", ML.GetText("INF_Work", "Work"), PropertyLabelType.Address);

            //网址属性
            this.Add(1, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Website);
            this.Add(2, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Website);

            //SIP属性
            this.Add(1, "Home", ML.GetText("INF_Home", "Home"), PropertyLabelType.Sip);
            this.Add(2, "Work", ML.GetText("INF_Work", "Work"), PropertyLabelType.Sip);
            this.Add(3, "Other", ML.GetText("INF_Other", "Other"), PropertyLabelType.Sip);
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

        /// <summary>
        /// Fixes the kind to PCSide; the cast holds because the five-argument overload always
        /// creates a ContactPropertyLabel.
        /// </summary>
        public ContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType labelType)
        {
            return (ContactPropertyLabel)this.Add(id, labelName, dispName, labelType, PropertyLabelKind.PCSide);
        }

        /// <summary>
        /// Appends without checking for an existing id or name, so duplicates are kept and the
        /// earlier entry wins in lookups.
        /// </summary>
        public IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind)
        {
            ContactPropertyLabel label = new ContactPropertyLabel(id, labelName, dispName, type, kind);
            this.Add(label);
            return label;
        }



        #region IContactPropertyLabelList Members

        public IContactPropertyLabel Find(int id, PropertyLabelType type)
        {
            foreach(IContactPropertyLabel l in this)
            {
                // Requires the exact type value, whereas the name lookup needs only an overlapping
                // flag.
                if(l.Id == id && l.LabelType == type)
                    return l;
            }
            return null;
        }

        public IContactPropertyLabel Find(string idName, PropertyLabelType type)
        {
            int id;
            // Text that parses as an integer is treated as an id: "2" with Phone gives Mobile,
            // while "cell" falls through to a name search over both kinds.
            if(int.TryParse(idName, out id))
                return this.Find(id, type);
            return this.Find(idName, type, PropertyLabelKind.PCSide | PropertyLabelKind.DeviceSide);
        }

        public IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind)
        {
            foreach(IContactPropertyLabel l in this)
            {
                // Matches when the label shares any flag with type and any flag with kind; names
                // compare ignoring case, so "MOBILE" finds Mobile.
                if((l.LabelType & type) != 0
                    && (l.Kind & kind) != 0
                    && string.Compare(name, l.LabelName, true) == 0)
                    return l;
            }
            return null;
        }

        public IContactPropertyLabel[] GetLabels(PropertyLabelType type)
        {
            List<IContactPropertyLabel> labels = new List<IContactPropertyLabel>();
            string lastName = string.Empty;
            foreach(IContactPropertyLabel l in this)
            {
                // This test needs every flag in type to be set on the label, which is stricter
                // than the overlap test in Find.
                if((l.LabelType & type) == type)
                {
                    // Only a repeat of the display name kept just before is skipped. Because
                    // lastName starts empty, a label whose display name is empty is also skipped
                    // until another label has been kept. With display names Home, Mobile, Mobile
                    // the result is Home, Mobile.
                    if(l.Name != lastName)
                    {
                        lastName = l.Name;
                        labels.Add(l);
                    }
                }
            }
            return labels.ToArray();
        }

        #endregion
    }


    /// <summary>
    /// Once constructed, a label does not change. Name and ToString both give the display text,
    /// while LabelName gives the name that the name lookups compare against.
    /// </summary>
    class ContactPropertyLabel : IContactPropertyLabel
    {
        private int id;
        private string labelName;
        private string dispName;
        private PropertyLabelType labelType;
        private PropertyLabelKind kind;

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
            return this.dispName;
        }

        #region IContactPropertyLabel Members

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
            get
            {
                return this.labelName;
            }
        }

        public PropertyLabelType LabelType
        {
            get
            {
                return this.labelType;
            }
        }

        public PropertyLabelKind Kind
        {
            get
            {
                return this.kind;
            }
        }

        #endregion
    }
}
