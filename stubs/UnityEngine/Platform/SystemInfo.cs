// Stand-in for UnityEngine.SystemInfo and UnityEngine.Network (Unity's engine is not available here): plain values of this machine.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string model;

        public static string deviceModel
        {
            get
            {
                if (model != null) return model;
                string product = Read("/sys/class/dmi/id/product_name"), vendor = Read("/sys/class/dmi/id/sys_vendor");
                return model = product == null ? Environment.MachineName : vendor == null ? product : product + " (" + vendor + ")";
            }
            set { model = value; }
        }

        static string Read(string path)
        {
            try { string s = File.ReadAllText(path).Trim(); return s.Length > 0 ? s : null; } catch { return null; }
        }
    }

    public struct NetworkPlayer
    {
        readonly string ip; readonly int portNumber;
        public NetworkPlayer(string ip, int port) { this.ip = ip; portNumber = port; }
        public string ipAddress { get { return ip ?? "127.0.0.1"; } }
        public int port { get { return portNumber; } }
    }

    public static class Network
    {
        static NetworkPlayer? me;

        // The first IPv4 address of a running network interface other than loopback; settable by the host.
        public static NetworkPlayer player
        {
            get
            {
                if (me == null)
                {
                    string ip = null;
                    try
                    {
                        ip = NetworkInterface.GetAllNetworkInterfaces()
                            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                            .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                            .Select(a => a.Address.ToString()).FirstOrDefault();
                    }
                    catch (Exception) { }
                    me = new NetworkPlayer(ip ?? "127.0.0.1", 0);
                }
                return me.Value;
            }
            set { me = value; }
        }
    }
}
