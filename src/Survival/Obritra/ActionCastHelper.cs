/*
 * Tries to view an action as T, giving false and a null output on a mismatch or null.
 */
namespace Survival.Obritra
{
    public static class ActionCastHelper
    {
        public static bool Cast<T>(this Action curAction, out T action) where T : Action
        {
            action = curAction as T;

            return action != null;
        }
    }
}
