/*
 * Carries an error message and a numeric error code, which are set through the constructors and
 * read back through two getters.
 */
namespace Net.PelriNex.BarcodeFontsStandard2D
{
    public class BarcodeExceptionX
    {
        private string m_message;
        private int m_errorCode;

        public BarcodeExceptionX()
        {
            m_errorCode = 999;//variables are populated with default
        }

        /// <summary>
        /// The error code stays at the int default of 0 here, not the 999 that the parameterless
        /// constructor sets.
        /// </summary>
        public BarcodeExceptionX(string message)
        {
            m_message = message;
        }

        public BarcodeExceptionX(int errorCode)
        {
            m_errorCode = errorCode;
        }

        public BarcodeExceptionX(string message, int errorCode)
        {
            m_message = message;
            m_errorCode = errorCode;
        }

        public int GetErrorCode()
        {
            return m_errorCode;
        }

        public string GetMessage()
        {
            return m_message;
        }

    }
}
