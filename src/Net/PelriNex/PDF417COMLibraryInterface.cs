using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Net.PelriNex
{
    /// This interface contains the methods for the PDF417 Com object.
    /// Note that the Com interface and class names and GUID must not
    /// be changed from where they are now.
    [Guid("CAC62DB2-0092-4147-9E9F-F50C1F70D3C5"), 
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface PDF417COMLibraryInterface
	{
		/// <summary>
		/// DispId 1 is the dispatch number late-bound callers such as macros use, so changing it
		/// breaks existing callers.
		/// </summary>
		[DispId(1)]
		string Encode_PDF417(string csInputMessage, int cols, int errorLevel, int truncate);
	}

    /// Event interface named by ComSourceInterfaces on PDF417COMLibrary; the class raises no events.
    [Guid("5290C611-1C8C-4249-B495-B2D558457E4E"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface PDF417COM_Events
	{
	}
}
