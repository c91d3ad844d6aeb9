/*
 * Sends a hand-built HTTP GET over a raw TcpClient and returns the open NetworkStream positioned
 * just after the response headers, so the caller reads the body directly. GetResponseStream reads
 * the settings properties only when it runs, so they must be set before the call. A 2xx response
 * can overwrite ContentType. The connection stays in tcpClientGet and dataStream until
 * DisconnectAndFreeResources closes the client. Header bytes are read one at a time through the
 * McRead extension, so no body bytes are consumed.
 */
using System;
using System.Text;
using System.Net.Sockets;

namespace Gardalor.RealTimeFrameProviding
{
  public class McHttpWebRequest
  {
    public enum AuthorizationType
    {
      None,
      Basic
    }

    private AuthorizationType authorizationType = AuthorizationType.None;
    private string login;
    private string password;
    private bool disableKeepAlive = false;
    private bool disablePragmaNoCache = false;
    private bool disableCacheControlNoCache = false;
    private bool noDelay = false;
    private int? receiveBufferSize = null;
    private int? sendBufferSize = null;
    private string acceptContent = "*/*";
    /// <summary>
    /// Timeouts are in milliseconds and are passed to TcpClient; 15000 is 15 seconds.
    /// </summary>
    private int receiveTimeout = 15000;
    private int sendTimeout = 15000;
    private string contentType = null;
    protected string requestUriString;
    /// <summary>
    /// The request format adds a literal 1 after this, so the request line reads HTTP/1.1.
    /// </summary>
    protected string httpProtocolNumber = "HTTP/1.";
    protected TcpClient tcpClientGet;
    protected NetworkStream dataStream = null;
    public AuthorizationType AuthType
    {
      get { return authorizationType; }
      set { authorizationType = value; }
    }
    public string Login
    {
      get { return login; }
      set { login = value; }
    }
    public string Password
    {
      get { return password; }
      set { password = value; }
    }
    public bool DisableKeepAlive
    {
      get { return disableKeepAlive; }
      set { disableKeepAlive = value; }
    }
    public string AcceptContent
    {
      get { return acceptContent; }
      set { acceptContent = value; }
    }
    public bool DisablePragmaNoCache
    {
      get { return disablePragmaNoCache; }
      set { disablePragmaNoCache = value; }
    }
    public bool DisableCacheControlNoCache
    {
      get { return disableCacheControlNoCache; }
      set { disableCacheControlNoCache = value; }
    }
    public int ReceiveTimeout
    {
      get { return receiveTimeout; }
      set { receiveTimeout = value; }
    }
    public int SendTimeout
    {
      get { return sendTimeout; }
      set { sendTimeout = value; }
    }

    public bool NoDelay
    {
      get
      {
        return noDelay;
      }
      set
      {
        noDelay = value;
      }
    }

    public int? ReceiveBufferSize
    {
      get
      {
        return receiveBufferSize;
      }
      set
      {
        receiveBufferSize = value;
      }
    }

    public int? SendBufferSize
    {
      get
      {
        return sendBufferSize;
      }
      set
      {
        sendBufferSize = value;
      }
    }

    public string ContentType
    {
      get
      {
        return contentType;
      }
      set
      {
        contentType = value;
      }
    }

    public McHttpWebRequest(string requestUriString)
    {
      this.requestUriString = requestUriString;
    }

    public McHttpWebRequest(string requestUriString, AuthorizationType authorizationType, string login, string password)
      : this(requestUriString)
    {
      this.authorizationType = authorizationType;
      this.login = login;
      this.password = password;
    }

