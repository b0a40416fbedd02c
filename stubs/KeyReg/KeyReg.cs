// Stand-in for the registration tool KeyReg.exe, a separate licence registration program that
// cannot be had here. Like any stand-in for a licence tool it always refuses: it writes no KeyCode
// nor any other value, says so on one line and exits 0.
using System;

namespace KeyReg
{
    class KeyReg
    {
        static int Main()
        {
            Console.WriteLine("KeyReg stand-in: no licence was registered.");
            return 0;
        }
    }
}
