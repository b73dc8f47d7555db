/*
 * Animator parameter names used by UI code; each must exactly match a controller parameter.
 */
namespace Utilities
{
    public class AnimatorKeys
    {
        public const string MenuState = "Menu State";
        public const string QuestNotify = "Quest Notify";
        public const string RankNotify = "Rank Notify";
    }
}