    public NetworkStream GetResponseStream()
    {
      if (string.IsNullOrEmpty(requestUriString))
        throw new Exception("Error in http response: requestUriString is empty");
      int indexOfHttpStart = requestUriString.ToLowerInvariant().IndexOf("http://");
      if (indexOfHttpStart < 0)
        throw new Exception("Error in http response: requestUriString doesn't contain http://");
      string normalizedStr = requestUriString.Substring(indexOfHttpStart + "http://".Length);
      string apphost = string.Empty;
      string host = string.Empty;
      int indexOfFirstSlash = normalizedStr.IndexOf("/");
      if (indexOfFirstSlash > 0)
      {
        host = normalizedStr.Substring(0, indexOfFirstSlash);
        apphost = normalizedStr.Substring(indexOfFirstSlash);
      }
      else
      {
        host = normalizedStr;
        apphost = "/";
      }
      if (string.IsNullOrEmpty(host))
        throw new Exception("requestUriString is incorrect");
      // Builds the request line plus User-Agent and Host, for example GET /a/b HTTP/1.1. Optional
      // headers follow, and the blank line added after them ends the header block.
      string httpRequestForSegment = string.Format("GET {0} {1}1\r\nUser-Agent: {2}\r\nHost: {3}\r\n", apphost, httpProtocolNumber, SDKCommon.UserAgent, host);
      if (!DisableKeepAlive)
        httpRequestForSegment += "Connection: Keep-Alive\r\n";
      httpRequestForSegment += string.Format("Accept: {0}\r\n", AcceptContent);
      if (!DisablePragmaNoCache)
        httpRequestForSegment += "Pragma: no-cache\r\n";
      if (!DisableCacheControlNoCache)
        httpRequestForSegment += "Cache-Control: no-cache\r\n";
      switch (authorizationType)
      {
        case AuthorizationType.Basic:
          // Basic credentials are sent only when Login or Password is non-empty. The pair is
          // joined as Login:Password and passed to SDKCommon.Base64EncodeString.
          httpRequestForSegment += string.IsNullOrEmpty(Login) && string.IsNullOrEmpty(Password) ? "" : string.Format("Authorization: Basic {0}\r\n", SDKCommon.Base64EncodeString(string.Format("{0}:{1}", Login, Password)));
          break;
        default:
          break;
      }
      httpRequestForSegment += "\r\n";
      tcpClientGet = new TcpClient();
      tcpClientGet.NoDelay = NoDelay;
      tcpClientGet.ReceiveTimeout = ReceiveTimeout;
      tcpClientGet.SendTimeout = SendTimeout;
      // Buffer sizes left null keep the TcpClient defaults.
      if (ReceiveBufferSize != null)
        tcpClientGet.ReceiveBufferSize = ReceiveBufferSize.Value;
      if (SendBufferSize != null)
        tcpClientGet.SendBufferSize = SendBufferSize.Value;
      string port = "80";
      string address;
      // The port defaults to 80. The text after the colon is used only if it parses as an int, so
      // HOST:8080 gives 8080, while HOST: or HOST:abc fall back to 80. A colon at index 0 is not
      // treated as a separator.
      int indexColon = host.IndexOf(":");
      if (indexColon > 0)
      {
        address = host.Substring(0, indexColon);
        if (indexColon + 1 < host.Length)
        {
          port = host.Substring(indexColon + 1);
          int intPort = 0;
          if (!int.TryParse(port, out intPort))
            port = "80";
        }
      }
      else
      {
        address = host;
      }
      // Connection failures from TcpClient.Connect propagate to the caller unchanged.
      tcpClientGet.Connect(address, int.Parse(port));
      dataStream = tcpClientGet.GetStream();
      byte[] bytesToSendSeg = Encoding.UTF8.GetBytes(httpRequestForSegment);
      dataStream.Write(bytesToSendSeg, 0, bytesToSendSeg.Length);
      {
        byte[] bytesToRead = new byte[4096];
        int startIndex = 0;
        int symbolsUntilStart = 0;
        // Reads one byte per call into the next free slot, so reading stops exactly at the end of
        // the headers. A return of 0 (stream closed) leaves the loop and ends in the final
        // exception.
        while (dataStream.McRead(bytesToRead, startIndex, 1) > 0)
        {
          symbolsUntilStart++;
          // Once at least four bytes (the terminator's length) have arrived, the whole buffer so
          // far is decoded and searched again after every byte.
          if (symbolsUntilStart > 3)
          {
            var convert = Encoding.UTF8.GetString(bytesToRead, 0, symbolsUntilStart);
            int indexOfSplitter = convert.IndexOf("\r\n\r\n");
            if (indexOfSplitter >= 0)
            {
              // Drops the last two characters, the trailing CRLF of the terminator, so the text
              // ends with the last header line's CRLF.
              string httpResp = convert.Substring(0, convert.Length - 2);
              int httpStartIdx = httpResp.ToLowerInvariant().IndexOf("http");
              if (httpStartIdx >= 0 && httpStartIdx < httpResp.Length - 2)
              {
                // Finds the space after the protocol token. The trimmed remainder starts with the
                // status code, so HTTP/1.1 200 OK gives text starting 200 OK.
                int httpVerEnd = httpResp.IndexOf(" ", httpStartIdx + 1);
                if (httpVerEnd >= 0 && httpVerEnd < httpResp.Length - 2)
                {
                  string listValue = httpResp.Substring(httpVerEnd + 1).Trim();
                  if (!string.IsNullOrEmpty(listValue))
                  {
                    // Only the first digit is checked, so any 2xx status counts as success.
                    if (listValue.StartsWith("2"))
                    {
                      // The header name is matched ignoring case, and the value is whatever
                      // follows the first colon, trimmed. Content-Type: image/jpeg stores
                      // image/jpeg. Without the header, ContentType keeps its previous value.
                      int ctIndex = httpResp.ToUpperInvariant().IndexOf("Content-Type".ToUpperInvariant());
                      if (ctIndex >= 0)
                      {
                        int ctValueEnd = httpResp.ToUpper().IndexOf("\r\n", ctIndex + "Content-Type".Length);
                        if (ctValueEnd >= 0)
                        {
                          string ctString = httpResp.Substring(ctIndex + "Content-Type".Length, ctValueEnd - ctIndex - "Content-Type".Length);
                          int colonIndex = ctString.IndexOf(":");
                          if (colonIndex >= 0)
                          {
                            ctString = ctString.Substring(colonIndex + ":".Length);
                            contentType = ctString.Trim();
                          }
                        }
                      }
                      // The returned stream still belongs to tcpClientGet. The caller reads the
                      // body from it and calls DisconnectAndFreeResources when finished.
                      return dataStream;
                    }
                    // For a non-2xx status, the message holds only the status line, for example
                    // HTTP/1.1 401 Unauthorized : in http response. The connection stays open
                    // until DisconnectAndFreeResources.
                    if (httpResp.IndexOf("\r\n") > 0)
                      httpResp = httpResp.Substring(0, httpResp.IndexOf("\r\n"));
                    throw new Exception(httpResp + " : in http response.");
                  }
                }
              }
              // Reached when the header text has no http token, or no space after it, or nothing
              // after that space.
              throw new Exception("Error in parsing http response.");
            }
          }
          // The buffer doubles as the write position nears its end: 4096, 8192, and so on. Once it
          // grows past 2 MiB, the response is rejected.
          startIndex++;
          if (startIndex >= bytesToRead.Length - 1)
          {
            Array.Resize(ref bytesToRead, bytesToRead.Length * 2);
            if (bytesToRead.Length > 2 * 1024 * 1024)
              throw new Exception("Wrong http response stream, can't find /r/n/r/n");
          }
        }
      }
      // Reached only when the stream ends before the header terminator arrives.
      throw new Exception("Unexpected error in http response");
    }

    /// <summary>
    /// A second call does nothing because the field is set to null. dataStream itself is not
    /// cleared.
    /// </summary>
    public void DisconnectAndFreeResources()
    {
      if (tcpClientGet != null)
      {
        tcpClientGet.Close();
        tcpClientGet = null;
      }
    }
  }
}
