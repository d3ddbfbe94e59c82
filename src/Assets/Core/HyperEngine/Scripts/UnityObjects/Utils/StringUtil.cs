/*
 * Forwards to string.IsNullOrEmpty, so null and zero-length strings both count.
 */
namespace Assets.Core.HyperEngine.Scripts.UnityObjects.Utils
{
    public static class StringUtil
    {
        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
