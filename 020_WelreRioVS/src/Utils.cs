/*
 * Reports whether any frame on the current call stack runs a method with the given name, matching
 * the bare name regardless of type.
 */
using System.Diagnostics;

namespace WelreRio.VS
{
  class Utils
  {
    static public bool HasMethodInStack(string methodName)
    {
      bool ret = false;

      StackTrace st = new StackTrace();
      StackFrame[] sff = st.GetFrames();
      for (int i=0, n=sff.Length; i<n; i++)
      {
        StackFrame sf = sff[i];
        if (sf.GetMethod().Name == methodName)
        {
          ret = true;
          break;
        }
      }

      return ret;
    }
  }
}
