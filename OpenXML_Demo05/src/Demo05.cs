using System;
using System.Collections.Generic;
using System.IO;

//package to process Open XML OPC Packages
using System.IO.Packaging;

using System.Xml;
namespace OpenXML_Demo05
{
    public class Demo05
    {
        /// <summary>
        /// Get the document, presentataion or spreadsheet along with its name and 
        /// size from the package.
        /// </summary>
        /// <param name="pkg">Targeted Open XML SDK package</param>
        /// <param name="type">Type of targeted part</param>
        /// <returns>Targeted package part</returns>
        public static PackagePart _getPartByType(Package pkg, string type)
        {
            PackagePart part = null;
            // Only the first relationship of the given type is used. Null is returned when the
            // package has none.
            foreach (PackageRelationship relation in pkg.GetRelationshipsByType(type))
            {
                // Package-level relationships are relative to the package root, so the target is
                // resolved against "/". The part must exist, or GetPart throws.
                Uri uri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative),
                    relation.TargetUri);
                part = pkg.GetPart(uri);
                break;
            }
            return part;
        }
        /// <summary>
        /// Get the internal document part for a given type from the package 
        /// part by the name (i.e. get the image from the Word doc, which is out 
        /// own custom part within the document actual package.
        /// </summary>
        /// <param name="pkg">package to be explored</param>
        /// <param name="type">file extension types</param>
        /// <param name="part">full file path and name</param>
        /// <returns>file that will be returned</returns>
        public static PackagePart _getPartByType(Package pkg, string type, PackagePart part)
        {
            PackagePart returnPart = null;
            // Same as the package-level overload, this takes the first match only and returns null
            // when nothing matches. External targets, such as web links, are skipped.
            foreach (PackageRelationship relationship in part.GetRelationshipsByType(type))
            {
                // Relationships on a part hold targets relative to that part's folder, so they are
                // resolved against the source part rather than the package root.
                Uri uri = _getAbsoluteUri(relationship);
                if (uri == null) continue;
                returnPart = pkg.GetPart(uri);
                break;
            }
            return returnPart;
        }
        /// <summary>
        /// Retrieves part from package part for docx files into xml form.
        /// </summary>
        /// <param name="part">incoming file part</param>
        /// <param name="propertyName">name of core property</param>
        /// <returns></returns>
        public static string _retrieveCoreProperty(PackagePart part, string propertyName)
        {
            NameTable nt = new NameTable();
            XmlNamespaceManager nsManager = new XmlNamespaceManager(nt);
            nsManager.AddNamespace("cp",
                "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
            nsManager.AddNamespace("dc",
                "http://purl.org/dc/elements/1.1/");
            nsManager.AddNamespace("dcterms",
                "http://purl.org/dc/terms/");

            XmlDocument xmlDoc = new XmlDocument(nt);
            // With no resolver, external DTDs and entities referenced by the part are not fetched
            // during Load.
            xmlDoc.XmlResolver = null;
            using (Stream s = part.GetStream()) xmlDoc.Load(s);
            // The property name goes into the XPath unprefixed, so callers must supply the
            // namespace prefix themselves, such as "dc:title". An unprefixed name matches nothing
            // and yields an empty string.
            string selectString = string.Format(
                "//cp:coreProperties/{0}", propertyName);
            string returnValue = string.Empty;
            XmlNode selectedNode = xmlDoc.SelectSingleNode(selectString, nsManager);
            if (selectedNode != null)
            {
                returnValue = selectedNode.InnerText;
            }
            return returnValue;
        }
        /// <summary>
        /// Retrieves the extended properties from the Office Open XML file
        /// </summary>
        /// <param name="part">target file</param>
        /// <param name="propertyName">property that needs to be located</param>
        /// <returns>property that was returned</returns>
        public static string _retrieveExtendedProperty(PackagePart part, string propertyName)
        {
            // A null part, for example when the package has no extended-properties part, yields an
            // empty string instead of an exception.
            if (part != null)
            {
                NameTable nt = new NameTable();
                XmlNamespaceManager nsManager = new XmlNamespaceManager(nt);
                nsManager.AddNamespace("d",
                    "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties");

                XmlDocument xmlDoc = new XmlDocument(nt);
                xmlDoc.XmlResolver = null;
                using (Stream s = part.GetStream()) xmlDoc.Load(s);
                // The "d:" prefix is added here, so callers pass only the local name, such as
                // "Application".
                string selectString = string.Format(
                    "//d:Properties/d:{0}", propertyName);
                string returnValue = "";
                XmlNode selectedNode = xmlDoc.SelectSingleNode(selectString, nsManager);
                if (selectedNode != null)
                {
                    returnValue = selectedNode.InnerText;
                }
                return returnValue;
            }
            return "";
        }
        /// <summary>
        /// Gets the files that exist within the directory
        /// </summary>
        /// <param name="dir">Directory of files</param>
        /// <param name="docx">Will return Word documents</param>
        /// <param name="pptx">Will return Power Point documents</param>
        /// <param name="xlsx">Will return Excell documents</param>
        /// <param name="subfolder">True to also search subfolders, false if not</param>
        /// <returns></returns>
        public static List<FileInfo> _getFiles(
            DirectoryInfo dir, bool docx, bool pptx, bool xlsx, bool subfolder)
        {
            List<FileInfo> fileList = new List<FileInfo>();
            // Subfolders are gathered first, so files from deeper folders come before the current
            // folder's own files in the result.
            if (subfolder)
            {
                foreach (DirectoryInfo subDir in dir.GetDirectories())
                {
                    foreach (FileInfo file in _getFiles(subDir, docx, pptx, xlsx, subfolder))
                    {
                        fileList.Add(file);
                    }
                }
            }
            foreach (FileInfo file in dir.GetFiles())
            {
                // The extension check ignores case, so ".DOCX" counts too. Each flag independently
                // includes its file type.
                if (file.Extension.ToLower().Equals(".docx") && docx) 
                    fileList.Add(file);
                if (file.Extension.ToLower().Equals(".pptx") && pptx)
                    fileList.Add(file);
                if (file.Extension.ToLower().Equals(".xlsx") && xlsx)
                    fileList.Add(file);
            }
            return fileList;
        }
        /// <summary>
        /// Calculates the absolute path by the relation given to return for 
        /// file processing.
        /// </summary>
        /// <param name="relation">incoming relation of internal part</param>
        /// <returns>path of internal part</returns>
        private static Uri _getAbsoluteUri(PackageRelationship relation) 
        {
            string targetUri = relation.TargetUri.ToString();
            // The source folder is the source part's URI up to but not including its last "/". For
            // a source of "/word/document.xml" this gives "/word".
            string sourceUri =
                relation.SourceUri.ToString().Substring(0, 
                relation.SourceUri.ToString().LastIndexOf("/"));

            if (relation.TargetMode == TargetMode.External) 
            { return null; } 
            // A target starting with "/" is already a path from the package root.
            if (targetUri.StartsWith("/"))
            { return new Uri(targetUri, UriKind.Relative); }
            string fileName = targetUri.Substring(targetUri.LastIndexOf("/") + 1);

            string partPath = targetUri.Substring(0, targetUri.LastIndexOf("/") + 1);

            // Each leading "../" strips one folder from the source folder. For example, source
            // "/word/document.xml" with target "../media/img.png" gives source folder "/word",
            // which is trimmed to "", and the result is "/media/img.png".
            while (partPath.StartsWith("../")) 
            { 
                sourceUri = sourceUri.Substring(0, sourceUri.LastIndexOf("/"));

                partPath = partPath.Substring(3); 
            } 
            return new
                Uri(sourceUri + "/" + partPath + fileName, UriKind.Relative);
        }
    }
}
