/*
 * Keeps one TCP connection to a short-message server picked from a comma-separated list of IPs and
 * ports. Each request type gets a method that checks and normalizes its arguments, builds the
 * request bytes with SnsProtocol, and runs one send-then-receive exchange through _DoSession.
 * InitRemoteServer must run first to set the server list, account, password and receive timeout;
 * LoginServer then connects and logs in, and every other request method refuses to run unless a
 * connection is held. Results come back through nSnsCode and strSnsDesc: -2 for a local argument
 * check that failed before anything was sent, -1 for a missing or broken connection, and otherwise
 * the code and text of the server's response. A transport failure, or a response with every field
 * empty, closes the socket and moves m_nSnsIdx to the next server, so the caller's next
 * LoginServer tries another address.
 */
namespace TORRERO.SnsClient
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using TORRERO.SnsClient.Protocol;

    /// <summary>
    /// Holds all connection and result state in instance fields and uses no locking. Calls on one
    /// instance are meant to follow each other: an earlier call's captured results (message ID,
    /// fetched sender and recipient) are cleared by the next session.
    /// </summary>
    internal class SnsSocket
    {
        /// <summary>
        /// Function selectors are only compared inside _DoSession to choose which response check to
        /// apply. This class never writes them into a request; the request bytes come from the
        /// SnsProtocol Make* builders.
        /// </summary>
        private static readonly int FUNCTION_LOGIN = 1;
        private static readonly int FUNCTION_EDIT_PASSWD = 2;
        private static readonly int FUNCTION_SEND = 3;
        private static readonly int FUNCTION_QUERY = 4;
        private static readonly int FUNCTION_GET = 5;
        private static readonly int FUNCTION_LINK = 6;

        /// <summary>
        /// Used only after EditPasswd has already checked the length is 6 to 8. The two lookaheads
        /// then need at least one digit and one ASCII letter anywhere in the string. For example
        /// "abc123" passes, while "abcdef" and "123456" fail.
        /// </summary>
        private static readonly string PATTERN_PASSWORD = @"^.*(?=.{6,8})(?=.*\d)(?=.*[a-zA-Z]).+$";

        /// <summary>
        /// Null whenever no connection is held. Unbind always resets it to null, and _Bind only
        /// creates a new socket when it is null.
        /// </summary>
        private Socket m_socket;
        /// <summary>
        /// Kept as given, or as the default list when the input was null or blank. It is returned
        /// by GetSnsIPList and split into m_strSnsIP.
        /// </summary>
        private string m_strSnsIPList;          // input ip list
        private string m_strSnsPortList;        // input port list
        /// <summary>
        /// Entries are split on commas but not trimmed here. GetSnsIP trims the chosen entry, and
        /// GetSnsPort falls back to the first port when the list has no entry at the current index.
        /// </summary>
        private string[] m_strSnsIP;            // ip[0]:port[0], ip[1]:port[0], ip[2]:port[0]
        private string[] m_strSnsPort;          // ip[1]:port[1], ip[2]:port[2], ip[3]:port[3]
        private string m_strSnsAccount;
        /// <summary>
        /// Sent by LoginServer on every login. EditPasswd replaces it only after the server
        /// confirms the change, so the next login uses the new value.
        /// </summary>
        private string m_strSnsPassword;        // password will be modified
        /// <summary>
        /// Applied as the socket ReceiveTimeout in _Bind. It bounds how long _DoRecv waits for a
        /// response.
        /// </summary>
        private int m_nRecvTimeoutMilliSeconds;
        private int m_nSnsIdx;                  // 0, 1, 2... etc
        /// <summary>
        /// Cleared at the start of every _DoSession, so it only holds an ID right after a
        /// successful send.
        /// </summary>
        private string m_strMsgID;
        /// <summary>
        /// Sender, recipient and coding of the last fetched message. _DoSession fills them and
        /// GetSms hands them out.
        /// </summary>
        private string m_strGetFromMsisdn;
        private string m_strGetToMsisdn;
        private int m_nGetCoding;

        /// <summary>
        /// Builds every request byte array and parses every response. This class only moves the
        /// bytes over the socket.
        /// </summary>
        private SnsProtocol m_sns = new SnsProtocol();

        public SnsSocket()
        {
        }
        /// <summary>
        /// Must run before LoginServer. It resets the server index to 0, so the first entry of the
        /// list is tried first again. A null or blank IP or port list is replaced by a built-in
        /// default. The timeout is in seconds: 3 gives 3000 ms, and 0 or a negative value gives
        /// 5000 ms.
        /// </summary>
        public void InitRemoteServer(string strSnsIPList, string strSnsPortList, string strSnsAccount, string strSnsPassword, int nTimeoutSeconds)
        {
            m_strSnsIPList = (strSnsIPList == null || strSnsIPList.Trim().Length == 0) ? "203.0.113.10,203.0.113.11" : strSnsIPList;
            m_strSnsPortList = (strSnsPortList == null || strSnsPortList.Trim().Length == 0) ? "8001" : strSnsPortList;
            m_strSnsIP = (m_strSnsIPList == null) ? null : m_strSnsIPList.Split(",".ToCharArray());
            m_strSnsPort = (m_strSnsPortList == null) ? null : m_strSnsPortList.Split(",".ToCharArray());
            m_strSnsAccount = strSnsAccount;
            m_strSnsPassword = strSnsPassword;
            m_nRecvTimeoutMilliSeconds = (nTimeoutSeconds <= 0) ? 5000 : (nTimeoutSeconds * 1000);
            m_nSnsIdx = 0;
        }
        public string GetSnsIPList()
        {
            return m_strSnsIPList;
        }
        public string GetSnsPortList()
        {
            return m_strSnsPortList;
        }
        /// <summary>
        /// Reads the entry at the current rotation index. It throws if InitRemoteServer has not set
        /// the list.
        /// </summary>
        public string GetSnsIP()
        {
            return m_strSnsIP[m_nSnsIdx].Trim();
        }
        /// <summary>
        /// Ports pair with IPs by index. When the port list is shorter, indexing past its end
        /// throws and the first port is used for every server. For example, with IPs "a,b", port
        /// "8001" and index 1, m_strSnsPort[1] throws and 8001 is returned. A port entry that is
        /// not a number also falls back to the first port, and the fallback itself can throw.
        /// </summary>
        public int GetSnsPort()
        {
            try
            {
                return int.Parse(m_strSnsPort[m_nSnsIdx]);
            } 
            catch (Exception)
            {
                return int.Parse(m_strSnsPort[0]);
            }
        }
        /// <summary>
        /// Advances round-robin and only does so when there are at least two IPs. With three IPs,
        /// index 2 wraps to 0. With a single IP the index stays 0, so every retry goes to the same
        /// server.
        /// </summary>
        private void _SwitchSnsServer()
        {
            if (m_strSnsIP != null && m_strSnsIP.Length > 1)
            {
                m_nSnsIdx = (m_nSnsIdx + 1) % m_strSnsIP.Length;
            }
        }
        /// <summary>
        /// Socket.Connected reflects the state after the last send or receive. A peer that has gone
        /// away may still read as connected until an operation on the socket fails.
        /// </summary>
        public bool IsBind()
        {
            if (m_socket == null || !m_socket.Connected)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only LoginServer calls this. On failure the socket is released and the index moves on,
        /// so the next call targets the next server in the list.
        /// </summary>
        private bool _Bind(out string strErrReason)
        {
            strErrReason = null;
            // Returns true as soon as any socket object is held, without creating a new one or
            // checking whether it is still connected.
            if (m_socket != null)
            {
                strErrReason = "the socket has been connected";
                return true;
            }

            try
            {
                // IPAddress.Parse accepts only literal addresses. A host name throws
                // FormatException, which is caught by the last catch below like any other failure.
                IPAddress ipAddress = IPAddress.Parse(this.GetSnsIP());
                IPEndPoint endPoint = new IPEndPoint(ipAddress, this.GetSnsPort());

                // The socket is created for IPv4 only, so every entry in the IP list is expected
                // to be an IPv4 literal.
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Sends give up after 1 second. Receives wait the configured timeout, so a silent
                // server blocks a session at most that long.
                m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
                m_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, m_nRecvTimeoutMilliSeconds);
                m_socket.Connect(endPoint);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                strErrReason = ex.Message;
                // Each failure path releases whatever was created, so m_socket is null when the
                // finally block runs. That null is how the finally block tells success from
                // failure.
                this.Unbind();
            }
            catch (ArgumentNullException ex)
            {
                strErrReason = ex.Message;
                this.Unbind();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                strErrReason = ex.Message;
                this.Unbind();
            }
            catch (ObjectDisposedException ex)
            {
                strErrReason = ex.Message;
                this.Unbind();
            }
            catch (Exception ex)
            {
                strErrReason = ex.Message;
                this.Unbind();
            }
            finally
            {
                // m_socket is still set only when Connect succeeded. On any exception it was
                // cleared above, so this branch overwrites nothing useful and the else branch
                // rotates to the next server.
                if (m_socket != null)
                {
                    strErrReason = "ok to bind";
                } 
                else
                {
                    _SwitchSnsServer();
                }
            }
            // Returns the live connection state rather than a local flag. An attempt that threw
            // therefore reports false.
            return this.IsBind();
        }
        /// <summary>
        /// Makes a single Send call with the whole buffer. It returns true only when that call
        /// threw nothing, and puts any exception's message in strErrReason instead of letting it
        /// escape.
        /// </summary>
        private bool _DoSend(byte[] byteStream, out string strErrReason)
        {
            strErrReason = null;
            if (m_socket == null)
            {
                strErrReason = "no socket has been connected";
                return false;
            }

            bool succ = false;

            try
            {
                m_socket.Send(byteStream, byteStream.Length, SocketFlags.None);
                succ = true;
                strErrReason = "ok to send";
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                strErrReason = ex.Message;
            }
            catch (ObjectDisposedException ex)
            {
                strErrReason = ex.Message;
            }
            catch (Exception ex)
            {
                strErrReason = ex.Message;
            }
            return succ;
        }
        /// <summary>
        /// Makes a single Receive call that reads at most byteStream.Length bytes. No more reads
        /// follow, so a response split across several TCP segments is only read as far as the first
        /// call returns. The byte count goes back to the caller.
        /// </summary>
        private bool _DoRecv(ref byte[] byteStream, out int nRecvBytes, out string strErrReason)
        {
            nRecvBytes = 0;
            strErrReason = null;
            if (m_socket == null)
            {
                strErrReason = "no socket has been connected";
                return false;
            }

            bool succ = false;

            try
            {
                // Receive returns 0 when the peer has closed the connection. It throws
                // SocketException when the receive timeout expires, which is reported as a
                // failure.
                nRecvBytes = m_socket.Receive(byteStream, byteStream.Length, SocketFlags.None);
                succ = true;
                strErrReason = "ok to receive";
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                strErrReason = ex.Message;
            }
            catch (ObjectDisposedException ex)
            {
                strErrReason = ex.Message;
            }
            catch (Exception ex)
            {
                strErrReason = ex.Message;
            }
            return succ;
        }
        /// <summary>
        /// Runs one request and response on the current connection. It first clears the per-call
        /// result fields so no earlier call's values survive. Transport-level failures (not bound,
        /// send failed, receive failed) all end at the bottom, where the socket is dropped and the
        /// next server selected. A response that arrived, even one the protocol check rejects,
        /// keeps the connection open.
        /// </summary>
        private bool _DoSession(int nFunction, byte[] byteRequest, out int nSnsCode, out string strSnsDesc)
        {
            // A fresh array is zero-filled, so any bytes Receive does not write stay zero when the
            // buffer is parsed.
            byte[] byteResponse = new byte[SnsConstants.SNS_RESPONSE_SIZE];
            nSnsCode = 0;
            strSnsDesc = null;
            m_strMsgID = null;
            m_strGetFromMsisdn = null;
            m_strGetToMsisdn = null;

            if (this.IsBind())
            {
                string strErrReason = null;
                if (this._DoSend(byteRequest, out strErrReason))
                {
                    int nRecvBytes = 0;
                    if (this._DoRecv(ref byteResponse, out nRecvBytes, out strErrReason))
                    {
                        // The received byte count is not passed on. The whole fixed-size buffer is
                        // parsed, including any zero bytes past what arrived.
                        SnsResponse response = m_sns.ParseResponse(byteResponse);
                        bool succ = false;

                        if (nFunction == FUNCTION_LOGIN)
                        {
                            succ = this.m_sns.IsLoginSucc(response);
                        }
                        else if (nFunction == FUNCTION_EDIT_PASSWD)
                        {
                            succ = this.m_sns.IsEditPasswordSucc(response);
                        }
                        else if (nFunction == FUNCTION_SEND)
                        {
                            succ = this.m_sns.IsSendSucc(response);
                            if (succ)
                            {
                                // Only a send accepted by the protocol check records the response
                                // text as the message ID.
                                m_strMsgID = response.buffer;
                            }
                        }
                        else if (nFunction == FUNCTION_QUERY)
                        {
                            succ = this.m_sns.IsQuerySucc(response);
                        }
                        else if (nFunction == FUNCTION_GET)
                        {
                            succ = this.m_sns.IsGetSucc(response);
                            // The fetched message's addresses and coding are captured whenever the
                            // response code is SNS_GET_OK. This is checked apart from the
                            // IsGetSucc result.
                            if (response.code == SnsResponse.SNS_GET_OK)
                            {
                                m_strGetFromMsisdn = response.send_msisdn;
                                m_strGetToMsisdn = response.recv_msisdn;
                                m_nGetCoding = response.coding;
                            }
                        }
                        else if (nFunction == FUNCTION_LINK)
                        {
                            succ = this.m_sns.IsLinkSucc(response);
                        }

                        // A check that passed but produced a response whose code, coding and
                        // length are zero and whose strings are all empty is taken as the remote
                        // side having cut the connection. The result is turned into a -1 failure,
                        // the socket is dropped and the next server selected, just as on a
                        // transport error.
                        if (succ && response.code == 0 && response.coding == 0 && response.len == 0 &&
                            (response.send_msisdn == null || response.send_msisdn.Length == 0) &&
                            (response.recv_msisdn == null || response.recv_msisdn.Length == 0) &&
                            (response.buffer == null || response.buffer.Length == 0))
                        {
                            succ = false;
                            nSnsCode = -1;
                            strSnsDesc = "socket has been cut by remote server";
                            this.Unbind();
                            _SwitchSnsServer();
                        }
                        else 
                        {
                            // On the normal path the server's own code and buffer text go straight
                            // to the caller. This holds even when succ is false, so a rejection
                            // carries the server's reason.
                            nSnsCode = response.code;
                            strSnsDesc = response.buffer;
                        }

                        return succ;
                    }
                    else
                    {
                        nSnsCode = -1;
                        strSnsDesc = strErrReason;
                    }
                }
                else
                {
                    nSnsCode = -1;
                    strSnsDesc = strErrReason;
                }
            }
            else
            {
                nSnsCode = -1;
                strSnsDesc = "no connected socket or closed by remote server";
            }

            // Reached only when nothing usable came back. Dropping the socket here makes IsBind
            // false, so the caller has to LoginServer again, and that attempt goes to the next
            // server.
            this.Unbind();
            _SwitchSnsServer();
            return false;
        }
        /// <summary>
        /// Always starts from a fresh connection: an existing one is closed first. It checks the
        /// configuration, connects through _Bind, then sends the login check request. True requires
        /// both a passing protocol check and the SNS_LOGIN_OK code; any other outcome leaves no
        /// connection held.
        /// </summary>
        public bool LoginServer(out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind())
            {
                this.Unbind();
            }

            // Remote Server IP and Port should be initialized.
            if (m_strSnsIP != null && m_strSnsIP.Length > 0 &&
                m_strSnsPort != null && m_strSnsPort.Length > 0)
            {
                // A single port applies to every IP. Otherwise the counts must match: 2 IPs with 2
                // ports pass, and 2 IPs with 3 ports fail with -2 before any connection is
                // attempted.
                if (m_strSnsPort.Length != 1 && m_strSnsIP.Length != m_strSnsPort.Length)
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid nummber of server IP (" + m_strSnsIP.Length + ") and Port (" + m_strSnsPort.Length + "): not match";
                    return false;
                }
                // The account must be non-empty. Holding a connection therefore implies a
                // non-empty account, which the address helpers rely on when they call
                // StartsWith(m_strSnsAccount).
                if (m_strSnsAccount == null || m_strSnsAccount.Length == 0)
                {
                    nSnsCode = -2;
                    strSnsDesc = "empty account";
                    return false;
                }
                if (m_strSnsPassword == null || m_strSnsPassword.Length == 0)
                {
                    nSnsCode = -2;
                    strSnsDesc = "empty password";
                    return false;
                }

                // BIND
                string strErrReason = null;
                // On bind failure _Bind has already rotated the server index, so the caller can
                // simply call LoginServer again to try the next address.
                if (this._Bind(out strErrReason))
                {
                    byte[] byteRequest = m_sns.MakeCheckRequest(m_strSnsAccount, m_strSnsPassword);
                    bool succ = this._DoSession(FUNCTION_LOGIN, byteRequest, out nSnsCode, out strSnsDesc); 
                    if (succ && nSnsCode == SnsResponse.SNS_LOGIN_OK)
                    {
                        return true;
                    }
                    else
                    {
                        // Drops the connection when the server rejects the login, so no
                        // half-authenticated socket stays open. Unbind is a no-op if _DoSession
                        // already dropped it.
                        this.Unbind();
                        return false;
                    }
                }
                else
                {
                    nSnsCode = -1;
                    strSnsDesc = strErrReason;
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "no connected server IP or Port information";
            }
            return false;
        }
        /// <summary>
        /// Needs a held connection. The new password is checked locally first, for non-empty, 6 to
        /// 8 characters, and at least one letter and one digit, and any failure there returns -2
        /// without contacting the server.
        /// </summary>
        public bool EditPasswd(string strNewPassword, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            if (strNewPassword != null && strNewPassword.Length > 0)
            {
                if (strNewPassword.Length >= 6 && strNewPassword.Length <= 8)
                {
                    if (Regex.IsMatch(strNewPassword, PATTERN_PASSWORD))
                    {
                        byte[] byteRequest = m_sns.MakeEditPasswordRequest(strNewPassword);
                        succ = this._DoSession(FUNCTION_EDIT_PASSWD, byteRequest, out nSnsCode, out strSnsDesc);
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "poor password (should at least alphanumerical characters)";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid password length (should 6 ~ 8)";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "empty password";
            }
            // The stored password changes only when the server returns SNS_EDIT_PASSWD_OK. A
            // rejected change leaves the old one in place for the next login.
            if (succ && nSnsCode == SnsResponse.SNS_EDIT_PASSWD_OK)
            {
                m_strSnsPassword = strNewPassword;
            }
            return succ;
        }
        /// <summary>
        /// Turns a sender number into the form the send requests use: the eight digits after the
        /// "09" prefix. "0912345678", "+886912345678" and "886912345678" all become "12345678". A
        /// number starting with the login account is passed through unchanged. A prefix match with
        /// the wrong length fails rather than falling through to the later checks.
        /// </summary>
        private bool _GetSendFromMobileAddr(string strFromMsisdn, ref string strFromAddr)
        {
            bool returnVal = true;
            // A null or empty sender is allowed: the result is true with a null address, and the
            // request builder gets null.
            if (strFromMsisdn != null && strFromMsisdn.Length > 0)
            {
                if (strFromMsisdn.StartsWith("09"))
                {
                    if (strFromMsisdn.Length == 10)
                    {
                        strFromAddr = strFromMsisdn.Substring(2, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith("+8869"))
                {
                    if (strFromMsisdn.Length == 13)
                    {
                        strFromAddr = strFromMsisdn.Substring(5, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith("8869"))
                {
                    if (strFromMsisdn.Length == 12)
                    {
                        strFromAddr = strFromMsisdn.Substring(4, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith(m_strSnsAccount))   // emome user
                {
                    strFromAddr = strFromMsisdn;
                }
                else
                {
                    returnVal = false;
                }
            }
            else
            {
                strFromAddr = null;
            }
            return returnVal;
        }
        /// <summary>
        /// Accepts the same sender forms as _GetSendFromMobileAddr but outputs the full
        /// ten-character "09" form that query requests use. For example "+886912345678" and
        /// "886912345678" both become "0912345678", and "0912345678" is kept as is.
        /// </summary>
        private bool _GetQueryFromMobileAddr(string strFromMsisdn, ref string strFromAddr)
        {
            bool returnVal = true;
            if (strFromMsisdn != null && strFromMsisdn.Length > 0)
            {
                if (strFromMsisdn.StartsWith("09"))
                {
                    if (strFromMsisdn.Length == 10)
                    {
                        strFromAddr = strFromMsisdn;
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith("+8869"))
                {
                    if (strFromMsisdn.Length == 13)
                    {
                        strFromAddr = "09" + strFromMsisdn.Substring(5, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith("8869"))
                {
                    if (strFromMsisdn.Length == 12)
                    {
                        strFromAddr = "09" + strFromMsisdn.Substring(4, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strFromMsisdn.StartsWith(m_strSnsAccount))   // emome user
                {
                    strFromAddr = strFromMsisdn;
                }
                else
                {
                    returnVal = false;
                }
            }
            else
            {
                strFromAddr = null;
            }
            return returnVal;
        }
        /// <summary>
        /// Turns a recipient into the form requests use. Unlike the sender helpers, a null or empty
        /// recipient fails. Country-code 886 mobile forms become "09" plus eight digits, and a
        /// ten-character "09" number is kept. Any other "+" number passes unchanged. A 13-character
        /// number with one of the three "040001x" prefixes is kept.
        /// </summary>
        private bool _GetToMobileAddr(string strToMsisdn, ref string strToAddr)
        {
            bool returnVal = true;
            if (strToMsisdn != null && strToMsisdn.Length > 0)
            {
                if (strToMsisdn.StartsWith("09"))   // NO '+'
                {
                    if (strToMsisdn.Length == 10)
                    {
                        strToAddr = strToMsisdn;
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strToMsisdn.StartsWith("+8869"))
                {
                    if (strToMsisdn.Length == 13)
                    {
                        strToAddr = "09" + strToMsisdn.Substring(5, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strToMsisdn.StartsWith("8869"))
                {
                    if (strToMsisdn.Length == 12)
                    {
                        strToAddr = "09" + strToMsisdn.Substring(4, 8);
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else if (strToMsisdn.StartsWith("+"))
                {
                    strToAddr = strToMsisdn;
                }
                else if (strToMsisdn.StartsWith("0400010") ||
                         strToMsisdn.StartsWith("0400011") ||
                         strToMsisdn.StartsWith("0400012"))
                {
                    if (strToMsisdn.Length == 13)
                    {
                        strToAddr = strToMsisdn;
                    }
                    else
                    {
                        returnVal = false;
                    }
                }
                else
                {
                    returnVal = false;
                }
            }
            else
            {
                returnVal = false;
            }
            return returnVal;
        }
        /// <summary>
        /// Accepts only 9 or 10 characters and keeps the first nine. For example "1234567890"
        /// becomes "123456789", and an 8- or 11-character value fails. It checks length only, not
        /// which characters are used.
        /// </summary>
        private bool _GetFromEmomeAddr(string strFromSubno, ref string strFromAddr)
        {
            bool returnVal = true;
            if (strFromSubno != null && (strFromSubno.Length == 9 || strFromSubno.Length == 10))
            {
                strFromAddr = strFromSubno.Substring(0, 9);
            }
            else
            {
                returnVal = false;
            }
            return returnVal;
        }
        /// <summary>
        /// Same rule as _GetFromEmomeAddr, applied to the recipient: 9 or 10 characters accepted,
        /// the first nine kept.
        /// </summary>
        private bool _GetToEmomeAddr(string strToSubno, ref string strToAddr)
        {
            bool returnVal = true;
            if (strToSubno != null && (strToSubno.Length == 9 || strToSubno.Length == 10))
            {
                strToAddr = strToSubno.Substring(0, 9);
            }
            else
            {
                returnVal = false;
            }
            return returnVal;
        }
        /// <summary>
        /// Checks the recipient first, then the sender, then the message, then the expiry. The
        /// first failing check sets -2 and its description, and nothing is sent. The expiry must be
        /// 0 to 1440 minutes, which is 24 × 60, one day.
        /// </summary>
        public bool SendSms(string strFromMsisdn, string strToMsisdn, string strSMS, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strToAddr = null;
            if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
            {
                string strFromAddr = null;      // NO '+'
                if (_GetSendFromMobileAddr(strFromMsisdn, ref strFromAddr))
                {
                    if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendRequest(strFromAddr, strToAddr, strSMS, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc); 
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid to msisdn format";
            }
            // On SNS_SEND_OK the server's description text is the message ID. It is stored for
            // GetMsgID and can be passed later to the QueryStatus methods.
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Sends one part of a split message. The part and total numbers and nSerno go to the
        /// request builder unchanged. Unlike SendSms, this method checks the sender before the
        /// recipient, so when both are bad the reported error is about the sender.
        /// </summary>
        public bool SendLongSms(string strFromMsisdn, string strToMsisdn, bool bEnglish, string strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;      // NO '+'
            if (_GetSendFromMobileAddr(strFromMsisdn, ref strFromAddr))
            {
                string strToAddr = null;
                if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
                {
                    // Parts are numbered from 1 and may not pass the total. For example 2 of 3
                    // passes, while 0 of 3 or 4 of 3 fails with -2. The total is not checked on
                    // its own, so any total at least as large as the current part is accepted.
                    if (nCurrSplit <= 0)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "current split should be 1-based number";
                    }
                    else if (nCurrSplit > nTotalSplit)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "total split should be larger or equal to current split";
                    }
                    else if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendLongRequest(strFromAddr, strToAddr, bEnglish, strSMS, nSerno, nCurrSplit, nTotalSplit, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from msisdn format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Same flow as SendSms, but the sender must be a 9- or 10-character value cut to nine
        /// characters, not a mobile number. The sender is therefore required here, whereas SendSms
        /// allows a null one.
        /// </summary>
        public bool SendSmsWithSubno(string strFromSubno, string strToMsisdn, string strSMS, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
            {
                string strToAddr = null;
                if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
                {
                    if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendRequestWithSubno(strFromAddr, strToAddr, strSMS, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from subno format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Combines the nine-character sender of SendSmsWithSubno with the split-part checks of
        /// SendLongSms. The parts are numbered from 1, and the current part may not exceed the
        /// total.
        /// </summary>
        public bool SendLongSmsWithSubno(string strFromSubno, string strToMsisdn, bool bEnglish, string strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
            {
                string strToAddr = null;
                if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
                {
                    if (nCurrSplit <= 0)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "current split should be 1-based number";
                    }
                    else if (nCurrSplit > nTotalSplit)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "total split should be larger or equal to current split";
                    }
                    else if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendLongRequestWithSubno(strFromAddr, strToAddr, bEnglish, strSMS, nSerno, nCurrSplit, nTotalSplit, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from subno format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Mirror of SendSmsWithSubno: the recipient is the 9- or 10-character value cut to nine
        /// characters, and the sender follows the mobile rules, so an empty sender is allowed.
        /// </summary>
        public bool SendSmsWithRecvSubno(string strFromMsisdn, string strToSubno, string strSMS, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strToAddr = null;
            if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
            {
                string strFromAddr = null;
                if (_GetSendFromMobileAddr(strFromMsisdn, ref strFromAddr))
                {
                    if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendRequestWithRecvSubno(strFromAddr, strToAddr, strSMS, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid to subno format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Long-message form of SendSmsWithRecvSubno. Like SendLongSms, it checks the sender first,
        /// then the recipient, then the split numbers, the text and the expiry.
        /// </summary>
        public bool SendLongSmsWithRecvSubno(string strFromMsisdn, string strToSubno, bool bEnglish, string strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetSendFromMobileAddr(strFromMsisdn, ref strFromAddr))
            {
                string strToAddr = null;
                if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
                {
                    if (nCurrSplit <= 0)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "current split should be 1-based number";
                    }
                    else if (nCurrSplit > nTotalSplit)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "total split should be larger or equal to current split";
                    }
                    else if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendLongRequestWithRecvSubno(strFromAddr, strToAddr, bEnglish, strSMS, nSerno, nCurrSplit, nTotalSplit, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to subno format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from msisdn format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Both ends are 9- or 10-character values cut to nine characters. The checks run in the
        /// order sender, recipient, text, expiry.
        /// </summary>
        public bool SendSmsWithAllSubno(string strFromSubno, string strToSubno, string strSMS, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
            {
                string strToAddr = null;
                if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
                {
                    if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendRequestWithAllSubno(strFromAddr, strToAddr, strSMS, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to subno format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from subno format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Long-message form of SendSmsWithAllSubno. It runs the same part-number checks as the
        /// other long sends before building the request.
        /// </summary>
        public bool SendLongSmsWithAllSubno(string strFromSubno, string strToSubno, bool bEnglish, string strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpireMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
            {
                string strToAddr = null;
                if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
                {
                    if (nCurrSplit <= 0)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "current split should be 1-based number";
                    }
                    else if (nCurrSplit > nTotalSplit)
                    {
                        nSnsCode = -2;
                        strSnsDesc = "total split should be larger or equal to current split";
                    }
                    else if (strSMS != null && strSMS.Length > 0)
                    {
                        if (nExpireMinutes >= 0 && nExpireMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendLongRequestWithAllSubno(strFromAddr, strToAddr, bEnglish, strSMS, nSerno, nCurrSplit, nTotalSplit, nExpireMinutes);
                            succ = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            succ = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty sending message";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to subno format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from subno format";
            }
            if (succ && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return succ;
        }
        /// <summary>
        /// Accepts either address style at each end by trying the mobile form first and the
        /// nine-character form second. A "0912345678"-style value therefore always takes the mobile
        /// path, even though its ten characters would also pass the nine-character check. An empty
        /// sender counts as a valid mobile sender. verify then carries the outcome through the
        /// payload checks and the session.
        /// </summary>
        public bool SendBinary(string strFromMsisdnOrSubno, string strToMsisdnOrSubno, bool bUDHI, byte byteCoding, byte[] byteMessage, int nByteLength, int nExpiredMinutes, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool verify = false;
            string strToAddr = null;
            string strFromAddr = null;
            // The ref outputs are written only when a helper succeeds, so a failed first attempt
            // leaves them null for the next attempt to fill.
            if (_GetSendFromMobileAddr(strFromMsisdnOrSubno, ref strFromAddr))
            {
                if (_GetToMobileAddr(strToMsisdnOrSubno, ref strToAddr))
                {
                    verify = true;
                }
                else if (_GetToEmomeAddr(strToMsisdnOrSubno, ref strToAddr))
                {
                    verify = true;
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from msisdn format";
                }
            }
            else if (_GetFromEmomeAddr(strFromMsisdnOrSubno, ref strFromAddr))  // NO leading '0'
            {
                if (_GetToEmomeAddr(strToMsisdnOrSubno, ref strToAddr))
                {
                    verify = true;
                }
                else if (_GetToMobileAddr(strToMsisdnOrSubno, ref strToAddr))
                {
                    verify = true;
                }
                else 
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to subno format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from msisdn or subno format";
            }

            if (verify)
            {
                if (byteMessage != null && byteMessage.Length > 0)
                {
                    // The 160 limit applies to the array's length. nByteLength is passed to the
                    // request builder as given and is not compared with it here.
                    if (byteMessage.Length <= 160)
                    {
                        if (nExpiredMinutes >= 0 && nExpiredMinutes <= 1440)
                        {
                            byte[] byteRequest = m_sns.MakeSendBinaryRequest(strFromAddr, strToAddr, bUDHI, byteCoding, byteMessage, nByteLength, nExpiredMinutes);
                            verify = this._DoSession(FUNCTION_SEND, byteRequest, out nSnsCode, out strSnsDesc);
                        }
                        else
                        {
                            verify = false;
                            nSnsCode = -2;
                            strSnsDesc = "invalid expired minutes (0-1440)";
                        }
                    }
                    else
                    {
                        verify = false;
                        nSnsCode = -2;
                        strSnsDesc = "too long sending message (max 160)";
                    }
                }
                else
                {
                    verify = false;
                    nSnsCode = -2;
                    strSnsDesc = "empty sending message";
                }
            }
            if (verify && nSnsCode == SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = strSnsDesc;
            }
            return verify;
        }
        /// <summary>
        /// Holds an ID only right after a successful send. Any later session, including a query or
        /// GetSms, clears it in _DoSession.
        /// </summary>
        public string GetMsgID()
        {
            return m_strMsgID;
        }
        /// <summary>
        /// Asks for the state of an earlier message. The recipient follows the send rules, while
        /// the sender is normalized to the full "09" form by _GetQueryFromMobileAddr rather than
        /// the eight-digit send form. Any non-empty message ID is accepted, and it is not checked
        /// against GetMsgID. A query never records a message ID.
        /// </summary>
        public bool QueryStatus(string strFromMsisdn, string strToMsisdn, string strMsgID, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strToAddr = null;
            if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
            {
                string strFromAddr = null;
                if (_GetQueryFromMobileAddr(strFromMsisdn, ref strFromAddr))
                {
                    if (strMsgID != null && strMsgID.Length > 0)
                    {
                        byte[] byteRequest = m_sns.MakeQueryRequest(strFromAddr,strToAddr, strMsgID);
                        succ = this._DoSession(FUNCTION_QUERY, byteRequest, out nSnsCode, out strSnsDesc); 
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty Message State ID";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid to msisdn format";
            }
            return succ;
        }
        /// <summary>
        /// Query for messages sent with a nine-character sender. The sender check comes before the
        /// recipient check, so its error wins when both are bad.
        /// </summary>
        public bool QueryStatusWithSubno(string strFromSubno, string strToMsisdn, string strMsgID, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strFromAddr = null;
            if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
            {
                string strToAddr = null;
                if (_GetToMobileAddr(strToMsisdn, ref strToAddr))
                {
                    if (strMsgID != null && strMsgID.Length > 0)
                    {
                        byte[] byteRequest = m_sns.MakeQueryRequestWithSubno(strFromAddr, strToAddr, strMsgID);
                        succ = this._DoSession(FUNCTION_QUERY, byteRequest, out nSnsCode, out strSnsDesc); 
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty Message State ID";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid to msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid from subno format";
            }
            return succ;
        }
        /// <summary>
        /// Query for messages sent to a nine-character recipient. The sender uses the query form,
        /// so a "+8869..." sender is rewritten to "09...".
        /// </summary>
        public bool QueryStatusWithRecvSubno(string strFromMsisdn, string strToSubno, string strMsgID, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strToAddr = null;
            if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
            {
                string strFromAddr = null;
                if (_GetQueryFromMobileAddr(strFromMsisdn, ref strFromAddr))
                {
                    if (strMsgID != null && strMsgID.Length > 0)
                    {
                        byte[] byteRequest = m_sns.MakeQueryRequestWithRecvSubno(strFromAddr, strToAddr, strMsgID);
                        succ = this._DoSession(FUNCTION_QUERY, byteRequest, out nSnsCode, out strSnsDesc);
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty Message State ID";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from msisdn format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid to subno format";
            }
            return succ;
        }
        /// <summary>
        /// Checks the recipient before the sender, the reverse of SendSmsWithAllSubno, so with both
        /// invalid the reported error is about the recipient.
        /// </summary>
        public bool QueryStatusWithAllSubno(string strFromSubno, string strToSubno, string strMsgID, out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            bool succ = false;
            string strToAddr = null;
            if (_GetToEmomeAddr(strToSubno, ref strToAddr))  // NO leading '0'
            {
                string strFromAddr = null;
                if (_GetFromEmomeAddr(strFromSubno, ref strFromAddr))  // NO leading '0'
                {
                    if (strMsgID != null && strMsgID.Length > 0)
                    {
                        byte[] byteRequest = m_sns.MakeQueryRequestWithAllSubno(strFromAddr, strToAddr, strMsgID);
                        succ = this._DoSession(FUNCTION_QUERY, byteRequest, out nSnsCode, out strSnsDesc);
                    }
                    else
                    {
                        nSnsCode = -2;
                        strSnsDesc = "empty Message State ID";
                    }
                }
                else
                {
                    nSnsCode = -2;
                    strSnsDesc = "invalid from subno format";
                }
            }
            else
            {
                nSnsCode = -2;
                strSnsDesc = "invalid to subno format";
            }
            return succ;
        }
        /// <summary>
        /// Fetches one message from the server. The addresses and coding are copied out only when
        /// _DoSession returns true; on any failure they stay null and 0. The message text, if any,
        /// comes back in strSnsDesc from the response buffer.
        /// </summary>
        public bool GetSms(out int nSnsCode, out string strSnsDesc, out string strFromMsisdn, out string strToMsisdn, out int nCoding)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            strFromMsisdn = null;
            strToMsisdn = null;
            nCoding = 0;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            byte[] byteRequest = m_sns.MakeGetRequest();
            if ( this._DoSession(FUNCTION_GET, byteRequest, out nSnsCode, out strSnsDesc) )
            {
                strFromMsisdn = m_strGetFromMsisdn;
                strToMsisdn = m_strGetToMsisdn;
                nCoding = m_nGetCoding;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends the link request with no arguments. A transport failure or an empty response drops
        /// the connection and rotates the server like any other session, so a false result usually
        /// means LoginServer must be called again.
        /// </summary>
        public bool Link(out int nSnsCode, out string strSnsDesc)
        {
            nSnsCode = 0;
            strSnsDesc = null;
            if (this.IsBind() == false)
            {
                nSnsCode = -1;
                strSnsDesc = "no socket has been connected";
                return false;
            }

            byte[] byteRequest = m_sns.MakeLinkRequest();
            return this._DoSession(FUNCTION_LINK, byteRequest, out nSnsCode, out strSnsDesc);
        }
        /// <summary>
        /// Safe to call at any time, including when nothing is connected. Clearing the field is
        /// what lets _Bind create a new socket and makes IsBind report false.
        /// </summary>
        public void Unbind()
        {
            if (m_socket != null)
            {
                try
                {
                    m_socket.Shutdown(SocketShutdown.Both);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // A connection that the peer has reset, or one that never connected, can no
                    // longer be shut down. It is closed all the same.
                }
                // Close runs even when Shutdown threw, so the socket's handle is released on every
                // path through this block.
                m_socket.Close();
            }
            m_socket = null;
        }
    }
}
