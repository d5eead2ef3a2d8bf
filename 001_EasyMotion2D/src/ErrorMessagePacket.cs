/*
 * Sends message text in the errorMSG field to the error_message/ path; Dispose does nothing.
 */
using System;
using UnityEngine;

class ErrorMessagePacket : Packet, IDisposable
{
    internal ErrorMessagePacket(String msg)
    {
        m_form.AddField("errorMSG", msg);
    }

    internal override string GetAddUrl()
    {
        return "error_message/";
    }

    public void Dispose()
    {

    }
}
