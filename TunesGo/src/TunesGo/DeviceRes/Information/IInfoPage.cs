/*
 * Page contract that loads its content from a given node, beside the parameterless LoadData of
 * IResPage.
 */
namespace TunesGo.DeviceRes.Information
{
    public interface IInfoPage : IResPage
    {
        void LoadData(IResNode resNode);
    }
}
