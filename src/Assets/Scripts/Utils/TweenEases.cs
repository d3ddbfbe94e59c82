/*
 * Ease choices for FastTween; linear is the only one.
 */
namespace Assets.Scripts.Utils
{
    public static class TweenEases
    {
        public enum EaseType
        {
            linear
        }
    }
}
