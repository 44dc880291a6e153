using System;
using System.IO;
using System.Net;
using Xunit;
using YYGetPcInfo;

// Each test makes its own folder the current directory, where the stand-ins read machine.ini.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YYGetPcInfo.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the constructor and Dispose bracket every
    /// test.
    /// </summary>
    public class HardwareInfoTests : IDisposable
    {
        const string Key = "madeinobtarix";

        /// <summary>
        /// The order of sections matters. CPU-FIRST and CPU-LAST tell first-instance reads from
        /// last-instance reads, and the disabled adapter comes last. Disk 0 is IDE but its media
        /// has no SerialNumber, and disk 1 is USB, so only the SCSI disk qualifies for
        /// GetHardDiskID.
        /// </summary>
        const string Machine = """
            ; two processors, two IP-enabled adapters before a disabled one, disks IDE, USB, SCSI
            [Win32_Processor]
            ProcessorId=CPU-FIRST
            AddressWidth=32
            [Win32_Processor]
            ProcessorId=CPU-LAST
            AddressWidth=64
            [Win32_NetworkAdapterConfiguration]
            IPEnabled=True
            IPAddress={192.0.2.10,fe80::10}
            IPSubnet={255.255.255.0,64}
            DefaultIPGateway={192.0.2.1}
            MACAddress=0A:1B:02:3C:4D:05
            [Win32_NetworkAdapterConfiguration]
            IPEnabled=True
            IPAddress={198.51.100.20,fe80::20}
            IPSubnet={255.255.255.128,64}
            DefaultIPGateway={198.51.100.1,198.51.100.2}
            MACAddress=08:00:27:AA:BB:CC
            [Win32_NetworkAdapterConfiguration]
            IPEnabled=False
            IPAddress={192.0.2.30}
            IPSubnet={255.255.255.0}
            DefaultIPGateway={192.0.2.1}
            [Win32_DiskDrive]
            Model=IDE Disk
            InterfaceType=IDE
            Name=\\.\PHYSICALDRIVE0
            [Win32_DiskDrive]
            Model=USB Disk
            InterfaceType=USB
            Name=\\.\PHYSICALDRIVE1
            [Win32_DiskDrive]
            Model=SCSI Disk
            InterfaceType=SCSI
            Name=\\.\PHYSICALDRIVE2
            [Win32_PhysicalMedia]
            Tag=\\.\PHYSICALDRIVE0
            [Win32_PhysicalMedia]
            Tag=\\.\PHYSICALDRIVE1
            SerialNumber=USB-SERIAL
            [Win32_PhysicalMedia]
            Tag=\\.\PHYSICALDRIVE2
            SerialNumber=SCSI-SERIAL
            [Win32_LogicalDisk]
            DeviceID=C:
            VolumeSerialNumber=4C1D2E3F
            [Win32_LogicalDisk]
            DeviceID=D:
            VolumeSerialNumber=8A3F21C4
            """;

        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory from
        /// before the test changes it.
        /// </summary>
        readonly string home = Directory.GetCurrentDirectory();
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly HardwareInfo info = new HardwareInfo();

        public HardwareInfoTests()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // The relative path lands in the new folder because the current directory was changed
            // first.
            File.WriteAllText("machine.ini", Machine);
        }

        public void Dispose()
        {
            // Leaves the folder before deleting it and everything in it.
            Directory.SetCurrentDirectory(home);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Replaces the whole description rather than adding to it.
        /// </summary>
        static void Describe(string machine)
        {
            File.WriteAllText("machine.ini", machine);
        }

        [Fact]
        public void GetHostNameIsTheDnsHostName()
        {
            // machine.ini plays no part in this value.
            Assert.Equal(Dns.GetHostName(), info.GetHostName(Key));
        }

        [Fact]
        public void GettersAnswerEmptyToAWrongOrCaseChangedKeyWord()
        {
            foreach (string word in new[] { "wrong", "MadeInObtarix" })
            {
                Assert.Equal("", info.GetHostName(word));
                Assert.Equal("", info.GetHostStings(word));
                Assert.Equal("", info.GetHardDiskID(word));
                Assert.Equal("", info.GetMacAddress(word));
                Assert.Equal("", info.GetCpuID(word));
                Assert.Equal("", info.GetHardDiskID2(word));
            }
        }

        [Fact]
        public void GetHostStingsJoinsTheLastEnabledAdaptersFirstAddresses()
        {
            Assert.Equal("198.51.100.20255.255.255.128198.51.100.1", info.GetHostStings(Key));

            Describe("[Win32_NetworkAdapterConfiguration]\nIPEnabled=True\nIPAddress={192.0.2.10}\nIPSubnet={255.255.255.0}");
            // An adapter with no DefaultIPGateway adds nothing for the gateway.
            Assert.Equal("192.0.2.10255.255.255.0", info.GetHostStings(Key));
        }

        [Fact]
        public void GetCpuIDReadsTheFirstProcessor()
        {
            Assert.Equal("CPU-FIRST", info.GetCpuID(Key));

            Describe("");
            // With no processor described, the result is null, not an empty string.
            Assert.Null(info.GetCpuID(Key));
        }

        [Fact]
        public void GetHardDiskIDTakesTheFirstIdeOrScsiDiskWithASerial()
        {
            Assert.Equal("SCSI-SERIAL", info.GetHardDiskID(Key));

            Describe("[Win32_DiskDrive]\nModel=USB Disk\nInterfaceType=USB\nName=0\n[Win32_PhysicalMedia]\nTag=0\nSerialNumber=USB-SERIAL");
            // A disk whose interface is USB never qualifies, even when it has a serial.
            Assert.Equal("", info.GetHardDiskID(Key));
        }

        [Fact]
        public void GetHardDiskID2TakesTheFirstMediaSerialElseTheFirstModel()
        {
            Assert.Equal("USB-SERIAL", info.GetHardDiskID2(Key));

            // Both the media serial and the first model read as empty strings, so the second model
            // is used.
            Describe("[Win32_PhysicalMedia]\nSerialNumber=\n[Win32_DiskDrive]\nModel=\n[Win32_DiskDrive]\nModel=Second Model");
            Assert.Equal("Second Model", info.GetHardDiskID2(Key));
        }

        [Fact]
        public void GetAddressWidthReadsTheLastProcessor()
        {
            // Both processors are read and the last one wins.
            Assert.Equal("64", info.GetAddressWidth());
        }

        [Fact]
        public void 硬盘软序列号2ReadsTheLogicalDiskSerial()
        {
            Assert.Equal("8A3F21C4", info.硬盘软序列号2("D"));
            Assert.ThrowsAny<Exception>(() => info.硬盘软序列号2("E"));
        }

        [Fact]
        public void 硬盘软序列号GivesTheVolumeSerialAsASignedNumber()
        {
            // Hex 8A3F21C4 is 2319393220, which is above the signed 32-bit maximum. Subtracting
            // 2^32 gives -1975574076.
            Assert.Equal("-1975574076", info.硬盘软序列号("D"));
            // A missing drive yields "0" instead of throwing.
            Assert.Equal("0", info.硬盘软序列号("E"));
        }

        [Fact]
        public void C盘硬盘软序列号GivesTheSerialOfC()
        {
            // Hex 4C1D2E3F is 1276980799, which fits in a signed 32-bit int and stays positive.
            Assert.Equal("1276980799", info.C盘硬盘软序列号());
        }

        [Fact]
        public void GetMacAddressJoinsEveryAdaptersAddress()
        {
            // Colons are removed from each address, and the two addresses are joined with a colon
            // in file order.
            Assert.Equal("0A1B023C4D05:080027AABBCC", info.GetMacAddress(Key));

            Describe("[Win32_NetworkAdapterConfiguration]\nIPEnabled=True");
            // An adapter without a MACAddress yields an empty string.
            Assert.Equal("", info.GetMacAddress(Key));
        }
    }
}
