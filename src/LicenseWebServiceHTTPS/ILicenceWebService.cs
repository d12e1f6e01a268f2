namespace JPK.LicenseWebServiceHTTPS {
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicenseWebServiceHTTPS.ILicenceWebService")]
    public interface ILicenceWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenceWebService/GetLicenceValidDate", ReplyAction="http://tempuri.org/ILicenceWebService/GetLicenceValidDateResponse")]
        LicecnceValidationResponse GetLicenceValidDate(Auth auth, string nip, string appCode, string clientCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenceWebService/GetLicenceValidDate", ReplyAction="http://tempuri.org/ILicenceWebService/GetLicenceValidDateResponse")]
        System.Threading.Tasks.Task<LicecnceValidationResponse> GetLicenceValidDateAsync(Auth auth, string nip, string appCode, string clientCode);
    }
}
