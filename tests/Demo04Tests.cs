/*
 * Builds a small Word file by hand and exports it with OpenXML_Demo04 using the templates copied
 * into the build output. It then reads the deck back to check slide titles, layouts, list levels,
 * table geometry, the picture and schema validity. The file holds a title, headings, a numbered
 * list around a chart, a table with a merged cell, a picture, and a paragraph whose runs carry a
 * heading character style.
 */
using System;
using System.IO;
using System.Linq;
using Demo04;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

public class Demo04Tests
{
    /// <summary>
    /// Base64 image bytes fed into the document's image part; the test checks only that part's
    /// content type, never the bytes.
    /// </summary>
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

    /// <summary>
    /// The text goes into the XML without escaping, so callers pass only plain text.
    /// </summary>
    static string Para(string style, string text) =>
        $"<w:p><w:pPr><w:pStyle w:val=\"{style}\"/></w:pPr><w:r><w:t>{text}</w:t></w:r></w:p>";

    /// <summary>
    /// Every item shares numbering id 1, and ilvl alone sets the nesting depth.
    /// </summary>
    static string Item(int level, string text) =>
        $"<w:p><w:pPr><w:numPr><w:ilvl w:val=\"{level}\"/><w:numId w:val=\"1\"/></w:numPr></w:pPr><w:r><w:t>{text}</w:t></w:r></w:p>";

    /// <summary>
    /// props lands inside tcPr, which is how the merged cell gets its gridSpan.
    /// </summary>
    static string Cell(string text, string props = "") => $"<w:tc><w:tcPr>{props}</w:tcPr><w:p><w:r><w:t>{text}</w:t></w:r></w:p></w:tc>";

