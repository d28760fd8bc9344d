/*
 * Two progress state sets: StepStates runs Normal through Finish with Failed last at 6, and
 * UpdateState tracks a load as None, Loading, then Loaded.
 */
namespace TunesGo.DeviceRes.Transfer
{
    public enum StepStates
    {
        Normal,  
        Loading,          
        Loaded,  
        Start,               
        Synchron,         
        Finish,       
        Failed,
    }

    public enum UpdateState
    {
        None,
        Loading,
        Loaded
    }
}
