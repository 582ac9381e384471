using System.Diagnostics;
using System;
using System.ServiceModel;
using System.CodeDom.Compiler;

[GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[ServiceContractAttribute(ConfigurationName = "IServiceLicenseServer")]
public interface IServiceLicenseServer
{
  [OperationContractAttribute(Action = "http://tempuri.org/IServiceLicenseServer/LicenseServerCommand", ReplyAction = "http://tempuri.org/IServiceLicenseServer/LicenseServerCommandResponse")]
  ServiceLibrary.DataContractLicenseServer LicenseServerCommand(string command, string param);
  
  [OperationContractAttribute(Action = "http://tempuri.org/IServiceLicenseServer/Command", ReplyAction = "http://tempuri.org/IServiceLicenseServer/CommandResponse")]
  int Command(string cmd, string param, out int resultVersion, out string resultInfo);
}

[GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class ServiceLicenseServerClient : ClientBase<IServiceLicenseServer>, IServiceLicenseServer
{
  public ServiceLicenseServerClient() {
  }
  
  public ServiceLicenseServerClient(string endpointConfigurationName) : 
    base(endpointConfigurationName) {
  }
  
  public ServiceLicenseServerClient(string endpointConfigurationName, string remoteAddress) : 
    base(endpointConfigurationName, remoteAddress) {
  }
  
  public ServiceLicenseServerClient(string endpointConfigurationName, EndpointAddress remoteAddress) : 
    base(endpointConfigurationName, remoteAddress) {
  }
  
  public ServiceLicenseServerClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
    base(binding, remoteAddress) {
  }
  
  public ServiceLibrary.DataContractLicenseServer LicenseServerCommand(string command, string param) {
    return base.Channel.LicenseServerCommand(command, param);
  }
  
  public int Command(string cmd, string param, out int resultVersion, out string resultInfo) {
    return base.Channel.Command(cmd, param, out resultVersion, out resultInfo);
  }
}
