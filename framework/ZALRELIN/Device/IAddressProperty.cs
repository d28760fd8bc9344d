namespace ZALRELIN.Device
{
    public interface IAddressProperty : INamedProperty
    {
        string Country { get; set; }
        string Province { get; set; }
        string City { get; set; }
        string Street { get; set; }
        string Address { get; set; }
        string PostalCode { get; set; }
        string POBox { get; set; }
        string ExtendedData { get; set; }
    }
}
