// Stand-in for the SMS gateway server, which can't be had here; it is not the real gateway.
// It answers the client's fixed-size requests on 127.0.0.1 for one account, and keeps the
// messages sent and the inboxes in memory for the life of the process.
#region Using
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TORRERO.SnsClient.Protocol;
#endregion

namespace SnsGateway
{
    #region Class GatewayRequest
    /// <summary>
    /// A request read back from the fields that SnsRequest.ToEncode lays out, and the reply
    /// that SnsResponse.ToDecode reads.
    /// </summary>
    internal class GatewayRequest : SnsConstants
    {
        public byte type;
        public byte coding;
        public byte[] byteID = new byte[SNS_MAX_ID_LEN + 1];  // expiry hours, minutes and UDHI flag on a send
        public string strID;
        public string strPassword;
        public string strMsisdn;
        public string strMessageID;
        public byte[] byteMessage;

        public GatewayRequest(byte[] byteRequest)
        {
            type = byteRequest[0];
            coding = byteRequest[1];
            int nbegin = 4;
            Array.Copy(byteRequest, nbegin, byteID, 0, byteID.Length);
            strID = _ByteArrayToString(byteRequest, nbegin, SNS_MAX_ID_LEN + 1);
            nbegin += SNS_MAX_ID_LEN + 1;
            strPassword = _ByteArrayToString(byteRequest, nbegin, SNS_MAX_PASSWD_LEN + 1);
            nbegin += SNS_MAX_PASSWD_LEN + 1;
            strMsisdn = _ByteArrayToString(byteRequest, nbegin, SNS_MAX_MSISDN_LEN_INTERNATIONAL + 1);
            nbegin += SNS_MAX_MSISDN_LEN_INTERNATIONAL + 1;
            strMessageID = _ByteArrayToString(byteRequest, nbegin, SNS_MAX_RETID_LEN_INTERNATIONAL + 1);
            nbegin += SNS_MAX_RETID_LEN_INTERNATIONAL + 1;
            byteMessage = new byte[Math.Min((int)byteRequest[2], SNS_MAX_MSG_LEN + 1)];
            Array.Copy(byteRequest, nbegin, byteMessage, 0, byteMessage.Length);
        }

        public static byte[] MakeResponse(byte code, byte coding, string strSender, string strRecipient, byte[] byteBuffer)
        {
            byte[] byteResponse = new byte[SNS_RESPONSE_SIZE];
            byteResponse[0] = code;
            byteResponse[1] = coding;
            byteResponse[2] = (byte)byteBuffer.Length;
            int nbegin = 3;
            foreach (string strMsisdn in new string[] { strSender, strRecipient })
            {
                byte[] byteMsisdn = Encoding.ASCII.GetBytes(strMsisdn ?? "");
                Array.Copy(byteMsisdn, 0, byteResponse, nbegin, Math.Min(byteMsisdn.Length, SNS_MAX_MSISDN_LEN));
                nbegin += SNS_MAX_MSISDN_LEN + 1;
            }
            Array.Copy(byteBuffer, 0, byteResponse, nbegin, Math.Min(byteBuffer.Length, SNS_MAX_MSG_LEN + 1));
            return byteResponse;
        }
    }
    #endregion

    #region Class GatewayMessage
    internal class GatewayMessage
    {
        public string strID;
        public string strSender;
        public string strRecipient;
        public byte coding;
        public byte[] byteMessage;
        public int nExpiryHours;
        public int nExpiryMinutes;
        public bool bUDHI;
        public bool bFetched;       // taken out of the inbox by a get
    }
    #endregion

    #region Class GatewayServer
    public class GatewayServer
    {
        #region 成員變數
        private readonly TcpListener m_listener;
        private readonly string m_strAccount;
        private string m_strPassword;
        private readonly List<GatewayMessage> m_messages = new List<GatewayMessage>();
        private readonly List<Socket> m_clients = new List<Socket>();
        private readonly object m_lock = new object();
        private int m_nLastID;
        #endregion

