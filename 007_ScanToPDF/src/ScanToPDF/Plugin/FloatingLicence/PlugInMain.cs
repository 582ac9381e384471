/*
 * Implements a floating licence: when the host asks for an activation key, the plug-in gets one
 * from a network licence server instead of holding it locally. Load reads the server name from the
 * settings file and subscribes to host events. The key handler sends Connect, keeps the bundle
 * name and key from the first successful reply, and wraps them in Licence XML for the host. After
 * that first success a timer repeats Connect while the host is idle. Unload sends Disconnect if
 * still connected, and a locked-out serial shuts the application down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

using LicenseServer;
using Vallator.Core;
using Vallator.Gui.OptionsDialog;

namespace ScanToPDF.Plugin.FloatingLicence {
  /// <summary>
  /// FloatingLicence plug-in
  /// </summary>
  public class PlugInMain : ScanToPDFPlugInBase {
    #region Private variables
    // general settings
    private FloatingLicenceSettings floatingLicenceSettings;

    /// <summary>
    /// Created on the first successful connect and reused afterwards; each tick retries Connect.
    /// </summary>
    private System.Timers.Timer Timer;
    private string SerialNo;
    private string BundleName;
    private bool IsConnected;

    private string ServerName;
    private ScanToPDFModule.ScanToPDFModuleID RequestedModules;
    /// <summary>
    /// Set by the first OK reply and never cleared. Later replies therefore do not overwrite the
    /// bundle name and key, and later connection failures stay silent.
    /// </summary>
    private bool WasConnected;
    private bool IsFloating;
    private bool IsFixedSerial;
    private string ReturnedKey;
    /// <summary>
    /// Set when the server locks out the serial while the host is busy; it also tells Unload to
    /// drop the end-of-process subscription.
    /// </summary>
    private bool MustTerminate;
    #endregion

    #region Public variables
    /// <summary>
    /// Multiplied by 1000 for the timer, so the default 300 gives 300000 ms, a reconnect every five
    /// minutes.
    /// </summary>
    public int RefreshFrequency = 300; // frequency in seconds
    #endregion

    public PlugInMain() : base(Assembly.GetExecutingAssembly(), "FloatingLicence", "Floating Licence", ScanToPDFModule.ScanToPDFModuleID.None, false) {
    }

    /// <summary>
    /// This is called when the plug-in is loaded
    /// </summary>
    /// <param name="sender">StpePluginLoader object</param>
    /// <param name="plugInLoadEventArgs">A PlugInLoadEventArgs object.</param>
    public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs) {
      base.Load(sender, plugInLoadEventArgs);

      floatingLicenceSettings = new FloatingLicenceSettings(this);
      floatingLicenceSettings.LoadFromXMLFile(GetSettingsFilePath(null));

      plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
      plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += new EventHandler<Vallator.Core.Localisation.LanguageEventArgs>(LoadLanguageDependentResources);
      plugInLoadEventArgs.ScanToPDFInstance.plugInBuildMainUI += new EventHandler<UIEventArgs>(BuildMainUI);

      plugInLoadEventArgs.ScanToPDFInstance.plugInGetActivationKey += new EventHandler<ActivationEventArgs>(GetActivationKey);
    }

    /// <summary>
    /// Called when the plug-in is unloaded
    /// </summary>
    /// <param name="sender">StpePluginLoader object</param>
    /// <param name="plugInUnloadEventArgs">A PlugInUnloadEventArgs object.</param>
    public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs) {
      base.Unload(sender, plugInUnloadEventArgs);
      plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
      plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= new EventHandler<Vallator.Core.Localisation.LanguageEventArgs>(LoadLanguageDependentResources);
      plugInUnloadEventArgs.ScanToPDFInstance.plugInBuildMainUI -= new EventHandler<UIEventArgs>(BuildMainUI);

      plugInUnloadEventArgs.ScanToPDFInstance.plugInGetActivationKey -= new EventHandler<ActivationEventArgs>(GetActivationKey);
      // Unsubscribes only when the locked-out branch of connect added this handler.
      if(MustTerminate) {
        plugInUnloadEventArgs.ScanToPDFInstance.plugInEndOfProcessIdleCallback -= new EventHandler<ScanToPDFCancelBaseEventArgs>(this.EndOfProcessIdleCallback);
      }
      if (IsConnected) {
        disconnect();
      }
    }
    #region Build UI
    private void BuildMainUI(object sender, UIEventArgs evArgs) {
      // the license could be altered only by the server. No need to allow editing for the user
			evArgs.AllowActivationKeyEditing = false;
		}

    private void GetActivationKey(object sender, ActivationEventArgs evArgs)
    {
      SerialNo = evArgs.SerialNo;
      IsFixedSerial = evArgs.FixedSerialNo;
      ServerName = floatingLicenceSettings.serverName;
      RequestedModules = evArgs.RequestedModules;

      // The server name goes back to the host even when it is empty, before the check below.
      evArgs.FloatingLicenseServer = ServerName;
      evArgs.JobDoneByPlugIn = true;

      // Without a server name the request is cancelled. The user is warned and, if the
      // server-selection program is in the working directory, it is launched.
      if (String.IsNullOrEmpty(ServerName))
      {
        evArgs.Cancel = true;
        if (File.Exists("OiCSelectServer.exe")) {
          ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Warning, ScanToPDFInstance.Localiser.ResourceString("FloatingLicense.UndefinedServer"));
          try {
            Process.Start(new ProcessStartInfo("OiCSelectServer.exe"));
          }
          catch(Exception) {
          }
        }
        else {
          ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Warning, ScanToPDFInstance.Localiser.ResourceString("FloatingLicense.MissingSelectServer"));
        }
        return;
      }
      // Captured before connect sets WasConnected, so the timer is created only on the first
      // success.
      bool intermediateWasConnected = WasConnected;
      if (connect())
      {
        if(!intermediateWasConnected && Timer == null) {
          Timer = new System.Timers.Timer(RefreshFrequency * 1000);
          Timer.Elapsed += new System.Timers.ElapsedEventHandler(timerReconnect_Tick);
          Timer.Enabled = true;
          Timer.Start();
        }
        // Only a version 1 reply to the first successful connect fills ReturnedKey; later requests
        // reuse the stored value.
        if(!string.IsNullOrEmpty(ReturnedKey)) {
          string _serialnoBundleKey = string.Empty;

          // Builds a Licence element with the serial as an attribute and an Activation child
          // holding Name and Key; the text is read after Flush so the buffer is complete.
          using(var sw = new StringWriter()) {
            using(var xw = new XmlTextWriter(sw)) {
              xw.Formatting = Formatting.Indented;
              xw.WriteStartDocument();
              xw.WriteStartElement("Licence");
              xw.WriteAttributeString("serialNo", evArgs.SerialNo);

              xw.WriteStartElement("Activation");
              xw.WriteElementString("Name", BundleName);
              xw.WriteElementString("Key", ReturnedKey);
              xw.WriteEndElement();

              xw.WriteEndElement();

              xw.Flush();

              _serialnoBundleKey = sw.ToString();

              xw.Close();
            }
            sw.Close();
          }
          evArgs.InnerXML = _serialnoBundleKey;
        }

        evArgs.JobDoneByPlugIn = true;
      }
      else if(!WasConnected)
      {
        // Only a failed first connection cancels the request; once a connection has succeeded, a
        // later failure leaves the request standing.
        evArgs.JobDoneByPlugIn = true;
        evArgs.Cancel = true;
      }
    }

    private void EndOfProcessIdleCallback(object sender, ScanToPDFCancelBaseEventArgs evArgs) {
      if(MustTerminate) {
        // Runs when the host finishes a process and completes the shutdown that a locked-out reply
        // put off.
        ScanToPDFInstance.ExitApplication();
      }
    }

    // Returns false whenever connection failed
    private bool connect() {
      int resultVersion;
      string s;
      // The fields are separated by pipes: protocol 1, serial, module ids as an unsigned number, a
      // local address, the host name with the user in brackets, and the fixed-serial flag as True
      // or False.
      string param = "1" +
        "|" + SerialNo +
        "|" + (ulong)RequestedModules +
        "|" + GetIPaddress() +
        "|" + Dns.GetHostName() + " (" + SystemInformation.UserName + ")" +
        "|" + IsFixedSerial;

      int result = CallServer("Connect", param, out resultVersion, out s);
      switch (result) {
      case (int)LicenseServerErrors.ErrorID.OK:
        IsConnected = true;
        if (!WasConnected) {
          // A version 1 reply holds bundle name, key and floating flag separated by pipes; replies
          // with any other version leave the stored values unchanged.
          string[] news = s.Split('|');
          if (resultVersion == 1) {
            BundleName = news[0];
            ReturnedKey = news[1];
            IsFloating = (news[2] == bool.TrueString);
          }
        }
        WasConnected = true;
        return true;

      // After an earlier success, a lost connection breaks out and returns false without a
      // message, and the timer keeps running so the next tick retries.
      case (int)LicenseServerErrors.ErrorID.NoConnectionWithServer:
        if (!WasConnected) {
          ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Warning, ScanToPDFInstance.Localiser.ResourceString("FloatingLicense.NoConnectionWithServer", ServerName));
          if(Timer != null) {
            Timer.Stop();
          }
          IsConnected = false;
          return false;
        }
        break;

      // This case always warns and stops the timer, whether or not an earlier connection
      // succeeded.
      case (int)LicenseServerErrors.ErrorID.NoLicenseAvailable:
        ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Warning, ScanToPDFInstance.Localiser.ResourceString("FloatingLicense.NoLicenseAvailable"));
        if(Timer != null) {
          Timer.Stop();
        }
        IsConnected = false;
        return false;

      case (int)LicenseServerErrors.ErrorID.SerialNoLockedOut:
        if(Timer != null) {
          Timer.Stop();
        }
        IsConnected = false;
        ScanToPDFInstance.ScanToPDFUI.MessageBox(MessageBoxType.Warning, ScanToPDFInstance.Localiser.ResourceString("FloatingLicense.ExpiredLicense"));
        // When the host is idle the application exits now; otherwise the exit waits for the
        // end-of-process callback.
        if (ScanToPDFInstance.CurrentApplicationState == ApplicationState.Idle) {
          ScanToPDFInstance.ExitApplication();
          return false;
        }
        else {
          ScanToPDFInstance.plugInEndOfProcessIdleCallback += EndOfProcessIdleCallback;
          MustTerminate = true;
          return false;
        }
      }
      
      // Codes without a case here, such as SerialNoNotFound, return false with no message.
      return false;
    }
    
    void timerReconnect_Tick(object sender, EventArgs e) {
      // A tick while the host is processing is skipped, and the next interval tries again.
      if(ScanToPDFInstance.CurrentApplicationState == ApplicationState.Idle) {
        connect();
      }
    }

    private bool disconnect()
    {
      int resultVersion;
      string s;
      string param = "2" + 
        "|" + SerialNo + 
        "|" + (ulong)RequestedModules;

      // The reply is ignored; the timer stops and the state is cleared whatever the outcome.
      CallServer("Disconnect", param, out resultVersion, out s);
      if(Timer != null) {
        Timer.Stop();
      }
      IsConnected = false;
      return true;
    }
    #endregion

    #region Private methods
    public int CallServer(string cmd, string param, out int resultVersion, out string resultInfo)
    {
      try {
        // An empty server name falls back to this machine's own host name.
        if (ServerName == null || ServerName == "") {
          ServerName = Dns.GetHostName();
        }

        // The endpoint is fixed at TCP port 8000 on the chosen host.
        string serverAddress = "net.tcp://" + ServerName + ":8000/MyService";
        NetTcpBinding binding = new NetTcpBinding();
        binding.TransactionFlow = false;
        binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
        binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
        binding.Security.Mode = SecurityMode.None;

        EndpointAddress endpoint = new EndpointAddress(serverAddress);
        IServiceLicenseServer proxy = ChannelFactory<IServiceLicenseServer>.CreateChannel(binding, endpoint);
        // The channel is disposed after each command, so every call opens a new connection.
        using (proxy as IDisposable) {
          return proxy.Command(cmd, param, out resultVersion, out resultInfo);
        }
      }
      catch (Exception x) {
        // Any failure, including an unreachable host, maps to NoConnectionWithServer, with the
        // exception text as the info.
        resultVersion = 0;
        resultInfo = x.ToString();
        return (int)LicenseServerErrors.ErrorID.NoConnectionWithServer;
      }
    }

    public string GetIPaddress()
    {
      string hostName = Dns.GetHostName();
      IPAddress[] ipList = Dns.GetHostAddresses(hostName);

      foreach(IPAddress ip in ipList) {
        // Returns the first address that is not IPv6, or loopback when there is none.
        if(ip.AddressFamily != AddressFamily.InterNetworkV6) {
          return ip.ToString();
        }
      }
      return "127.0.0.1";
    }
    #endregion

    #region IScanToPDF Members
    public string GetSettingsFilePath(string documentProfileName) {
      // The profile name is ignored; one settings file sits in the plug-in folder.
      return System.IO.Path.Combine(PlugInFolder, "stpe-lic.xml");
    }
    #endregion
  }
}
