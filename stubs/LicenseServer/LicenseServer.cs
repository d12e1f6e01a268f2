// Stand-in for the licence-server client (LicenseServerConnector / LicenseServerModels): the members the program
// calls. There is no licence server here, so it always refuses: every claim check answers false or 0, and
// GetLicenseData and UpdateLicense throw an InvalidOperationException saying so. No key and no bypass.
using System;
using LicenseServerModels.ViewModels;

namespace LicenseServerConnector.Configuration { internal class NamespaceMarker { } }

namespace LicenseServerConnector.Services
{
    public class LicenseConnectorService
    {
        LicenseFilterViewModel filter;

        public LicenseConnectorService(string path, LicenseFilterViewModel filter) { this.filter = filter; }

        public void SetLicenseFilter(LicenseFilterViewModel filter) { this.filter = filter; }

        public bool CheckProductClaim(string product, string version) => false;

        public long CheckFunctionNumberClaim(string function) => 0;

        public bool CheckModuleClaim(string module) => false;

        public void UpdateLicense() => throw Refused();

        public LicenseDataViewModel GetLicenseData() => throw Refused();

        Exception Refused() => new InvalidOperationException("Serwer licencji odmówił: brak ważnej licencji"
            + (string.IsNullOrEmpty(filter?.NIP) ? "" : " dla NIP " + filter.NIP) + " (the licence server refused).");
    }
}

namespace LicenseServerModels.ViewModels
{
    public class LicenseFilterViewModel
    {
        public Guid LicenseKey { get; set; }
        public string NIP { get; set; }
        public string DatabaseName { get; set; }
        public string SpecialField { get; set; }
    }

    public class LicenseDataViewModel
    {
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
    }
}
