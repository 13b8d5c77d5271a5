/*
 * Runs an action and returns true only if it finished without throwing.
 */
using System;

namespace LiteDB.Shell
{
    class Helper
    {
        public static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch
            {
                // Any exception is swallowed; callers see only false.
                return false;
            }
        }
    }
}
