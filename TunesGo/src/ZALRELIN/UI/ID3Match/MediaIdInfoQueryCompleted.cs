namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// ID3 song match result
    /// ID3 song match mission completed event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void MeidaIdInfoQueryCompletedHandler(object sender, ID3InfoQueryCompleteEventArgs e);
}
