/*
 * Builds one HardwareInfo and prints each hardware fact after its name. The getters are called
 * through the GetHardwareInfo view where they are listed that way, and directly on the object
 * otherwise.
 */
using System;
using YYGetPcInfo;

namespace Example
{
    /// <summary>
    /// Reads each hardware fact as a VC++ caller does and prints it with its name.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Getters that take this word answer an empty string to any other word, including one
            // that differs only in case.
            const string yymm = "madeinobtarix";
            HardwareInfo hardwareInfo = new HardwareInfo();
            // This is the same object as hardwareInfo, seen through the GetHardwareInfo type.
            GetHardwareInfo info = hardwareInfo;
            Console.WriteLine("GetHostName: " + info.GetHostName(yymm));
            Console.WriteLine("GetHostStings: " + info.GetHostStings(yymm));
            Console.WriteLine("GetHardDiskID: " + info.GetHardDiskID(yymm));
            Console.WriteLine("GetMacAddress: " + info.GetMacAddress(yymm));
            Console.WriteLine("GetCpuID: " + info.GetCpuID(yymm));
            // This getter takes no key word.
            Console.WriteLine("GetAddressWidth: " + info.GetAddressWidth());
            Console.WriteLine("GetHardDiskID2: " + hardwareInfo.GetHardDiskID2(yymm));
            // The drive is given as a bare letter, without a colon.
            Console.WriteLine("硬盘软序列号2(\"C\"): " + hardwareInfo.硬盘软序列号2("C"));
            Console.WriteLine("硬盘软序列号(\"D\"): " + hardwareInfo.硬盘软序列号("D"));
            Console.WriteLine("C盘硬盘软序列号: " + hardwareInfo.C盘硬盘软序列号());
        }
    }
}
