/*
 * Collects machine identifiers (host name, IP settings, processor ID, disk serials, volume serial
 * numbers, network adapter addresses and processor address width) and returns each one as a string
 * through a COM-visible class. Every method that takes yymm first compares it with a fixed string
 * and returns an empty string if it differs. The methods then read from one of three sources: WMI
 * through System.Management, kernel32 GetVolumeInformation, or NetBIOS in netapi32. Most of them
 * catch failures and return an empty string instead of throwing. GetHardDiskID fills HardDrive
 * objects from two WMI classes and pairs the rows by position, and GetMacAddress issues an ordered
 * series of NetBIOS commands: enumerate adapters, then reset and query each one.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;
using System.Net;
using System.Collections;
using Microsoft.Win32;

namespace YYGetPcInfo
{
    /// <summary>
    /// VC++调用C#生成的类库dll时, dll不支持方法的重载
    /// </summary>
    /// 
    [ComVisible(true)]
    public interface GetHardwareInfo
    {
        /// <summary>
        /// Each method here that takes a string uses it only as the gate value, because the
        /// argument has no other role once the comparison passes.
        /// </summary>
        string GetHostName(string yymm);
        string GetHostStings(string yymm);
        string GetHardDiskID(string yymm);
        string GetMacAddress(string yymm);
        string GetCpuID(string yymm);

        /// <summary>
        /// This is the only interface member without the gate argument, so any COM caller gets its
        /// result directly.
        /// </summary>
        string GetAddressWidth();  

       
    }
    /// <summary>
    /// 本类主要是实现获取pc端硬件信息
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class HardwareInfo : GetHardwareInfo
        
    {



        #region 获取物理硬盘序列号

        [DllImport("kernel32", SetLastError = false)]
        static extern int GetPrivateProfileInt(
      string lpAppName,
      string lpKeyName,
      int nDefault,
      string lpFileName);


        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpString,
            string lpFileName);

        /// <summary>
        /// Only lpVolumeSerialNumber is passed by ref, so the serial number is the one output the
        /// callers read back; the other buffers go in as strings or ints by value.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetVolumeInformation")]
        private static extern int GetVolumeInformation(
            string lpRootPathName,
            string lpVolumeNameBuffer,
            int nVolumeNameSize,
            ref int lpVolumeSerialNumber,
            int lpMaximumComponentLength,
            int lpFileSystemFlags,
            string lpFileSystemNameBuffer,
            int nFileSystemNameSize);



        #endregion

        #region 获取MAC地址
        /// <summary>
        /// 获取IP地址、子网掩码和网关
        /// </summary>
        /// <returns></returns>
        public string GetHostStings(String yymm)
        {
            // A mismatched argument returns an empty string, which callers cannot tell apart from
            // a lookup that found nothing.
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            


            ManagementObjectCollection MOC;
            ManagementClass MC;
            String IPStr;
            String MaskStr;
            String GatewayStr;
            String HostStr;
            try
            {
                // Win32_NetworkAdapterConfiguration has one instance per adapter configuration,
                // including adapters that have IP disabled, which the loop skips.
                MC = new ManagementClass("Win32_NetworkAdapterConfiguration");

                MOC = MC.GetInstances();
                IPStr = "";
                MaskStr = "";
                GatewayStr = "";
                foreach (ManagementObject MO in MOC)
                {
                    // Every IP-enabled adapter overwrites the previous one, so the last enabled
                    // adapter wins. Only the first entry of each address array is used. An adapter
                    // without a default gateway gives an empty gateway.
                    if (Convert.ToBoolean(MO["ipEnabled"]))
                    {
                        IPStr = ((string[])MO["IPAddress"])[0];
                        MaskStr = ((string[])MO["IPSubnet"])[0];
                        GatewayStr = MO["DefaultIPGateway"] == null ? "" : ((string[])MO["DefaultIPGateway"])[0];
                    }
                }
                HostStr = IPStr + MaskStr + GatewayStr;
            }
            catch
            {

                HostStr = "";
            }
            return HostStr;
        }

        /// <summary>
        /// 获取主机名
        /// </summary>
        /// <returns></returns>
        public string GetHostName(String yymm)
        {
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            // There is no try block here, so an exception from Dns.GetHostName reaches the caller.
            return System.Net.Dns.GetHostName();
        }

        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        /// <returns></returns>
        public string GetCpuID(String yymm)
        {
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            
            
            


            ManagementClass MC;
            ManagementObjectCollection MOC;
            String CpuIDStr;


            try
            {
                MC = new ManagementClass("Win32_Processor");
                MOC = MC.GetInstances();
                // If WMI returns no processor, the loop never runs and the method returns null
                // rather than an empty string.
                CpuIDStr = null;
                foreach (ManagementObject MO in MOC)
                {
                    // Only the first processor's ProcessorId is taken; the break stops the loop
                    // after it. A null ProcessorId makes ToString throw, and the method then
                    // returns an empty string.
                    CpuIDStr = MO.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                return CpuIDStr;
            }
            catch
            {
                return "";
            }






        }



        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public string GetHardDiskID(String yymm)
        {
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            
            
            
            try
            {

                String HardDiskID = "";
                ArrayList hardDrives = new ArrayList();
                // The first pass records the model, interface type and name of each physical drive
                // in the order WMI enumerates them.
                ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                ManagementObjectCollection queryCollection = query.Get();



                foreach (ManagementObject mo in queryCollection)
                {

                    HardDrive hd = new HardDrive();
                    hd.Model = mo["Model"].ToString().Trim();
                    hd.Type = mo["InterfaceType"].ToString().Trim();
                    hd.hdName = mo["Name"].ToString().Trim();
                    hardDrives.Add(hd);//加入列表
                }

                // The second pass attaches Tag and SerialNumber to the drive at the same index, so
                // the i-th Win32_PhysicalMedia row is assumed to describe the i-th Win32_DiskDrive
                // row. Media rows beyond the drive count are ignored through the break at the top
                // of the loop.
                query = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                int i = 0;
                queryCollection = query.Get();
                foreach (ManagementObject mo in queryCollection)
                {
                    if (i == hardDrives.Count)
                    {
                        break;
                    }
                    HardDrive hd = (HardDrive)hardDrives[i];//从列表取出
                    hd.hdTag = mo["Tag"].ToString().Trim();
                    if (mo["SerialNumber"] == null)
                    {
                        // "None" marks a missing serial, so the selection loop below skips this
                        // drive (it compares in upper case).
                        hd.SerialNo = "None";
                    }
                    else
                    {
                        hd.SerialNo = mo["SerialNumber"].ToString().Trim();
                    }

                    i++;

                }

                // The result is the serial of the first IDE or SCSI drive with a real serial. For
                // example, a USB drive followed by an IDE drive with serial "WD-123" gives
                // "WD-123". If no drive qualifies, the result is an empty string.
                foreach (HardDrive hd in hardDrives)
                {
                    if (hd.Type.ToUpper() == "IDE" || hd.Type.ToUpper() == "SCSI")
                    {
                        if (hd.SerialNo.ToUpper() != "NONE")
                        {
                            HardDiskID += hd.SerialNo;

                            break;
                        }
                    }
                }
                return HardDiskID;
            }
            catch
            {
                return "";
            }



        }


        /// <summary>
        /// 方法二
        /// </summary>
        /// <returns></returns>
        public string GetHardDiskID2(String yymm)
        {
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            
            
            try
            {
                // The first non-empty trimmed SerialNumber wins. If every row is null or blank,
                // str ends as null or "" and the model-name fallback is used.
                ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                String str = null;
                foreach (ManagementObject mo in query.Get())
                {
                    if (mo["SerialNumber"] != null)
                    {
                        str = mo["SerialNumber"].ToString().Trim();
                        if (str != "")
                            break;
                    }
                }
                if (String.IsNullOrEmpty(str))
                {
                    // The fallback runs inside this try, so its exceptions also turn into an empty
                    // string.
                    return 获取硬盘ID();
                }
                return str;
            }
            catch
            {
                return "";
            }
            
        }

        /// <summary>
        /// Returns the trimmed Model of the first drive whose model is not blank, or "" if there
        /// are no drives. It has no gate and no catch of its own.
        /// </summary>
        private string 获取硬盘ID()
        {
            String HDid = "";
            ManagementClass MClass =
            new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection MOC = MClass.GetInstances();

            foreach (ManagementObject MObject in MOC)
            {

                // A null Model makes Trim throw, and that exception propagates to the caller.
                HDid = (String)MObject.Properties["Model"].Value;
                HDid = HDid.Trim();
                if (HDid != "")
                    break;

            }
            return HDid;
        }


        public string GetAddressWidth()
        {
            // Connects to the local WMI namespace with default connection options and asks only
            // for AddressWidth.
            ConnectionOptions mConnOption = new ConnectionOptions();
            ManagementScope mMs = new ManagementScope(@"\\localhost", mConnOption);
            ObjectQuery query = new ObjectQuery("select AddressWidth from Win32_Processor");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(mMs, query);
            ManagementObjectCollection queryCollection = searcher.Get();
            string ret = "";
            foreach (ManagementObject mo in queryCollection)
            {
                // Each processor overwrites ret, so the last one enumerated decides the result,
                // for example "64". No processors give "". WMI errors are not caught here.
                ret = mo["AddressWidth"].ToString();
            }
            return ret;
        }
        #region 获取硬盘软序列号

        /// <summary>   
        /// 指定盘符的硬盘软序列号   
        /// </summary>   
        /// <param name="盘符">盘符,如"F"</param>   
        /// <returns></returns>   
        public string 硬盘软序列号(string 盘符)
        {
            int serialnumber = 0;
            int MaxFileNameLength = 0;
            int filesysflag = 0;
            string volumnamebuffer = null;
            string filesysname = null;
            // The drive letter becomes a root path, so "F" becomes "F:\\". The API's return value
            // is ignored, so a failed call leaves serialnumber at 0 and the method returns "0".
            GetVolumeInformation(盘符 + ":\\", volumnamebuffer, 256, ref serialnumber, MaxFileNameLength, filesysflag, filesysname, 256);
            // The serial is formatted as a signed int, so serials at or above 0x80000000 appear as
            // negative decimals. For example, 0x80000001 gives "-2147483647".
            return serialnumber.ToString();
        }

        /// <summary>   
        /// 指定盘符的硬盘软序列号WMI 代码实现   
        /// </summary>   
        /// <param name="盘符">盘符,如"F"</param>   
        /// <returns></returns>   

        public string 硬盘软序列号2(string 盘符)
        {
            // The WMI object path looks like win32_logicaldisk.deviceid="F:". The result is the
            // string WMI reports, which need not match the decimal text from 硬盘软序列号. A missing
            // disk or a null property throws to the caller.
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + 盘符 + ":\"");
            return disk.Properties["VolumeSerialNumber"].Value.ToString();
        }

        /// <summary>   
        /// C盘的硬盘软序列号   
        /// </summary>   
        /// <returns></returns>   

        public string C盘硬盘软序列号()
        {
            int serialnumber = 0;
            int MaxFileNameLength = 0;
            int filesysflag = 0;
            string volumnamebuffer = null;
            string filesysname = null;
            // This is the same as 硬盘软序列号 with the root fixed to c:\, including the "0" result when
            // the call fails.
            GetVolumeInformation("c:\\", volumnamebuffer, 256, ref serialnumber, MaxFileNameLength, filesysflag, filesysname, 256);
            return serialnumber.ToString();
        }

        #endregion

        /// <summary>
        /// 获取网卡物理地址
        /// </summary>
        /// <returns></returns>
        public string GetMacAddress(String yymm)
        {
            if (yymm != "madeinobtarix")
            {
                return "";
            }
            

            // The addresses collect here. The empty catch below means an exception returns
            // whatever has been built so far.
            String StrMacAddress = "";
            try
            {
                Int32 bufferLength;
                Int32 retCode;
                NCB Ncb;
                LANA_ENUM lanaEnum;
                ASTAT pStat;

                Ncb = new NCB();
                // NCBENUM makes Netbios write a LANA_ENUM, the list of adapter numbers, into
                // ncb_buffer.
                Ncb.ncb_command = (Byte)NCBCONST.NCBENUM;

                // The buffer is sized to the marshalled LANA_ENUM: one length byte plus 254 lana
                // bytes, which is 255 bytes.
                bufferLength = Marshal.SizeOf(typeof(LANA_ENUM));
                Ncb.ncb_buffer = Marshal.AllocHGlobal(bufferLength);
                Ncb.ncb_length = (UInt16)bufferLength;

                // Netbios returns a char holding the NRC code. It widens to Int32 so it can be
                // compared with NRC_GOODRET.
                retCode = Win32API.Netbios(ref Ncb);
                lanaEnum = (LANA_ENUM)
                 Marshal.PtrToStructure(Ncb.ncb_buffer,
                 typeof(LANA_ENUM));
                // The buffer is freed right after its contents are copied out and before the
                // return code is checked, so the early return below leaks nothing.
                Marshal.FreeHGlobal(Ncb.ncb_buffer);

                if (retCode != (Int32)NCBCONST.NRC_GOODRET)
                {
                    return "";
                }

                // Only the first lanaEnum.length entries of the fixed 254-byte array are valid.
                for (Int16 i = 0; i < lanaEnum.length; i++)
                {
                    // Each adapter is reset before its status is queried. If any reset fails, the
                    // method returns "" and drops addresses already gathered.
                    Ncb.ncb_command = (Byte)NCBCONST.NCBRESET;
                    Ncb.ncb_lana_num = lanaEnum.lana[i];
                    retCode = Win32API.Netbios(ref Ncb);
                    if (retCode !=
                     (Int32)NCBCONST.NRC_GOODRET)
                    {

                        return "";
                    }


                    Ncb.ncb_command = (Byte)NCBCONST.NCBASTAT;
                    Ncb.ncb_lana_num = lanaEnum.lana[i];
                    Ncb.ncb_callname[0] = 0x2a;

                    // The status buffer holds an ADAPTER_STATUS followed by NUM_NAMEBUF
                    // NAME_BUFFER entries of 18 bytes each (540 bytes) for the adapter's name
                    // table.
                    bufferLength = Marshal.SizeOf(typeof(ADAPTER_STATUS)) +
                     (Marshal.SizeOf(typeof(NAME_BUFFER)) *
                     (Int32)NCBCONST.NUM_NAMEBUF);
                    Ncb.ncb_buffer = Marshal.AllocHGlobal(bufferLength);
                    Ncb.ncb_length = (UInt16)bufferLength;

                    retCode = Win32API.Netbios(ref Ncb);
                    // Only the leading ADAPTER_STATUS is copied out, because the address lives
                    // there; the name entries after it are not read.
                    pStat.adapt = (ADAPTER_STATUS)Marshal.PtrToStructure(
                     Ncb.ncb_buffer, typeof(ADAPTER_STATUS));
                    Marshal.FreeHGlobal(Ncb.ncb_buffer);

                    if (retCode == (Int32)NCBCONST.NRC_GOODRET)
                    {
                        // Later addresses are joined with ":". For example, two adapters give
                        // "00155D0A0B0C:0A0027000001".
                        if (i > 0)
                        {
                            StrMacAddress = StrMacAddress + ":";
                        }
                        // Each byte is padded to width 2 with spaces, so 0x0A becomes " A". The
                        // Replace at the end turns this into "0A".
                        StrMacAddress += string.Format("{0,2:X}{1,2:X}{2,2:X}"
                         + "{3,2:X}{4,2:X}{5,2:X}",
                        pStat.adapt.adapter_address[0],
                         pStat.adapt.adapter_address[1],
                        pStat.adapt.adapter_address[2],
                        pStat.adapt.adapter_address[3],
                        pStat.adapt.adapter_address[4],
                        pStat.adapt.adapter_address[5]);
                    }
                }
            }
            catch
            {

            }
            // Replacing spaces with '0' completes the zero padding for every byte in the whole
            // joined string.
            return StrMacAddress.Replace(' ', '0');

        }
        //常量、枚举、结构体


        #region 和操作系统有关的常数、结构和API声明

        public enum NCBCONST : int
        {
            NCBNAMSZ = 16,   /* absolute length of a net name */
            MAX_LANA = 254,  /* lana's in range 0 to MAX_LANA inclusive */
            NCBENUM = 0x37,  /* NCB ENUMERATE LANA NUMBERS */
            NRC_GOODRET = 0x00,  /* good return */
            NCBRESET = 0x32,   /* NCB RESET */
            NCBASTAT = 0x33, /* NCB ADAPTER STATUS */
            /// <summary>
            /// Count of name-table entries reserved after ADAPTER_STATUS in the NCBASTAT buffer.
            /// </summary>
            NUM_NAMEBUF = 30,
        }

        /// <summary>
        /// Sequential layout keeps the native field order. The first six bytes, adapter_address,
        /// are the hardware address GetMacAddress formats.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ADAPTER_STATUS
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] adapter_address;
            public Byte rev_major;
            public Byte reserved0;
            public Byte adapter_type;
            public Byte rev_minor;
            public UInt16 duration;
            public UInt16 frmr_recv;
            public UInt16 frmr_xmit;
            public UInt16 iframe_recv_err;
            public UInt16 xmit_aborts;
            public UInt32 xmit_success;
            public UInt32 recv_success;
            public UInt16 iframe_xmit_err;
            public UInt16 recv_buff_unavail;
            public UInt16 t1_timeouts;
            public UInt16 ti_timeouts;
            public UInt32 reserved1;
            public UInt16 free_ncbs;
            public UInt16 max_cfg_ncbs;
            public UInt16 max_ncbs;
            public UInt16 xmit_buf_unavail;
            public UInt16 max_dgram_size;
            public UInt16 pending_sess;
            public UInt16 max_cfg_sess;
            public UInt16 max_sess;
            public UInt16 max_sess_pkt_size;
            public UInt16 name_count;
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct NAME_BUFFER
        {
            /// <summary>
            /// The name is inlined as exactly NCBNAMSZ (16) bytes, which makes each NAME_BUFFER 18
            /// bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)NCBCONST.NCBNAMSZ)]
            public byte[] name;
            public byte name_num;
            public byte name_flags;
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct NCB
        {
            public Byte ncb_command;
            public Byte ncb_retcode;
            public Byte ncb_lsn;
            public Byte ncb_num;
            /// <summary>
            /// GetMacAddress points this at unmanaged memory allocated for one command and frees it
            /// once the result has been copied out.
            /// </summary>
            public IntPtr ncb_buffer;
            public UInt16 ncb_length;
            /// <summary>
            /// ByValArray makes these arrays marshal inline at their fixed size rather than as
            /// pointers.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_callname;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_name;
            public Byte ncb_rto;
            public Byte ncb_sto;
            public IntPtr ncb_post;
            public Byte ncb_lana_num;
            public Byte ncb_cmd_cplt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] ncb_reserve;
            public IntPtr ncb_event;
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct LANA_ENUM
        {
            /// <summary>
            /// Number of valid entries in lana, as written by NCBENUM.
            /// </summary>
            public Byte length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)NCBCONST.MAX_LANA)]
            public byte[] lana;
        };

        /// <summary>
        /// GetMacAddress fills only the adapt field of this struct, reading it straight from the
        /// marshalled buffer.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        [ComVisible(false)]
        public struct ASTAT
        {
            public ADAPTER_STATUS adapt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (Int32)NCBCONST.NUM_NAMEBUF)]
            public NAME_BUFFER[] NameBuff;
        }

        public class Win32API
        {
            /// <summary>
            /// Passing NCB by ref marshals it in and copies it back out, so Netbios can update its
            /// fields. The returned code is compared against NRC_GOODRET.
            /// </summary>
            [DllImport("NETAPI32.DLL")]
            public static extern char Netbios(ref NCB ncb);
        }
        #endregion

        #endregion




    }
    /// <summary>
    /// Holds one drive's values while GetHardDiskID merges the Win32_DiskDrive and
    /// Win32_PhysicalMedia rows for that drive.
    /// </summary>
    class HardDrive
    {
        private String model;

        public String Model
        {
            get { return model; }
            set { model = value; }
        }
        private String type;

        public String Type
        {
            get { return type; }
            set { type = value; }
        }
        private String serialNo;

        public String SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; }
        }
        private String hdname;

        public String hdName
        {
            get { return hdname; }
            set { hdname = value; }
        }
        private String hdtag;

        public String hdTag
        {
            get { return hdtag; }
            set { hdtag = value; }
        }
    }
}
