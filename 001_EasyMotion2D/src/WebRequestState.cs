/*
 * Holds a request's URI, its pending packet and its name-value data.
 */
using System;
using System.Collections.Specialized;

internal class WebRequestState
{
    public Uri m_uri;

    public Packet pendingPacket;

    public NameValueCollection _data;
}
