namespace SA.Foundation.Utility
{
    /// <summary>
    /// Home of helpers for code marked SharedLogic. The generated config files import it by alias
    /// and call none of it yet.
    /// </summary>
    public static class SharedLogicUtility
    {
    }
}
