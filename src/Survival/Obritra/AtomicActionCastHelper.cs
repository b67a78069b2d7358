/*
 * Try-cast for log entries: gives false and a null output when the entry is not a T.
 */
namespace Survival.Obritra
{
    public static class AtomicActionCastHelper
    {
        public static bool Cast<T>(this AtomicAction curAction, out T action) where T : AtomicAction
        {
            action = curAction as T;

            return action != null;
        }
    }
}
