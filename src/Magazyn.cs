/*
 * Keeps one static string shared across the whole process; it stays null until some code assigns
 * it.
 */
using System.Security.Cryptography;
using System.Windows.Forms;
using LicenseServerConnector;
using LicenseServerModels;
using System.Net.Http;
using JPK.LicenseWebService;
using JPK.LicenseWebServiceHTTPS;
using Newtonsoft.Json;
using System.Management;

namespace JPK
{
    public static class Magazyn
    {
        public static string _Magazyn;
    }
}
