/*
 * Gives COM clients PDF417 encoding that returns the encoded string, or an empty string when
 * encoding throws or LengthExceeded reports 1.
 */
using System;
using System.Runtime.InteropServices;

using Net.PelriNex.BarcodeFontsStandard2D;
using PelriNex.BarcodeFonts2D;

namespace Net.PelriNex
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(PDF417COM_Events))]
    [Guid("7444CF44-564C-4DE9-B3B6-8B769B7C2549")]
    [ComVisible(true)]
    [ProgId("Net.PelriNex.PDF417COMLibrary")]
    public class PDF417COMLibrary : PDF417COMLibraryInterface
    {
        public String Encode_PDF417(String csInputMessage, int cols, int errorLevel, int truncate){
		String result = "";
		try{
			PDF417 pdf417 = new PDF417(csInputMessage, cols, errorLevel, truncate);
			result = pdf417.Encode();
			// Here the encoded text is thrown away, so the caller gets the same empty string as on
			// an exception and cannot tell the two cases apart.
			if(pdf417.LengthExceeded()==1) result = "";
		}catch(Exception){
			result = "";
		}	
		return result;
        }
    }

    public class PDF417COMLibraryX{

    }
}
