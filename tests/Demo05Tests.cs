/*
 * Checks Demo05's folder filter, relationship lookup and property readers. Each test uses a
 * temporary folder or an in-memory package built with System.IO.Packaging, so no real Office file
 * is needed.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using OpenXML_Demo05;
using Xunit;

public class Demo05Tests
{
    const string ImageType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
    const string MainType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

    /// <summary>
    /// Every part gets the generic XML content type; disposing the writer flushes the text into the
    /// part before it is returned.
    /// </summary>
    static PackagePart AddXml(Package pkg, string uri, string xml)
    {
        PackagePart part = pkg.CreatePart(new Uri(uri, UriKind.Relative), "application/xml");
        using (StreamWriter writer = new StreamWriter(part.GetStream())) writer.Write(xml);
        return part;
    }

    [Fact]
    public void GetFilesFiltersByFlagsIgnoringCaseAndListsSubfoldersFirst()
    {
        DirectoryInfo dir = Directory.CreateTempSubdirectory();
        // The names cover an upper-case extension, a non-Office file and a file in a subfolder.
        foreach (string name in new[] { "a.docx", "b.PPTX", "c.xlsx", "d.txt", "sub/e.docx" })
        {
            // Only "sub/e.docx" needs a new folder; for the other names this is the temp folder
            // itself, which already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir.FullName, name)));
            File.WriteAllText(Path.Combine(dir.FullName, name), "");
        }

        // The first flag alone admits only .docx files, and the subfolder is not searched.
        Assert.Equal(new[] { "a.docx" }, Demo05._getFiles(dir, true, false, false, false).Select(f => f.Name));
        // Sorted because the order of files within a folder is not asserted.
        Assert.Equal(new[] { "b.PPTX", "c.xlsx" }, Demo05._getFiles(dir, false, true, true, false).Select(f => f.Name).OrderBy(n => n));
        // With the last flag set, the subfolder's file comes before the top-level one.
        Assert.Equal(new[] { "e.docx", "a.docx" }, Demo05._getFiles(dir, true, false, false, true).Select(f => f.Name));
    }

    [Fact]
    public void GetPartByTypeFollowsPackageAndPartRelationships()
    {
        using Package pkg = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
        PackagePart slide = AddXml(pkg, "/ppt/slides/slide1.xml", "<sld/>");
        PackagePart image = pkg.CreatePart(new Uri("/ppt/media/image1.png", UriKind.Relative), "image/png");
        // This package relationship is what makes the slide count as the main part.
        pkg.CreateRelationship(slide.Uri, TargetMode.Internal, MainType);
        // A web-linked image comes first and is passed over for the image inside the package.
        slide.CreateRelationship(new Uri("https://example.org/image1.png"), TargetMode.External, ImageType);
        // The relative target resolves against /ppt/slides/, giving /ppt/media/image1.png.
        slide.CreateRelationship(new Uri("../media/image1.png", UriKind.Relative), TargetMode.Internal, ImageType);

        Assert.Same(slide, Demo05._getPartByType(pkg, MainType));
        // Null, because the package itself has no image relationship; only the slide has one.
        Assert.Null(Demo05._getPartByType(pkg, ImageType));
        Assert.Same(image, Demo05._getPartByType(pkg, ImageType, slide));
        // Null, because the slide has no officeDocument relationship of its own.
        Assert.Null(Demo05._getPartByType(pkg, MainType, slide));
    }

    [Fact]
    public void PropertiesAreReadByPrefixedCoreNameAndPlainExtendedName()
    {
        // The stream outlives the first package so that the parts saved on its disposal can be
        // reopened below.
        MemoryStream stream = new MemoryStream();
        using (Package written = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite))
        {
            AddXml(written, "/docProps/core.xml",
                "<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\""
                + " xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:title>Quarterly</dc:title></cp:coreProperties>");
            AddXml(written, "/docProps/app.xml",
                "<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties\">"
                + "<Application>Writer</Application></Properties>");
        }
        // The package is read as the example opens it: read-only.
        using Package pkg = Package.Open(stream, FileMode.Open, FileAccess.Read);
        PackagePart core = pkg.GetPart(new Uri("/docProps/core.xml", UriKind.Relative));
        PackagePart app = pkg.GetPart(new Uri("/docProps/app.xml", UriKind.Relative));

        Assert.Equal("Quarterly", Demo05._retrieveCoreProperty(core, "dc:title"));
        // An unprefixed core name finds nothing and returns "", not null.
        Assert.Equal("", Demo05._retrieveCoreProperty(core, "title"));
        Assert.Equal("Writer", Demo05._retrieveExtendedProperty(app, "Application"));
        // A missing extended part yields "", which the example relies on when a package has no app
        // properties.
        Assert.Equal("", Demo05._retrieveExtendedProperty(null, "Application"));
    }
}