        /// <summary>
        /// Port 0 takes a free port; Port then tells which.
        /// </summary>
        public GatewayServer(int nPort, string strAccount, string strPassword)
        {
            m_listener = new TcpListener(IPAddress.Loopback, nPort);
            m_strAccount = strAccount;
            m_strPassword = strPassword;
        }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(_Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes every client connection, so the clients see the peer gone.
        /// </summary>
        public void Stop()
        {
            m_listener.Stop();
            lock (m_clients)
            {
                foreach (Socket client in m_clients)
                {
                    try
                    {
                        client.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException)
                    {
                    }
                    client.Close();
                }
                m_clients.Clear();
            }
        }

        /// <summary>
        /// Drops every client connection with a TCP reset, as a gateway that fails does, and goes
        /// on listening.
        /// </summary>
        public void Reset()
        {
            lock (m_clients)
            {
                foreach (Socket client in m_clients)
                {
                    client.LingerState = new LingerOption(true, 0);
                    client.Close();
                }
                m_clients.Clear();
            }
        }

        private void _Accept()
        {
            try
            {
                while (true)
                {
                    Socket client = m_listener.AcceptSocket();
                    lock (m_clients)
                    {
                        m_clients.Add(client);
                    }
                    new Thread(() => _Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// One thread a connection: each request is read whole and answered in one send.
        /// </summary>
        private void _Serve(Socket client)
        {
            byte[] byteRequest = new byte[SnsConstants.SNS_REQUEST_SIZE_INTERNATIONAL];
            bool bChecked = false;
            try
            {
                while (_ReadWhole(client, byteRequest))
                {
                    client.Send(_Answer(new GatewayRequest(byteRequest), ref bChecked));
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (m_clients)
            {
                m_clients.Remove(client);
            }
            client.Close();
        }

        private static bool _ReadWhole(Socket client, byte[] byteRequest)
        {
            int nRead = 0;
            while (nRead < byteRequest.Length)
            {
                int nBytes = client.Receive(byteRequest, nRead, byteRequest.Length - nRead, SocketFlags.None);
                if (nBytes == 0)
                {
                    return false;
                }
                nRead += nBytes;
            }
            return true;
        }

        private static byte[] _Reply(byte code, string strText)
        {
            return GatewayRequest.MakeResponse(code, SnsConstants.SNS_CODING_DEFAULT, null, null, Encoding.ASCII.GetBytes(strText));
        }

        private static bool _IsOneOf(byte type, params byte[] types)
        {
            return Array.IndexOf(types, type) >= 0;
        }

        private byte[] _Answer(GatewayRequest req, ref bool bChecked)
        {
            lock (m_lock)
            {
                if (req.type == SnsRequest.SNS_SERV_CHECK)
                {
                    bChecked = req.strID == m_strAccount && req.strPassword == m_strPassword;
                    return bChecked ? _Reply(SnsResponse.SNS_LOGIN_OK, "login ok")
                                    : _Reply(SnsResponse.SNS_LOGIN_FAIL_ACCOUNT_OR_PASSWORD, "invalid account or password");
                }
                if (!bChecked)
                {
                    // the global error that shares code 13 with a query result
                    return _Reply(SnsResponse.SNS_QUERY_FINAL_EQUIPMENT_ERROR, "ID/Password has not been checked");
                }
                if (req.type == SnsRequest.SNS_SERV_EDIT_PASSWD)
                {
                    m_strPassword = req.strPassword;
                    return _Reply(SnsResponse.SNS_EDIT_PASSWD_OK, "password changed");
                }
                if (_IsOneOf(req.type, SnsRequest.SNS_SERV_SEND, SnsRequest.SNS_SERV_SEND_WITH_SUBNO,
                             SnsRequest.SNS_SERV_SEND_WITH_RECV_SUBNO, SnsRequest.SNS_SERV_SEND_WITH_ALL_SUBNO))
                {
                    GatewayMessage message = new GatewayMessage();
                    message.strID = (++m_nLastID).ToString("D10");
                    message.strSender = req.strMessageID;
                    message.strRecipient = req.strMsisdn;
                    message.coding = req.coding;
                    message.byteMessage = req.byteMessage;
                    message.nExpiryHours = req.byteID[0];
                    message.nExpiryMinutes = req.byteID[1];
                    message.bUDHI = (req.byteID[2] & SnsRequest.SNS_ID2_FLAG_UDHI) != 0;
                    m_messages.Add(message);
                    return _Reply(SnsResponse.SNS_SEND_OK, message.strID);
                }
                if (_IsOneOf(req.type, SnsRequest.SNS_SERV_QUERY, SnsRequest.SNS_SERV_QUERY_WITH_SUBNO,
                             SnsRequest.SNS_SERV_QUERY_WITH_RECV_SUBNO, SnsRequest.SNS_SERV_QUERY_WITH_ALL_SUBNO))
                {
                    bool bFound = m_messages.Exists(m => m.strID == req.strMessageID && m.strRecipient == req.strMsisdn);
                    return bFound ? _Reply(SnsResponse.SNS_QUERY_FINAL_SEND_SUCC, "delivered")
                                  : _Reply(SnsResponse.SNS_QUERY_SYSTEM_NO_DATA, "no data");
                }
                if (req.type == SnsRequest.SNS_SERV_GET)
                {
                    GatewayMessage message = m_messages.Find(m => !m.bFetched && m.strRecipient.StartsWith(m_strAccount));
                    if (message == null)
                    {
                        return _Reply(SnsResponse.SNS_GET_NODATA, "no data");
                    }
                    message.bFetched = true;
                    return GatewayRequest.MakeResponse(SnsResponse.SNS_GET_OK, message.coding, message.strSender, message.strRecipient, message.byteMessage);
                }
                if (req.type == SnsRequest.SNS_SERV_LINK)
                {
                    return _Reply(SnsResponse.SNS_LINK_OK, "link ok");
                }
                // the global error that shares code 12 with a query result
                return _Reply(SnsResponse.SNS_QUERY_FINAL_MOBILE_NOT_RECEIVE, "Format error: unknown type " + req.type);
            }
        }
    }
    #endregion
}
