namespace GALNOTIA
{
    /// <summary>How the order bridge may trade for this user.</summary>
    public enum PiBridgeAccessType
    {
        NONE,
        SEMIAUTO,
        MOCK,
        FULLYAUTO,
        TWOWAYSEMI
    }
}
