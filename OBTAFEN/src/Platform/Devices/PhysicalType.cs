namespace OBTAFEN.Platform.Devices
{
    /// <summary>
    /// Chart channel of a PIM trace: the value is the channel index that the marker popup moves
    /// a marker between.
    /// </summary>
    public enum PhysicalType
    {
        IM7RP = 0,
        IM5RP = 1,
        IM7Rx = 2,
        IM5RX = 3
    }
}
