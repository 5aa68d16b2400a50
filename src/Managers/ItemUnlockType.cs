namespace Game.Managers
{
    /// <summary>
    /// NORMAL must stay first: InventoryManager starts every selection at the zero value.
    /// </summary>
    public enum ItemUnlockType
    {
        NORMAL,
        AD,
        INAPP
    }
}
