/*
 * Holds a barcode error's message and integer code for the two getters; the class implements
 * IDisposable and does not derive from Exception.
 */
namespace PelriNex.BarcodeFonts2D;
using System;

public class BarcodeException : IDisposable
{
    private string m_message;

    private int m_errorCode;

    public BarcodeException(string message, int errorCode)
    {
        m_message = message;
        m_errorCode = errorCode;
    }

    /// <summary>
    /// The message stays null.
    /// </summary>
    public BarcodeException(int errorCode)
    {
        m_errorCode = errorCode;
    }

    /// <summary>
    /// The error code stays at zero.
    /// </summary>
    public BarcodeException(string message)
    {
        m_message = message;
    }

    /// <summary>
    /// Without arguments, the code becomes 999 and the message stays null.
    /// </summary>
    public BarcodeException()
    {
        m_errorCode = 999;
    }

    public int GetErrorCode()
    {
        return m_errorCode;
    }

    public string GetMessage()
    {
        return m_message;
    }

    private void ReleaseResources()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

}
