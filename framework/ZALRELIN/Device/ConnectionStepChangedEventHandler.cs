namespace ZALRELIN.Device
{
    public delegate void ConnectionStepChangedEventHandler(object sender, ConnectionStepChangedEventArgs e);
}
