namespace JPK.LicenseWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicenseWebService.ILicenceWebService")]
    public interface ILicenceWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenceWebService/GetLicenceValidDate", ReplyAction="http://tempuri.org/ILicenceWebService/GetLicenceValidDateResponse")]
        JPK.LicenseWebService.LicecnceValidationResponse GetLicenceValidDate(JPK.LicenseWebService.Auth auth, string nip, string appCode, string clientCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicenceWebService/GetLicenceValidDate", ReplyAction="http://tempuri.org/ILicenceWebService/GetLicenceValidDateResponse")]
        System.Threading.Tasks.Task<JPK.LicenseWebService.LicecnceValidationResponse> GetLicenceValidDateAsync(JPK.LicenseWebService.Auth auth, string nip, string appCode, string clientCode);
    }
}
