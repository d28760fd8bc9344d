namespace ZALRELIN.Device
{
    public interface IContactOrganizationPropertyList : INamedPropertyList<IOrganizationProperty>
    {
        IOrganizationProperty Add(string name, string company, string title);
        IOrganizationProperty Add(int labelId, string company, string title);
    }
}
