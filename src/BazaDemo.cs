/*
 * Keeps one process-wide flag in a static class; it starts false and any code may read or change
 * it.
 */
using System;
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
    public static class BazaDemo
    {
        public static Boolean CzyDEMO=false;
    }
}
