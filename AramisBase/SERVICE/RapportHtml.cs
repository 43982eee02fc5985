/*
 * Writes a DataSet as an HTML file: the data is serialized to XML in memory, then transformed by
 * the installed stylesheet with the caller's parameters into the target file, whose folder is
 * created if missing.
 */
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Rapports HTML des contrôles, mis en forme par la feuille IHM/SyntheseErreur.xslt installée avec le logiciel (dossier Etat.CheminApplication).
    /// </summary>
    internal static class RapportHtml
    {
        public static void Generer(DataSet donnees, string fichierHtml, XsltArgumentList parametres)
        {
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(Path.Combine(Etat.CheminApplication, "IHM", "SyntheseErreur.xslt"));

            MemoryStream xml = new MemoryStream();
            donnees.WriteXml(xml);
            // Rewinds the stream after WriteXml; otherwise the XPathDocument would start reading
            // at the end and see no data.
            xml.Position = 0;

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fichierHtml)));
            // The stylesheet's OutputSettings carry its declared output method and encoding into
            // the written file.
            using (XmlWriter html = XmlWriter.Create(fichierHtml, xslt.OutputSettings))
            {
                xslt.Transform(new XPathDocument(xml), parametres, html);
            }
        }
    }
}
