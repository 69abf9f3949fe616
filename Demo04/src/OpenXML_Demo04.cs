/*
 * Converts a Word document into a PowerPoint deck. ExportDocx copies minimal.pptx from the working
 * folder to the output path, loads the docx main part as XML and walks the body's paragraphs,
 * tables and embedded pictures in document order. Title and Heading1 paragraphs, and runs styled
 * Heading1Char, become title slides and set the running title. Numbered paragraphs build up in a
 * pending list that becomes a list slide just before any other slide is made, and once more at the
 * end. Every slide goes through CreateEmptySlide, which adds the part, links a layout by name and
 * appends an sldId; one of the CreateSlide overloads then fills it from an XML template file and
 * patches it. All XML shares one NameTable and namespace manager, and the slide id counter rises
 * by one for each slide.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using System.Xml;
using System.IO;

namespace Demo04
{
    /// <summary>
    /// One pending list item: the paragraph's numbering level (w:ilvl) and its text. The
    /// one-argument constructor leaves the level at 0, and the list slide writes level 0 items with
    /// no a:pPr element.
    /// </summary>
    class listNode
    {
        int _ilvl = 0;
        string _text = "";
        public int ilvl
        {
            get
            {
                return _ilvl;
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
        }


        public listNode(int ilvl, string text)
        {
            _ilvl = ilvl;
            _text = text;
        }
        /// <summary>
        /// Leaves _ilvl at its initializer value 0, so the item is treated as a top-level bullet.
        /// </summary>
        public listNode(string text)
        {
            _text = text;
        }
    }
    /// <summary>
    /// Holds the namespace setup, the template folder and the running slide id for one exporter.
    /// The id counter is not reset between ExportDocx calls, so a second export on the same
    /// instance numbers its slides after the first export's last id.
    /// </summary>
    public class OpenXML_Demo04
    {

        private const string documentRelationshipType =
          "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private const string slideRelationshipType =
          "http://schemas.openxmlformats.org/officeDocument/2006/relationships/slide";
        private const string presentationmlNamespace =
          "http://schemas.openxmlformats.org/presentationml/2006/main";
        private const string wordmlNamespace =
          "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private const string relationshipNamespace =
          "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string drawingNamespace =
          "http://schemas.openxmlformats.org/drawingml/2006/main";
        private const string wordprocessingDrawingNamespace =
          "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        /// <summary>
        /// Registers the w, r, a, p and wp prefixes used by every XPath query in this class, for
        /// both the Word source and the slide XML.
        /// </summary>
        private XmlNamespaceManager nsManager;

        /// <summary>
        /// Every XmlDocument in this class is built on this table, the same one the namespace
        /// manager was created with, so element and attribute names are atomized once and shared
        /// across documents.
        /// </summary>
        NameTable nt = new NameTable();

        // Path to the folder where all the template files used for the 
        // slides are stored.
        private string workingFolder = "";

        // The slideId for the first slide.
        private int newSlideId = 256;


        /// <summary>
        /// workingFolder is joined to template file names by plain string concatenation, so it must
        /// end with a path separator. For example "templates/" + "minimal.pptx" gives
        /// "templates/minimal.pptx", while "templates" would give "templatesminimal.pptx".
        /// </summary>
        public OpenXML_Demo04(string workingFolder)
        {
            nsManager = new XmlNamespaceManager(nt);
            nsManager.AddNamespace("w", wordmlNamespace);
            nsManager.AddNamespace("r", relationshipNamespace);
            nsManager.AddNamespace("a", drawingNamespace);
            nsManager.AddNamespace("p", presentationmlNamespace);
            nsManager.AddNamespace("wp", wordprocessingDrawingNamespace);

            this.workingFolder = workingFolder;
        }

        /// <summary>
        /// Overwrites pptxFile with the minimal template and opens the docx read-only. Two pieces
        /// of state carry across body nodes: title, the most recent heading text, and listNodes,
        /// the numbered items not yet written. Before any picture, table, heading or title slide is
        /// created, the pending list is flushed under the current title, so slides appear in the
        /// same order as their sources in the document.
        /// </summary>
        public void ExportDocx(string docxFile, string pptxFile)
        {
            File.Copy(workingFolder + "minimal.pptx", pptxFile, true);
            using (PresentationDocument pptDoc = PresentationDocument.Open(pptxFile, true))
            {
                using (WordprocessingDocument document = WordprocessingDocument.Open(docxFile, false))
                {
                    XmlDocument xmlDoc = new XmlDocument(nt);
                    // With no resolver, loading the main part does not fetch external entities or
                    // DTDs.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(document.MainDocumentPart.GetStream());
                    // Only direct children of w:body are visited, in document order: paragraphs,
                    // tables and drawings with an embedded picture. Paragraphs inside table cells
                    // are reached only through the table slide.
                    XmlNodeList nodelist = xmlDoc.SelectNodes("//w:body/w:p | //w:body/w:tbl | //w:body/w:drawing[.//a:blip/@r:embed]", nsManager);
                    // Starts empty, so lists, tables or pictures that come before any heading get
                    // slides with an empty title.
                    string title = "";
                    List<listNode> listNodes = new List<listNode>();
                    foreach (XmlNode node in nodelist)
                    {
                        // Reset for each body node. cx and cy stay 0 unless a wp:extent is found,
                        // and within one paragraph a picture without an extent reuses the size of
                        // the previous picture.
                        string ttext = "";
                        int cx = 0, cy=0;
                        switch (node.Name)
                        {
                            case "w:p":
                                XmlNode pStyle = node.SelectSingleNode("w:pPr/w:pStyle", nsManager);
                                if ( pStyle != null)
                                {
                                    switch (pStyle.Attributes["w:val"].Value)
                                    {
                                        // Only direct runs (w:r/w:t) are joined for the title, so
                                        // text inside hyperlinks or other wrappers is left out.
                                        // The slide uses the "Title Slide" layout, while Heading1
                                        // uses "Title and Content".
                                        case "Title":
                                            XmlNodeList textNodes = node.SelectNodes("w:r/w:t", nsManager);
                                            foreach (XmlNode temp in textNodes)
                                            {
                                                ttext += temp.InnerText;
                                            }
                                            // The pending list is flushed under the running
                                            // title before the Title paragraph's text replaces it.
                                            if (listNodes.Count > 0)
                                            {
                                                CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                                listNodes.Clear();
                                            }
                                            title = ttext;

                                            CreateSlide(pptDoc, "Title Slide", ttext);
                                            break;
                                        case "Heading1":
                                            textNodes = node.SelectNodes("w:r/w:t", nsManager);
                                            foreach (XmlNode temp in textNodes)
                                            {
                                                ttext += temp.InnerText;
                                            }
                                            if (listNodes.Count > 0)
                                            {
                                                CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                                listNodes.Clear();
                                            }
                                            title = ttext;
                                            CreateSlide(pptDoc, "Title and Content", ttext);
                                            break;                                        
                                    }
                                }
                                
                                // Cleared so the run scan below starts fresh. A Title or Heading1
                                // paragraph's runs are scanned too, but they only add to ttext
                                // when they are styled Heading1Char.
                                ttext = "";
                                // Adjacent runs styled Heading1Char are joined into one heading,
                                // and the first run with any other style, or with no style, ends
                                // it. For example, runs ["Intro" Heading1Char, "duction"
                                // Heading1Char, "body" plain] give one title slide "Introduction"
                                // when the plain run is reached, and the plain run's own text is
                                // dropped.
                                XmlNodeList runNodes = node.SelectNodes("w:r", nsManager);
                                for (int i = 0; i < runNodes.Count; i++)
                                {
                                    XmlNode runStyle = runNodes[i].SelectSingleNode("w:rPr/w:rStyle", nsManager);
                                    if (runStyle != null)
                                    {
                                        if (runStyle.Attributes["w:val"].Value.Equals("Heading1Char"))
                                        {
                                            XmlNode wt = runNodes[i].SelectSingleNode("w:t", nsManager);
                                            if (wt != null) ttext += wt.InnerText;
                                            
                                        }
                                        else
                                        {
                                            // A heading made only of whitespace is discarded
                                            // without changing the title or flushing the list.
                                            if (!ttext.Trim().Equals(""))
                                            {
                                                if (listNodes.Count > 0)
                                                {
                                                    CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                                    listNodes.Clear();
                                                }
                                                title = ttext;
                                                CreateSlide(pptDoc, "Title and Content", ttext);
                                            }                                        
                                            ttext = "";
                                        }
                                    }
                                    else
                                    {
                                        // An unstyled run ends any heading built so far, in the
                                        // same way as a run with a different style.
                                        if (!ttext.Trim().Equals(""))
                                        {
                                            if (listNodes.Count > 0)
                                            {
                                                CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                                listNodes.Clear();
                                            }
                                            title = ttext;
                                            CreateSlide(pptDoc, "Title and Content", ttext);
                                        }   
                                        ttext = "";
                                    }
                                    // Pictures are checked in every run, so inline images inside a
                                    // paragraph each get their own slide under the current title.
                                    // Drawings with no embedded picture, such as charts, are skipped.
                                    XmlNodeList drawingNodes = runNodes[i].SelectNodes("w:drawing[.//a:blip/@r:embed]", nsManager);
                                    foreach (XmlNode drawingNode in drawingNodes)
                                    {
                                        if (listNodes.Count > 0)
                                        {
                                            CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                            listNodes.Clear();
                                        }
                                        XmlNode blipNode = drawingNode.SelectSingleNode(".//a:blip", nsManager);
                                        // The embed id is a relationship id of the main document
                                        // part, and GetPartById resolves it to the image part.
                                        String relationshipId = blipNode.Attributes["r:embed"].Value;
                                        XmlNode extNode = drawingNode.SelectSingleNode(".//wp:extent", nsManager);
                                        if (extNode != null)
                                        {
                                            // wp:extent is already in EMUs, the same unit as the
                                            // slide's a:ext, so the size is copied with no
                                            // scaling.
                                            cx = System.Convert.ToInt32(extNode.Attributes["cx"].Value);
                                            cy = System.Convert.ToInt32(extNode.Attributes["cy"].Value);
                                        }
                                        OpenXmlPart imageP = document.MainDocumentPart.GetPartById(relationshipId);
                                        // The extension comes from the part URI after its last
                                        // dot, so "/word/media/image1.png" gives "png". A URI with
                                        // no dot gives LastIndexOf -1, so the whole URI is kept
                                        // and the type falls back to Bmp.
                                        string imageExtension = imageP.Uri.ToString();
                                        imageExtension = imageExtension.Substring(imageExtension.LastIndexOf('.') + 1);
                                        // The stream is disposed only after CreateSlide has copied
                                        // it into the new image part with FeedData.
                                        using (Stream imageStream = imageP.GetStream())
                                            CreateSlide(pptDoc, "Title and Content", title, imageStream, cx, cy, ConvertToImagePartType(imageExtension));

                                    }
                                }
                                
                                // Catches a heading whose runs were all Heading1Char, since no
                                // later run came to close it inside the loop.
                                if (!ttext.Trim().Equals(""))
                                {
                                    if (listNodes.Count > 0)
                                    {
                                        CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                        listNodes.Clear();
                                    }
                                    title = ttext;
                                    CreateSlide(pptDoc, "Title and Content", ttext);
                                }   
                                // A paragraph becomes a list item only when it has both w:ilvl and
                                // w:numId. The same paragraph can still have produced a heading
                                // slide above, because the style checks do not stop this step.
                                XmlNode pPRilvl = node.SelectSingleNode("w:pPr/w:numPr/w:ilvl", nsManager);
                                XmlNode pPRnumid = node.SelectSingleNode("w:pPr/w:numPr/w:numId", nsManager);                                
                                if (pPRilvl != null)
                                {
                                    if (pPRnumid != null)
                                    {
                                        string text = "";
                                        // Unlike headings, this uses the descendant path
                                        // .//w:r/w:t, so runs nested in hyperlinks or other
                                        // wrappers are included in the item text.
                                        XmlNodeList listTextNodes = node.SelectNodes(".//w:r/w:t", nsManager);
                                        foreach (XmlNode temp in listTextNodes)
                                        {
                                            text += temp.InnerText;
                                        }
                                        // The level is parsed as written. For example w:val="1"
                                        // gives level 1, which the list slide writes as a:pPr
                                        // lvl="1".
                                        listNode item = new listNode(System.Convert.ToInt32(pPRilvl.Attributes["w:val"].Value), text);
                                        listNodes.Add(item);
                                    }
                                }
                                break;
                            // A table ends the pending list and gets its own slide under the
                            // running title. Only its direct w:tr and w:tc content is read, in the
                            // table overload.
                            case "w:tbl":
                                if (listNodes.Count > 0)
                                {
                                    CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                    listNodes.Clear();
                                }
                                CreateSlide(pptDoc, "Title and Content", title, node);
                                break;
                            // Handles a drawing that is a direct child of the body, in the same
                            // way as the per-run case above.
                            case "w:drawing":
                                if (listNodes.Count > 0)
                                {
                                    CreateSlide(pptDoc, "Title and Content", title, listNodes);
                                    listNodes.Clear();
                                }
                                XmlNode blip = node.SelectSingleNode(".//a:blip", nsManager);
                                String embedId = blip.Attributes["r:embed"].Value;
                                XmlNode extent = node.SelectSingleNode(".//wp:extent", nsManager);
                                if (extent != null)
                                {
                                    cx = System.Convert.ToInt32(extent.Attributes["cx"].Value);
                                    cy = System.Convert.ToInt32(extent.Attributes["cy"].Value);
                                }
                                OpenXmlPart img = document.MainDocumentPart.GetPartById(embedId);
                                string extension = img.Uri.ToString();
                                extension = extension.Substring(extension.LastIndexOf('.')+1);
                                using (Stream imageStream = img.GetStream())
                                    CreateSlide(pptDoc, "Title and Content", title, imageStream, cx, cy, ConvertToImagePartType(extension));
                                
                                break;
                        }
                       
                    }
                    // Items still pending after the last body node would otherwise never be
                    // written.
                    if (listNodes.Count > 0)
                    {
                        CreateSlide(pptDoc, "Title and Content", title, listNodes);
                        listNodes.Clear();
                    }
                }

            }
        }
        /// <summary>
        /// Creates a blank slide part, links it to the first slide master's layout whose p:cSld
        /// name equals slideLayoutName, and appends a p:sldId entry to the presentation's
        /// p:sldIdLst. It returns the part with no content yet; the caller writes the template into
        /// it.
        /// </summary>
        private SlidePart CreateEmptySlide(PresentationDocument pptDoc, string slideLayoutName)
        {
            // Create an empty slide.
            SlidePart slidePart = pptDoc.PresentationPart.AddNewPart<SlidePart>();

            // Get the SlideLayoutParts of the first slide master.
            List<SlideMasterPart> slideMasterParts = new List<SlideMasterPart>();
            // Only the first master's layouts are collected, because the loop breaks after one
            // pass. Layouts under other masters are never matched.
            pptDoc.PresentationPart.GetPartsOfType(slideMasterParts);
            List<SlideLayoutPart> slideLayoutParts = new List<SlideLayoutPart>();
            foreach (SlideMasterPart slideMasterPart in slideMasterParts)
            {
                slideMasterPart.GetPartsOfType(slideLayoutParts);
                break;
            }

            // Look for the slide layout in all the SlideLayoutParts of the
            // first SlideMasterPart. If the name of the layout matches the 
            // desired layout name, set the new slide to that layout.
            XmlDocument tempXmlDoc;
            // Each layout's XML is loaded to read the name attribute of its p:cSld. If no name
            // matches, the slide is left with no layout relationship.
            foreach (SlideLayoutPart slideLayoutPart in slideLayoutParts)
            {
                tempXmlDoc = new XmlDocument(nt);
                using (Stream s = slideLayoutPart.GetStream()) tempXmlDoc.Load(s);
                if (tempXmlDoc.SelectSingleNode(
                  "//p:cSld", nsManager).Attributes["name"].Value == slideLayoutName)
                {
                    // Creates the slide-to-layout relationship. The loop stops at the first match,
                    // so a duplicate layout name resolves to the first one.
                    slidePart.AddPart(slideLayoutPart);
                    break;
                }
            }
            // Add the new slide part to the presentation part.
            pptDoc.PresentationPart.AddPart(slidePart);

            // Link new slide to the presentation part
            XmlDocument presDoc = new XmlDocument(nt);

            using (Stream s = pptDoc.PresentationPart.GetStream()) presDoc.Load(s);
            // The template presentation must already contain p:sldIdLst. The new p:sldId holds the
            // numeric id and the r:id of the presentation-to-slide relationship, and it goes last,
            // so the slide shows after all earlier ones.
            XmlNode sldIdList = presDoc.SelectSingleNode("//p:sldIdLst", nsManager);
            using (XmlWriter xw = sldIdList.CreateNavigator().AppendChild())
            {
                xw.WriteStartElement("p", "sldId", presentationmlNamespace);
                xw.WriteAttributeString("id", newSlideId.ToString());
                xw.WriteAttributeString("r", "id", relationshipNamespace,pptDoc.PresentationPart.GetIdOfPart(slidePart));
                xw.WriteEndElement();
            }
            newSlideId++;
            // Saved after the counter moves on, so the next slide gets id 257, 258 and so on.
            using (Stream s = pptDoc.PresentationPart.GetStream()) presDoc.Save(s);

            return slidePart;
        }

        // This method loads the XML file given by the minimalXmlPath
        // parameter and writes its content to the given part.
        private void writeContentToPart(OpenXmlPart part, string minimalXmlPath)
        {
            // The template is parsed and then written back out as UTF-8 bytes of its InnerXml. New
            // parts start empty, so the part ends up holding the template XML exactly.
            XmlDocument xmlDoc = new XmlDocument(nt);
            xmlDoc.Load(minimalXmlPath);
            using (Stream stream = part.GetStream())
            {
                byte[] byteArray = new UTF8Encoding().GetBytes(xmlDoc.InnerXml);
                stream.Write(byteArray, 0, byteArray.Length);
            }

        }

        // This method creates a new slide with a picture
        // using the PictureSlide.xml template and the specified slide layout.
        // The slide gets the given title and the picture with the given size.
        private void CreateSlide(PresentationDocument pptDoc, string slideLayoutName, string slideTitle, Stream imageStream, int cx, int cy, ImagePartType imagePartType)
        {
            // Steps run in this order: empty slide, image part, template, patch. The image part
            // must exist before the template is patched, because the blip's r:embed needs its
            // relationship id.
            SlidePart newSlidePart = CreateEmptySlide(pptDoc, slideLayoutName);
            
            // Add image part to the slide.
            ImagePart iPart = newSlidePart.AddImagePart(imagePartType);
            iPart.FeedData(imageStream);

            // Write the slide template to the new slide part.
            writeContentToPart(newSlidePart, workingFolder + "PictureSlide.xml");

            XmlDocument tempSlideXmlDoc = new XmlDocument(nt);
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Load(s);

            // Finds the placeholder with type title or ctrTitle. The three ParentNode steps go
            // from p:ph to p:nvPr, then p:nvSpPr, then p:sp, and the first a:t under that shape's
            // p:txBody receives the title, so the template's title shape needs at least one a:t.
            XmlNode titleNode = tempSlideXmlDoc.SelectSingleNode(
               "//p:sp//p:ph[@type='title' or @type='ctrTitle']", nsManager);
            // Set the title of the new slide.
            titleNode.ParentNode.ParentNode.ParentNode.SelectSingleNode(@"p:txBody//a:t", nsManager).InnerText = slideTitle;

            // Sets the first a:ext under a p:spPr/a:xfrm in document order, which in the template
            // is taken to be the picture's size. The values are in EMUs and come straight from the
            // docx extent.
            tempSlideXmlDoc.SelectSingleNode("//p:spPr/a:xfrm/a:ext", nsManager).Attributes["cx"].Value = cx.ToString();
            tempSlideXmlDoc.SelectSingleNode("//p:spPr/a:xfrm/a:ext", nsManager).Attributes["cy"].Value = cy.ToString();
            // Points the first a:blip in the template at the image part just added, by setting its
            // r:embed attribute in the relationships namespace.
            tempSlideXmlDoc.SelectSingleNode("//a:blip", nsManager).Attributes["embed", relationshipNamespace].Value = newSlidePart.GetIdOfPart(iPart);
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Save(s);  
        }


        // This method creates a new slide with a title only
        // using the TextSlide.xml template and the specified slide layout.
        private void CreateSlide(PresentationDocument pptDoc, string slideLayoutName, string slideTitle)
        {
            
            // Same title-patching steps as the other overloads, on TextSlide.xml, with no body
            // content added.
            SlidePart newSlidePart = CreateEmptySlide(pptDoc, slideLayoutName);
            // Write the slide template to the new slide part.
            writeContentToPart(newSlidePart, workingFolder + "TextSlide.xml");

            XmlDocument tempSlideXmlDoc = new XmlDocument(nt);
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Load(s);

            XmlNode titleNode = tempSlideXmlDoc.SelectSingleNode(
               "//p:sp//p:ph[@type='title' or @type='ctrTitle']", nsManager);
            // Set the title of the new slide.
            titleNode.ParentNode.ParentNode.ParentNode.SelectSingleNode(@"p:txBody//a:t", nsManager).InnerText = slideTitle;
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Save(s);

            return;

        }

        // This method creates a new slide with a table
        // using the TableSlide.xml template and the specified slide layout.
        // The table is built from the given word-processing table node.
        private void CreateSlide(PresentationDocument pptDoc, string slideLayoutName, string slideTitle, XmlNode tableNode)
        {
            
            // Builds a DrawingML table from a Word w:tbl: grid columns, then rows and cells
            // appended to the template's a:tbl. The frame width is set to the sum of the column
            // widths.
            SlidePart newSlidePart = CreateEmptySlide(pptDoc, slideLayoutName);
            // Write the slide template to the new slide part.
            writeContentToPart(newSlidePart, workingFolder +"TableSlide.xml");

            XmlDocument tempSlideXmlDoc = new XmlDocument(nt);
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Load(s);

            // Set title
            XmlNode titleNode = tempSlideXmlDoc.SelectSingleNode(
               "//p:sp//p:ph[@type='title' or @type='ctrTitle']", nsManager);
            titleNode.ParentNode.ParentNode.ParentNode.SelectSingleNode(@"p:txBody//a:t", nsManager).InnerText = slideTitle;

            XmlNode tblNode = tempSlideXmlDoc.SelectSingleNode("//a:tbl", nsManager);

            XmlNode tblGridNode = tempSlideXmlDoc.SelectSingleNode("//a:tbl/a:tblGrid", nsManager);
            // w:gridCol widths are in twentieths of a point. Multiplying by 635 gives EMUs (12700
            // per point / 20). For example 1440 × 635 = 914400, one inch.
            XmlNodeList colNodeList = tableNode.SelectNodes("w:tblGrid/w:gridCol",nsManager);
            long totalWidth = 0;
            foreach (XmlNode colNode in colNodeList)
            {
                 
                // Widths are summed in a long, so many wide columns do not overflow the total
                // written to the graphic frame.
                totalWidth+=System.Convert.ToInt64(colNode.Attributes["w:w"].Value) * 635;
                using (XmlWriter xw = tblGridNode.CreateNavigator().AppendChild())
                {
                    xw.WriteStartElement("a", "gridCol", drawingNamespace);
                    xw.WriteAttributeString("w", System.Convert.ToString(System.Convert.ToInt64(colNode.Attributes["w:w"].Value) * 635));
                    xw.WriteEndElement();
                }
            }
            // Only the width is set. The frame height stays whatever TableSlide.xml holds.
            tempSlideXmlDoc.SelectSingleNode("//p:graphicFrame/p:xfrm/a:ext", nsManager).Attributes["cx"].Value = totalWidth.ToString();
            XmlNodeList trNodeList = tableNode.SelectNodes("w:tr", nsManager);
            XmlNodeList tcNodeList;
            XmlNode gridSpanNode;
            int gridSpanVal;
            XmlNodeList tcTextNodeList;
            foreach (XmlNode trNode in trNodeList)
            {
                using (XmlWriter xw = tblNode.CreateNavigator().AppendChild())
                {
                    xw.WriteStartElement("a", "tr", drawingNamespace);
                    // Each row is written with height 0, so the row height is taken from its
                    // content.
                    xw.WriteAttributeString("h", "0");
                    tcNodeList = trNode.SelectNodes("w:tc", nsManager);
                    foreach (XmlNode tcNode in tcNodeList)
                    {
                        xw.WriteStartElement("a", "tc", drawingNamespace);

                        // gridSpanVal is left at span − 1, the number of extra hMerge cells
                        // written after this cell, so each row keeps as many a:tc as the grid has
                        // columns. For example gridSpan 3 gives one cell with gridSpan="3"
                        // followed by two cells with hMerge="1". With no w:gridSpan the value
                        // stays 0 and no extra cells are written.
                        gridSpanNode = tcNode.SelectSingleNode(".//w:gridSpan", nsManager);
                        gridSpanVal = 0;
                        if (gridSpanNode != null)
                        {
                            gridSpanVal = System.Convert.ToInt32(gridSpanNode.Attributes["w:val"].Value);
                            xw.WriteAttributeString("gridSpan", gridSpanVal.ToString());
                            gridSpanVal--;
                        }

                        xw.WriteStartElement("a", "txBody", drawingNamespace);
                        xw.WriteStartElement("a", "bodyPr", drawingNamespace);
                        xw.WriteEndElement();
                        xw.WriteStartElement("a", "lstStyle", drawingNamespace);
                        xw.WriteEndElement();
                        // Each Word paragraph in the cell becomes one a:p with a single run
                        // holding the paragraph's whole InnerText, so run formatting is dropped. A
                        // cell with no w:p gets a txBody with no paragraphs.
                        tcTextNodeList = tcNode.SelectNodes("w:p", nsManager);
                        foreach (XmlNode tcTextNode in tcTextNodeList)
                        {
                            xw.WriteStartElement("a", "p", drawingNamespace);
                            xw.WriteStartElement("a", "r", drawingNamespace);
                            xw.WriteStartElement("a", "rPr", drawingNamespace);
                            xw.WriteAttributeString("lang", "pt-BR");
                            xw.WriteAttributeString("smtClean", "0");
                            xw.WriteEndElement();
                            xw.WriteStartElement("a", "t", drawingNamespace);
                            xw.WriteValue(tcTextNode.InnerText);
                            xw.WriteEndElement();
                            xw.WriteEndElement();
                            xw.WriteStartElement("a", "endParaRPr", drawingNamespace);
                            xw.WriteAttributeString("lang", "en-US");
                            xw.WriteAttributeString("dirty", "0");
                            xw.WriteEndElement();
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();
                        xw.WriteStartElement("a", "tcPr", drawingNamespace);
                        xw.WriteEndElement();
                        xw.WriteEndElement();
                        // Writes the placeholder cells covered by a horizontal span. Each holds
                        // one empty paragraph.
                        for (; gridSpanVal > 0; gridSpanVal--)
                        {
                            xw.WriteStartElement("a", "tc", drawingNamespace);
                            xw.WriteAttributeString("hMerge", "1");
                            xw.WriteStartElement("a", "txBody", drawingNamespace);
                            xw.WriteStartElement("a", "bodyPr", drawingNamespace);
                            xw.WriteEndElement();
                            xw.WriteStartElement("a", "lstStyle", drawingNamespace);
                            xw.WriteEndElement();
                            xw.WriteStartElement("a", "p", drawingNamespace);
                            xw.WriteStartElement("a", "endParaRPr", drawingNamespace);
                            xw.WriteAttributeString("lang", "en-US");
                            xw.WriteAttributeString("dirty", "0");
                            xw.WriteEndElement();
                            xw.WriteEndElement();
                            xw.WriteEndElement();
                            xw.WriteStartElement("a", "tcPr", drawingNamespace);
                            xw.WriteEndElement();
                            xw.WriteEndElement();
                        }
                    }
                    xw.WriteEndElement();
                }
            }
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Save(s); 

            return;

        }


        // This method creates a new slide with a list
        // using the ListSlide.xml template and the specified slide layout.
        // Each list item is written as a paragraph at its indentation level.
        private void CreateSlide(PresentationDocument pptDoc, string slideLayoutName, string slideTitle, List<listNode> listText)
        {
            // Writes one a:p per list item, in list order, into the content placeholder of
            // ListSlide.xml.
            SlidePart newSlidePart = CreateEmptySlide(pptDoc, slideLayoutName);

            // Write the slide template to the new slide part.
            writeContentToPart(newSlidePart, workingFolder + "ListSlide.xml");

            XmlDocument tempSlideXmlDoc = new XmlDocument(nt);
            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Load(s);

            // Set title
            XmlNode titleNode = tempSlideXmlDoc.SelectSingleNode(
               "//p:sp//p:ph[@type='title' or @type='ctrTitle']", nsManager);
            titleNode.ParentNode.ParentNode.ParentNode.SelectSingleNode(@"p:txBody//a:t", nsManager).InnerText = slideTitle;

            // Set list items
            XmlNode placeholderNode = tempSlideXmlDoc.SelectSingleNode("//p:sp/p:nvSpPr/p:cNvPr[@name='Content Placeholder 2']", nsManager);
            XmlNode contentNode = placeholderNode.ParentNode.ParentNode.SelectSingleNode("p:txBody", nsManager);
            foreach (listNode litem in listText)
            {
                // Items are appended after whatever paragraphs the template's txBody already
                // holds.
                using (XmlWriter xw = contentNode.CreateNavigator().AppendChild())
                {
                    xw.WriteStartElement("a", "p", drawingNamespace);
                    // Level 0 items get no a:pPr and use the default first level. Deeper items
                    // carry lvl so the slide indents them.
                    if (litem.ilvl > 0)
                    {
                        xw.WriteStartElement("a", "pPr", drawingNamespace);
                        xw.WriteAttributeString("lvl", litem.ilvl.ToString());
                        xw.WriteEndElement();
                    }
                    xw.WriteStartElement("a", "r", drawingNamespace);
                    xw.WriteStartElement("a", "rPr", drawingNamespace);
                    xw.WriteAttributeString("lang", "en-US");
                    xw.WriteAttributeString("dirty", "0");
                    xw.WriteAttributeString("smtClean", "0");
                    xw.WriteEndElement();
                    xw.WriteStartElement("a", "t", drawingNamespace);
                    xw.WriteValue(litem.Text);
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                }
            }


            using (Stream s = newSlidePart.GetStream()) tempSlideXmlDoc.Save(s);

            return;

        }
        /// <summary>
        /// Maps an image file extension to the SDK's image part type, ignoring case through
        /// ToLower. An extension not listed here, such as "tif" or an empty string, falls back to
        /// Bmp.
        /// </summary>
        private ImagePartType ConvertToImagePartType(string ext)
        {
            switch (ext.ToLower())
            {
                case "bmp":
                    return ImagePartType.Bmp;
                case "emf":
                    return ImagePartType.Emf;
                case "gif":
                    return ImagePartType.Gif;
                case "ico":
                    return ImagePartType.Icon;
                case "jpg":
                    return ImagePartType.Jpeg;
                case "jpeg":
                    return ImagePartType.Jpeg;
                case "pcx":
                    return ImagePartType.Pcx;
                case "png":
                    return ImagePartType.Png;
                case "tiff":
                    return ImagePartType.Tiff;
                case "wmf":
                    return ImagePartType.Wmf;                
                default:
                    return ImagePartType.Bmp;
            }
        }
    }
}
