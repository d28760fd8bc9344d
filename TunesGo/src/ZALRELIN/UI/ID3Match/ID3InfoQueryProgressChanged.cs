namespace ZALRELIN.UI.ID3Match
{
    //ID3 match progress event
    public delegate void ID3InfoQueryProgressChangedHandler(object sender, ID3InfoQueryProgressChangedEventArgs e);
}