    /// <summary>
    /// The main part's XML is written as a raw string, and the image part must exist before the
    /// body is built so that GetIdOfPart can supply the r:embed id.
    /// </summary>
    static void WriteDocx(string path)
    {
        using WordprocessingDocument doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
        MainDocumentPart main = doc.AddMainDocumentPart();
        ImagePart image = main.AddImagePart(ImagePartType.Png);
        image.FeedData(new MemoryStream(Convert.FromBase64String(Png)));
        // A drawing with no picture, such as a chart, stands inside the list and makes no slide.
        string chart = "<w:p><w:r><w:drawing><wp:inline><wp:extent cx=\"914400\" cy=\"457200\"/><a:graphic>"
            + "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/chart\"/></a:graphic></wp:inline></w:drawing></w:r></w:p>";
        // Expected slides in order: Report, Section One, the First/Second list under Section One,
        // Tables, the table, the picture, the styled "Closing words" paragraph, and the Last list,
        // for eight in all.
        string body = Para("Title", "Report") + Para("Heading1", "Section One") + Item(0, "First") + chart + Item(1, "Second")
            + Para("Heading1", "Tables")
            + "<w:tbl><w:tblGrid><w:gridCol w:w=\"1440\"/><w:gridCol w:w=\"2880\"/></w:tblGrid>"
            + "<w:tr>" + Cell("Merged", "<w:gridSpan w:val=\"2\"/>") + "</w:tr><w:tr>" + Cell("A") + Cell("B") + "</w:tr></w:tbl>"
            + "<w:p><w:r><w:drawing><wp:inline><wp:extent cx=\"914400\" cy=\"457200\"/><wp:docPr id=\"1\" name=\"Picture 1\"/>"
            + "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic><pic:nvPicPr>"
            + "<pic:cNvPr id=\"1\" name=\"dot.png\"/><pic:cNvPicPr/></pic:nvPicPr><pic:blipFill><a:blip r:embed=\"" + main.GetIdOfPart(image)
            + "\"/></pic:blipFill><pic:spPr/></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing></w:r></w:p>"
            + "<w:p><w:r><w:rPr><w:rStyle w:val=\"Heading1Char\"/></w:rPr><w:t xml:space=\"preserve\">Closing </w:t></w:r>"
            + "<w:r><w:rPr><w:rStyle w:val=\"Heading1Char\"/></w:rPr><w:t>words</w:t></w:r><w:r><w:t>plain</w:t></w:r></w:p>"
            + Item(0, "Last");
        using StreamWriter writer = new StreamWriter(main.GetStream());
        // Each prefix used in the body is declared on the root element, so the body fragments
        // parse without declarations of their own.
        writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\""
            + " xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\""
            + " xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\""
            + " xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\""
            + " xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><w:body>" + body + "</w:body></w:document>");
    }

    [Fact]
    public void ExportDocxMakesASlideForEachHeadingListTableAndPicture()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string docx = Path.Combine(dir, "in.docx"), pptx = Path.Combine(dir, "out.pptx");
        WriteDocx(docx);

        // The trailing separator matches how the example program passes the templates folder.
        new OpenXML_Demo04(Path.Combine(AppContext.BaseDirectory, "templates") + Path.DirectorySeparatorChar).ExportDocx(docx, pptx);

        using PresentationDocument deck = PresentationDocument.Open(pptx, false);
        // Slides are taken in SlideIdList order, so array indexes follow presentation order rather
        // than part order.
        SlidePart[] slides = deck.PresentationPart.Presentation.SlideIdList.Elements<P.SlideId>()
            .Select(id => (SlidePart)deck.PresentationPart.GetPartById(id.RelationshipId)).ToArray();
        // A list keeps the heading it came under, even when the next heading closes it.
        Assert.Equal(new[] { "Report", "Section One", "Section One", "Tables", "Tables", "Tables", "Closing words", "Closing words" },
            slides.Select(s => s.Slide.Descendants<P.Shape>().First().TextBody.InnerText));
        // Distinct keeps first-seen order, so the first slide uses the title layout and every
        // other slide uses the content layout.
        Assert.Equal(new[] { "Title Slide", "Title and Content" },
            slides.Select(s => s.SlideLayoutPart.SlideLayout.CommonSlideData.Name.Value).Distinct());

        // The list is on slide 2; its first shape holds the title, and the second holds the items.
        A.Paragraph[] items = slides[2].Slide.Descendants<P.Shape>().ElementAt(1).TextBody.Elements<A.Paragraph>().ToArray();
        Assert.Equal(new[] { "First", "Second" }, items.Select(p => p.InnerText));
        // A top-level item carries no level, while the nested item gets level 1.
        Assert.Equal(new int?[] { null, 1 }, items.Select(p => p.ParagraphProperties?.Level?.Value));
        Assert.Equal("Last", slides[7].Slide.Descendants<P.Shape>().ElementAt(1).TextBody.InnerText);

        A.Table table = slides[4].Slide.Descendants<A.Table>().Single();
        // Word widths are in twips and are converted to EMU at 635 per twip: 1440 becomes 914400
        // and 2880 becomes 1828800.
        Assert.Equal(new long[] { 914400, 1828800 }, table.TableGrid.Elements<A.GridColumn>().Select(c => c.Width.Value));
        // The frame width is the sum of the columns: 914400 + 1828800 = 2743200.
        Assert.Equal(2743200, slides[4].Slide.Descendants<P.GraphicFrame>().Single().Transform.Extents.Cx.Value);
        A.TableCell[] merged = table.Elements<A.TableRow>().First().Elements<A.TableCell>().ToArray();
        // The spanning cell keeps gridSpan 2, and the covered column still gets a cell, marked
        // with hMerge.
        Assert.Equal(("Merged", 2, true), (merged[0].InnerText, merged[0].GridSpan.Value, merged[1].HorizontalMerge.Value));
        Assert.Equal(new[] { "A", "B" }, table.Elements<A.TableRow>().Last().Elements<A.TableCell>().Select(c => c.InnerText));

        P.Picture picture = slides[5].Slide.Descendants<P.Picture>().Single();
        Assert.Equal("image/png", slides[5].GetPartById(picture.BlipFill.Blip.Embed).ContentType);
        // The picture size is copied straight from wp:extent, 914400 by 457200 EMU.
        Assert.Equal((914400L, 457200L), (picture.ShapeProperties.Transform2D.Extents.Cx.Value, picture.ShapeProperties.Transform2D.Extents.Cy.Value));

        // An empty result means the generated deck has no schema errors.
        Assert.Empty(new OpenXmlValidator().Validate(deck));
    }
}
