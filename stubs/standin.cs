// Stand-in for the two programs this project does not hold: the main program MediaEvravel.exe
// and the updater MediaEvravelUpdate.exe. It prints its own file name and its arguments on one
// line and exits 0.
using System;
using System.IO;
using System.Reflection;

namespace MediaEvravelStart
{
    class csStandIn
    {
        static int Main(string[] lsArgs)
        {
            Console.WriteLine(Path.GetFileName(Assembly.GetExecutingAssembly().Location) + " " + string.Join(" ", lsArgs));
            return 0;
        }
    }
}
