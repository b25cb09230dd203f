using System;

namespace Net.PelriNex.BarcodeFontsStandard2D {
    /// <summary>
    /// The message passed to these constructors is not handed to the base Exception, so Message
    /// keeps the default text; callers read GetMessage instead.
    /// </summary>
    public class BarcodeException : System.Exception {

        private int m_errorCode;
        private string m_message;

        public BarcodeException() {
            m_errorCode = 999;
        }

        public BarcodeException(int errorCode) {
            m_errorCode = errorCode;
        }

        /// <summary>
        /// Only the parameterless constructor assigns 999; here the code stays 0.
        /// </summary>
        public BarcodeException(string message) {
            m_message = message;
        }

        public BarcodeException(string message, int errorCode) {
            m_errorCode = errorCode;
            m_message = message;
        }

        public int GetErrorCode() {
            return m_errorCode;
        }

        public string GetMessage() {
            return m_message;
        }
    }
}
