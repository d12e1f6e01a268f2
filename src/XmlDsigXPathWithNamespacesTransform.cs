using System;
using System.Collections.Generic;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Security.Cryptography.Xml
{
    /// <summary>
    /// Transformata XPath (filtr XMLDSig), której wyrażenie może używać prefiksów z additionalNamespaces
    /// podczas podpisywania i sprawdzania. Do elementu XPath zapisywane są tylko explicitNamespaces.
    /// </summary>
    public sealed class XmlDsigXPathWithNamespacesTransform : XmlDsigXPathTransform
    {
        private readonly XmlDocument xpathZapisywany = new XmlDocument();

        public XmlDsigXPathWithNamespacesTransform(string xpath, IDictionary<string, string> explicitNamespaces, IDictionary<string, string> additionalNamespaces)
        {
            XmlElement xpathElement = xpathZapisywany.CreateElement("XPath", SignedXml.XmlDsigNamespaceUrl);
            xpathElement.InnerText = xpath;
            if (explicitNamespaces != null)
                foreach (KeyValuePair<string, string> ns in explicitNamespaces)
                    xpathElement.SetAttribute("xmlns:" + ns.Key, ns.Value);
            xpathZapisywany.AppendChild(xpathElement);

            // Do obliczeń: te same przestrzenie nazw plus dodatkowe (prefiksy jawne mają pierwszeństwo).
            XmlDocument doObliczen = (XmlDocument)xpathZapisywany.CloneNode(true);
            if (additionalNamespaces != null)
                foreach (KeyValuePair<string, string> ns in additionalNamespaces)
                    if (!doObliczen.DocumentElement.HasAttribute("xmlns:" + ns.Key))
                        doObliczen.DocumentElement.SetAttribute("xmlns:" + ns.Key, ns.Value);
            base.LoadInnerXml(doObliczen.ChildNodes);
        }

        protected override XmlNodeList GetInnerXml()
        {
            return xpathZapisywany.ChildNodes;
        }
    }
}
