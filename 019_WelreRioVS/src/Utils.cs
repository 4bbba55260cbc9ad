/*
 * Reports whether a method with a given name appears in any frame of the current call stack.
 */
using System.Reflection;
using System.Reflection.Emit;

namespace WelreRio.VS
{
    class Utils
    {
        public static bool HasMethodInStack(string methodName)
        {
            bool hasMethodInStack = false;

            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame[] frames = st.GetFrames();
            foreach (System.Diagnostics.StackFrame frame in frames)
            {
                // Only simple method names are compared, so a method of that name in any type
                // matches; the search stops at the first match.
                if (frame.GetMethod().Name == methodName)
                {
                    hasMethodInStack = true;
                    break;
                }
            }

            return hasMethodInStack;
        }
    }
}
