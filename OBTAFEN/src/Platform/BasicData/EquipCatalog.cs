namespace OBTAFEN.Platform.BasicData
{
    /// <summary>
    /// The kind of equipment (desk or rack build, with its reflect/transmit options); the
    /// configuration's EquipmentCatalog holds the name.
    /// </summary>
    public enum EquipCatalog
    {
        DeskExt,
        DeskExtR,
        RackR,
        RackT,
        DeskR
    }
}
