namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// Initialization state, song match process all task state
    /// </summary>
    public enum MediaID3FixStatus
    {
        /// <summary>
        /// Converter states come before ID3 states. None is last, not zero.
        /// </summary>
        Wating,
        ConverterWating,              //convert formation queue
        Converting,                   //is converting
        ConverterFailed,              //convert failed
        ConverterFinished,        //convert finish
        Canceling,                //canceling
        ID3Fixing,                //ID3 fixing
        ID3QueryFinished,        //song matching finish
        ID3QueryFailed,           //song matching failed
        UploadFinished,               //upload finish
        Saving,                   //is saving
        None                      //none
    }
}
