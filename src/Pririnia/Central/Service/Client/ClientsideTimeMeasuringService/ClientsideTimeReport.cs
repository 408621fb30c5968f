namespace Pririnia.Central.Service.Client.ClientsideTimeMeasuringService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientsideTimeReport", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.Central.Service.Client")]
    public partial class ClientsideTimeReport {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientsideSpeedTestReport", Namespace="http://schemas.datacontract.org/2004/07/Pririnia.Central.Service.Client")]
    public partial class ClientsideSpeedTestReport {
    }
}
