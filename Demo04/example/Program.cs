using System;
using System.IO;
using Demo04;

// Turns a Word document into a PowerPoint deck, built from the templates copied beside this program.
if (args.Length != 2)
{
    Console.WriteLine("usage: dotnet run --project Demo04/example -- input.docx output.pptx");
    return 1;
}
string templates = Path.Combine(AppContext.BaseDirectory, "templates") + Path.DirectorySeparatorChar;
string output = Path.GetFullPath(args[1]);
new OpenXML_Demo04(templates).ExportDocx(args[0], output);
Console.WriteLine(output);
return 0;
