namespace Game.Enemies
{
    /// <summary>
    /// Analytics sends (int)type + 1, so the order is part of the reports.
    /// </summary>
    public enum Type
    {
        NORMAL,
        FAST,
        HEAVY
    }
}
