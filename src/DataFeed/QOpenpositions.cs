namespace GALNOTIA.DataFeed
{
    /// <summary>
    /// An open position as the positions window keeps it by key; nothing reads its fields yet.
    /// </summary>
    public class QOpenpositions
    {
    }
}
