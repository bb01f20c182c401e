// Stand-in for the DSP device (see DeviceServer.cs): starts one device from command-line settings
// and serves until it is ended. Every frame it takes is logged on standard output.
//   mono Device.exe [--address A.B.C.D] [--port N] [--name TEXT] [--number N] [--inputs N]
//        [--outputs N] [--password XXXX] [--lock INDEX=VALUE,...] [--product TEXT] [--version NNNN]
//        [--network-id N] [--mic 0|1] [--modules FILE]
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace DeviceStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            Dictionary<string, string> arg = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--"))
                {
                    Console.Error.WriteLine("usage: see the top of Program.cs");
                    return 1;
                }
                arg[args[i].Substring(2)] = args[i + 1];
            }
            DeviceServer device = new DeviceServer(arg.ContainsKey("modules") ? arg["modules"] : null);
            string str;
            if (arg.TryGetValue("address", out str)) device.address = IPAddress.Parse(str);
            if (arg.TryGetValue("port", out str)) device.nPort = int.Parse(str);
            if (arg.TryGetValue("name", out str)) device.strName = str.PadRight(16).Substring(0, 16);
            if (arg.TryGetValue("number", out str)) device.nNumber = int.Parse(str);
            if (arg.TryGetValue("inputs", out str)) device.nInCount = int.Parse(str);
            if (arg.TryGetValue("outputs", out str)) device.nOutCount = int.Parse(str);
            if (arg.TryGetValue("password", out str)) device.strPassword = str;
            if (arg.TryGetValue("product", out str)) device.strProduct = str;
            if (arg.TryGetValue("version", out str)) device.strVersion = str;
            if (arg.TryGetValue("network-id", out str)) device.nNetworkID = int.Parse(str);
            if (arg.TryGetValue("mic", out str)) device.bMicExist = str != "0";
            if (arg.TryGetValue("lock", out str))
            {
                foreach (string strLock in str.Split(','))
                {
                    string[] part = strLock.Split('=');
                    device.nLock[int.Parse(part[0])] = int.Parse(part[1]);
                }
            }
            device.Start();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
