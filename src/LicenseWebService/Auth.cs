namespace JPK.LicenseWebService
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "Auth", Namespace = "http://tempuri.org/")]
    public partial class Auth { }

    [System.Runtime.Serialization.DataContractAttribute(Name = "LicecnceValidationResponse", Namespace = "http://tempuri.org/")]
    public partial class LicecnceValidationResponse { }
}
