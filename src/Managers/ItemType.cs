namespace Game.Managers
{
    /// <summary>
    /// Same order as InApps.Ids: the value of an item is the index of its store product.
    /// </summary>
    public enum ItemType
    {
        WEAPON,
        GRENADES,
        HEALTH,
        ARMOR
    }
}
