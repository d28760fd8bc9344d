namespace ZALRELIN.UI.ID3Match
{
    /// <summary>
    /// save the ID3 information
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SaveID3InfoCompletedHandler(object sender, SaveID3InfoCompletedEventArgs e);
}
