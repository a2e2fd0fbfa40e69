// Stand-in for the outside CoreLib logging library, which no package registry serves:
// only the members that Veltabex.Wpf calls, writing through System.Diagnostics.Trace.
using System.Diagnostics;

namespace CoreLib
{
    public class Logger
    {
        public void Debug(string message)
        {
            Trace.WriteLine(message, "Debug");
        }
    }
}
