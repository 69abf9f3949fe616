/*
 * Walks the given folder and its subfolders for files of all four kinds the flags allow, opens
 * each one read-only as a package, and prints one line per file. Package-level relationships lead
 * to the main, core and extended-properties parts. The image is looked up among the main part's
 * own relationships.
 */
using System;
using System.IO;
using System.IO.Packaging;
using OpenXML_Demo05;

// Lists the Office files of a folder and its subfolders with their main part, title, application
// and first image.
if (args.Length != 1)
{
    Console.WriteLine("usage: dotnet run --project OpenXML_Demo05/example -- FOLDER");
    return 1;
}
// Relationship types are built by appending a short suffix to this shared prefix, such as
// "officeDocument" or "image".
const string officeRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
const string coreRelationship = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
foreach (FileInfo file in Demo05._getFiles(new DirectoryInfo(args[0]), true, true, true, true))
{
    using Package pkg = Package.Open(file.FullName, FileMode.Open, FileAccess.Read);
    PackagePart main = Demo05._getPartByType(pkg, officeRelationships + "officeDocument");
    PackagePart core = Demo05._getPartByType(pkg, coreRelationship);
    PackagePart extended = Demo05._getPartByType(pkg, officeRelationships + "extended-properties");
    // Passing main makes the lookup follow the main part's relationships; a package-level image
    // lookup would return null, as the tests show.
    PackagePart image = Demo05._getPartByType(pkg, officeRelationships + "image", main);
    // A package without a core part gets an empty title; the name keeps its "dc:" prefix because
    // the unprefixed name reads as "".
    string title = core == null ? "" : Demo05._retrieveCoreProperty(core, "dc:title");
    Console.WriteLine($"{file.Name} ({file.Length} bytes): main {main.Uri}, title \"{title}\", "
        + $"application \"{Demo05._retrieveExtendedProperty(extended, "Application")}\", image {image?.Uri}");
}
return 0;
