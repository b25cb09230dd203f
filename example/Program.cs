// Stands in for the host, a COM client such as a macro that creates
// "Net.PelriNex.PDF417COMLibrary": there is no COM here, so this creates the class, calls
// Encode_PDF417 through its COM interface and prints the barcode-font text that comes back.
// Usage: example <message> <columns> <error level> <truncate>
using System;
using Net.PelriNex;

PDF417COMLibraryInterface library = new PDF417COMLibrary();
Console.Write(library.Encode_PDF417(args[0], int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3])));
