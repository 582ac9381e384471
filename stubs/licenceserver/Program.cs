// Stand-in for the floating-licence server (outside code) that plug-in 007 (ScanToPDF.Plugin.FloatingLicence) asks
// for a seat over WCF net.tcp, at net.tcp://<server>:8000/MyService as its CallServer builds it. It implements the
// contract IServiceLicenseServer of 007_ScanToPDF/src/LicenseServiceClient.cs and ALWAYS REFUSES: this server holds
// no licences, so a "Connect" gets NoLicenseAvailable (or the error its request deserves), a "Disconnect" gets
// SerialNoNotFound (no seat is held), any other command CommandUnknown. Each request is written to the console.
// It listens on this machine only: the loopback address 127.0.0.1 unless another local address is given.
// The plug-in is pointed at it by its setting: ServerName 127.0.0.1 in stpe-lic.xml beside stpe-lic.dll.
//   mono LicenceServerStandIn.exe [--address 127.0.0.1] [--seconds N]
// It stops after N seconds when --seconds is given, else when its standard input ends.
using System;
using System.ServiceModel;
using System.Threading;
using LicenseServer;
using ServiceLibrary;

namespace LicenceServerStandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RefusingLicenseServer : IServiceLicenseServer
    {
        public int Command(string cmd, string param, out int resultVersion, out string resultInfo)
        {
            resultVersion = 1;
            resultInfo = string.Empty;
            LicenseServerErrors.ErrorID result;
            string[] fields = (param ?? string.Empty).Split('|');
            int protocol;
            switch (cmd)
            {
                case "Connect":
                    // 1|serial|modules|ip|host (user)|fixed
                    if (fields.Length < 6) result = LicenseServerErrors.ErrorID.MissingInfoFromClient;
                    else if (!int.TryParse(fields[0], out protocol) || protocol < 1) result = LicenseServerErrors.ErrorID.ClientProtocoleTooOld;
                    else if (protocol > 1) result = LicenseServerErrors.ErrorID.ClientProtocoleToRecent;
                    else result = LicenseServerErrors.ErrorID.NoLicenseAvailable;
                    break;
                case "Disconnect":
                    // 2|serial|modules
                    result = fields.Length < 3 ? LicenseServerErrors.ErrorID.MissingInfoFromClient : LicenseServerErrors.ErrorID.SerialNoNotFound;
                    break;
                default:
                    result = LicenseServerErrors.ErrorID.CommandUnknown;
                    break;
            }
            Console.WriteLine("{0:u} {1} {2} -> {3}", DateTime.UtcNow, cmd, param, result);
            return (int)result;
        }

        public DataContractLicenseServer LicenseServerCommand(string command, string param)
        {
            int version;
            string info;
            int code = Command(command, param, out version, out info);
            return new DataContractLicenseServer { ResultCode = code.ToString(), ResultVersion = version, ResultInfo = info };
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = "127.0.0.1";
            int seconds = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--address") address = args[i + 1];
                else if (args[i] == "--seconds") seconds = int.Parse(args[i + 1]);
            }
            var binding = new NetTcpBinding(SecurityMode.None);
            var host = new ServiceHost(new RefusingLicenseServer(), new Uri("net.tcp://" + address + ":8000/MyService"));
            host.AddServiceEndpoint(typeof(IServiceLicenseServer), binding, string.Empty);
            host.Open();
            Console.WriteLine("Licence server stand-in (refuses every seat) listening on net.tcp://{0}:8000/MyService", address);
            if (seconds > 0) Thread.Sleep(seconds * 1000);
            else while (Console.In.ReadLine() != null) { }
            host.Close();
            return 0;
        }
    }
}
