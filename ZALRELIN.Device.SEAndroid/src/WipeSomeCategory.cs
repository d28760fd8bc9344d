namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>The parts of a partial wipe; an Android phone offers none (PartWipe returns null).</summary>
    public enum WipeSomeCategory
    {
    }
}
