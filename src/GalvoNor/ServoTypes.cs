namespace GalvoNor
{
    /// <summary>
    /// 驅動器型號. Arrays are indexed by (int)ServoType, and SDA/SDB, SDH/SDAP pair up by
    /// (int)ServoType / 2, so the order is fixed.
    /// </summary>
    public enum ServoTypes { SDA, SDB, SDH, SDAP, SAN }
}
