using System.Collections;

namespace ZALRELIN.Device
{
    public interface IContactPropertyLabelList : ICollection, IEnumerable, IMobileReadSync
    {
        IContactPropertyLabel Add(int id, string labelName, string dispName, PropertyLabelType type, PropertyLabelKind kind);
        IContactPropertyLabel Find(int id, PropertyLabelType type);
        IContactPropertyLabel Find(string idName, PropertyLabelType type);
        IContactPropertyLabel Find(string name, PropertyLabelType type, PropertyLabelKind kind);
        IContactPropertyLabel[] GetLabels(PropertyLabelType type);
    }
}
