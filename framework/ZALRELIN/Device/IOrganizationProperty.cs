namespace ZALRELIN.Device
{
    public interface IOrganizationProperty : INamedProperty
    {
        string Company { get; set; }
        string Department { get; set; }
        string Job { get; set; }
        string Title { get; set; }
        string Symbol { get; set; }
        string CompanyPronunciation { get; set; }
        string OfficeLocation { get; set; }
    }
}
