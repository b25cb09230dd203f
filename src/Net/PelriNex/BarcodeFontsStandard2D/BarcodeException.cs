/*
 * Holds a numeric barcode error code and an optional message, each read back through its own
 * getter.
 */
using System;

namespace Net.PelriNex.BarcodeFontsStandard2D
{
    public class BarcodeException : Exception
    {
        private int m_errorCode;
        private string m_message;

        public BarcodeException()
        {
            m_errorCode = 999; //unknown barcode error
        }

        public BarcodeException(int errorCode)
        {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Only the message is set here, so GetErrorCode returns 0, not the 999 of the
        /// parameterless constructor.
        /// </summary>
        public BarcodeException(string message)
        {
            m_message = message;
        }

        public BarcodeException(string message, int errorCode)
        {
            m_errorCode = errorCode;
            m_message = message;
        }

        public int GetErrorCode()
        {
            return m_errorCode;
        }

        /// <summary>
        /// Returns the private field, which no constructor passes on to the Exception base.
        /// </summary>
        public string GetMessage()
        {
            return m_message;
        }
    }
}
