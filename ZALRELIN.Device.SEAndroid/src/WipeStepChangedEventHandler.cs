namespace ZALRELIN.Device.SEAndroid
{
    public delegate void WipeStepChangedEventHandler(object sender, WipeStepChangedEventArgs e);
}
