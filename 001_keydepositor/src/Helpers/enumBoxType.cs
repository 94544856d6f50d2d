namespace keydepositor.Helpers
{
    /// <summary>
    /// A box row's type column: 0 a deposit box, 1 a box marked deleted (RACSDataBase.DeleteBox).
    /// </summary>
    public enum enumBoxType
    {
        Depo = 0,
    }
}
