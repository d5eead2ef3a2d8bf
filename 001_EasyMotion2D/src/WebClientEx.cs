/*
 * A WebClient that sets Timeout, in milliseconds, on each request it creates; the default is
 * 0x2710. Changing Timeout only affects requests created afterward.
 */
using System;
using System.Net;

public class WebClientEx : WebClient
{
    private int m_Timeout = 0x2710;

    public int Timeout
    {
        get
        {
            return this.m_Timeout;
        }
        set
        {
            this.m_Timeout = value;
        }
    }

    internal void ExtendTimeout(int inc_milliseconds)
    {
    }

    protected override WebRequest GetWebRequest(Uri address)
    {
        WebRequest webRequest = base.GetWebRequest(address);
        webRequest.Timeout = this.m_Timeout;
        return webRequest;
    }
}
