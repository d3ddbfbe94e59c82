/*
 * Build index of the shared UI scene, the one Scenes registers at 3.
 */
namespace Assets.Scripts.Utils
{
    public static class SceneConsts
    {
        public const int SharedUi = 3;
    }
}
