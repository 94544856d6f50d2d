namespace keydepositor
{
    /// <summary>
    /// The personal deposit's working mode (PrefRCC512mode, BoxControllerStates.RCC512mode).
    /// The box dialogs take 1 to 4 as their Mode: 1 and 4 give a user a free box, 2 any box,
    /// 3 several boxes.
    /// </summary>
    public enum RCC512mode
    {
        PoolBox = 0,
        BHPBox = 1,
        PostBox = 2,
        ToolBox = 3,
        InstantBox = 4,
    }
}
