/*
 * Exposes an SMS gateway client to COM callers as one object that wraps an SnsSocket for network
 * requests and a UtilMessage for text checks, encoding and splitting. Each network method first
 * clears the last result with _clearError. It then passes the response code and description fields
 * as out arguments to the socket call, stores a message ID after a successful send, and returns
 * the code. Separate getters read those fields afterwards, so a caller must read them before the
 * next call overwrites them. Login takes no address or credentials of its own; those reach the
 * same SnsSocket through InitRemoteServer. Hex helpers turn text into space-separated byte strings
 * and back, and GetTotalSplitHexMessage and GetSplitHexMessage cut a long hex payload into parts.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;

namespace TORRERO.SNSCOMSERVER
{
	/// <summary>
	/// With ClassInterfaceType.None, COM generates no class interface for this type, while
	/// ComVisible(true) makes the class visible to COM registration.
	/// </summary>
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[ComVisible(true)]
	public class SnsComObject3
	{
		/// <summary>
		/// Response code of the most recent operation. Each network method returns it, and
		/// validation failures in the binary senders set it to -2.
		/// </summary>
		private int      m_nRespCode;
        /// <summary>
        /// Description paired with m_nRespCode. After a successful long or binary send it also
        /// carries the message ID, and after GetMessage it carries the received text.
        /// </summary>
        private string   m_strRespDesc = null;
        /// <summary>
        /// Message ID of the last successful send. _clearError leaves it alone, so after a failed
        /// send GetMsgID still shows the previous send's ID; it is null before any send has
        /// succeeded.
        /// </summary>
        private string   m_strMsgID;
        /// <summary>
        /// Sender and receiver numbers of the last received message, filled by GetMessage through
        /// out arguments and reset to null by every _clearError.
        /// </summary>
        private string   m_strFromMsisdn = null;
        private string   m_strToMsisdn = null;
        /// <summary>
        /// Received text, set only when GetSms reports success; otherwise it stays null from
        /// _clearError.
        /// </summary>
        private string   m_strRecvSMS = null;
        /// <summary>
        /// Coding value of the last received message, read by GetIsEnglish. Every GetMessage
        /// overwrites it through its out argument, but _clearError does not reset it, and it starts
        /// at 0.
        /// </summary>
        private int      m_nRecvCoding;

        /// <summary>
        /// One socket client per object, so its connection and bind state are shared by every
        /// login, send, query and receive method here.
        /// </summary>
        private TORRERO.SnsClient.SnsSocket m_sns =
            new TORRERO.SnsClient.SnsSocket();

        /// <summary>
        /// Text utility used for English checks, byte conversions, special-symbol counts and the
        /// splitting of plain text messages.
        /// </summary>
        private TORRERO.SnsClient.Protocol.UtilMessage m_util =
            new TORRERO.SnsClient.Protocol.UtilMessage();


		/// <summary>
		/// Does nothing; the socket and the utility are created by the field initializers.
		/// </summary>
		public SnsComObject3()
		{
		}

        #region InitRemoteServer
        /// <summary>
        /// 設定Client可做TCP Socket連線的遠端Server IP 位址與 Port
        /// </summary>
        /// <param name="strSnsIPList">SNS Server IP List</param>
        /// <param name="strSnsPortList">SNS Server IP Port List</param>
        /// <param name="strSnsAccount">使用者Account</param>
        /// <param name="strSnsPassword">使用者Password</param>
        public void InitRemoteServer(string strSnsIPList,
                                     string strSnsPortList,
                                     string strSnsAccount,
                                     string strSnsPassword)
        {
            //----------------------------------
            // 此為套件內部 Socket 之連線及通訊
            // 逾時設定值就是 TimeToLive 設定值
            //----------------------------------
            int ttl = 15;

            // Passes a fixed 15 as the last argument, so a COM caller cannot change the socket
            // timeout through this method; the IP and port lists are handed to the socket as
            // given, without any parsing here.
            m_sns.InitRemoteServer(strSnsIPList,
                                   strSnsPortList, 
                                   strSnsAccount,
                                   strSnsPassword,
                                   ttl);
        }
        #endregion
        #region GetSnsIP(), GetSnsPort()
        /// <summary>
        /// 取回可以連線的Server IP List字串
        /// </summary>
        public string GetSnsIPList()
        {
            return m_sns.GetSnsIPList();
        }

        /// <summary>
        /// 取回可以連線的Server Port List字串
        /// </summary>
        public string GetSnsPortList()
        {
            return m_sns.GetSnsPortList();
        }

        /// <summary>
        /// 取回是否可有連線的Server IP字串
        /// </summary>
        public string GetServerIP()
        {
            // GetServerIP and GetServerPort ask the socket for a single address and port, separate
            // from the configured lists that GetSnsIPList and GetSnsPortList return.
            return m_sns.GetSnsIP();
        }

        /// <summary>
        /// 取回是否可有連線的Server Port號碼
        /// </summary>
        public int GetServerPort()
        {
            return m_sns.GetSnsPort();
        }
        #endregion
        #region IsPureEnglishMessage(), IsPureEnglishByteArray(), CountPureEnglishSpecialSymbol()
        /// <summary>
        /// 判斷此字串是否為純English字元
        /// </summary>
        /// <param name="strMessage">輸入字串</param>
        /// <returns>是或否</returns>
        public bool IsPureEnglishMessage(string strMessage)
        {
            // GetByteArrayLength relies on this result to choose between ASCII and UTF-16BE
            // conversion.
            return m_util.IsPureEnglishText(strMessage);
        }

        /// <summary>
        /// 判斷此byte[]是否為純English字元
        /// </summary>
        /// <param name="byteMessage">輸入byte[]</param>
        /// <returns>是或否</returns>
        public bool IsPureEnglishByteArray(byte[] byteMessage)
        {
            return m_util.IsPureEnglishByteArray(byteMessage);
        }

        /// <summary>
        /// 依照HEX 字串判斷此byte[]是否為純English字元,每個byte使用兩位16進位表示法，byte之間可以空白分隔
        /// </summary>
        /// <param name="strHexString">輸入的HEX文字</param>
        /// <returns>是或否</returns>
        public bool IsPureEnglishHexString(string strHexString)
        {
            // Hex text is parsed first. A string that is too short or cannot be parsed gives null,
            // and that null is passed on to IsPureEnglishByteArray unchanged.
            byte[] byteMessage = GetByteArrayFromHexString(strHexString);

            return IsPureEnglishByteArray(byteMessage);
        }

        /// <summary>
        /// 判斷純英數訊息中特殊符號個數
        /// </summary>
        /// <param name="strMessage">輸入訊息字串</param>
        /// <returns>特殊格式之個數</returns>
        public int CountPureEnglishSpecialSymbol(string strMessage)
        {
            // Works on the string. The hex split methods call the byte-array overload of
            // CountSmsSpecialAscii instead and add its count to the byte length when deciding
            // whether a part fits.
            return m_util.CountSmsSpecialAscii(strMessage);
        }
        #endregion
        #region GetTotalSplit(), GetSplitMessage()
        /// <summary>
        /// 判斷簡訊長短法則，並取得總共有幾則
        /// </summary>
        /// <param name="strLongMessage">長簡訊內容</param>
        /// <param name="bUDHI">是否需加入UDHI</param>
        /// <param name="bEnglish">是否為純英數訊息</param>
        /// <returns>共分幾則簡訊</returns>
        public int GetTotalSplit(string strLongMessage,
                                 bool bUDHI, 
                                 bool bEnglish)
        {
            // Plain-text counterpart to GetTotalSplitHexMessage, computed entirely by UtilMessage.
            // Pass the same bUDHI and bEnglish to GetSplitSMS so the parts line up with this
            // total.
            return m_util.CountTotalSplitSMS(strLongMessage,
                                             bUDHI,
                                             bEnglish);
        }

        /// <summary>
        /// 依長短簡訊法則切割
        /// </summary>
        /// <param name="strLongMessage">長簡訊內容</param>
        /// <param name="bUDHI">是否需加入UDHI</param>
        /// <param name="nCURR_SPLIT">切割第幾個部分</param>
        /// <param name="nTOTAL_SPLIT">總共分割幾個部分</param>
        /// <param name="bEnglish">是否純英數</param>
        /// <returns>切割後一個部分的長簡訊</returns>
        public string GetSplitSMS(string strLongMessage, 
                                  bool bUDHI,
                                  int nCURR_SPLIT, 
                                  int nTOTAL_SPLIT, 
                                  bool bEnglish)
        {
            // Returns part nCURR_SPLIT of nTOTAL_SPLIT as computed by UtilMessage. The result can
            // be sent with SubmitLongMessage using the same part numbers.
            return m_util.GetSplitSMS(strLongMessage, 
                                      bUDHI,
                                      nCURR_SPLIT,
                                      nTOTAL_SPLIT,
                                      bEnglish);
        }
        #endregion

        /// <summary>
        /// Resets the per-call result fields before each network operation. It leaves m_strMsgID
        /// and m_nRecvCoding untouched, so those keep their values from earlier calls.
        /// </summary>
        private void _clearError()
        {
            m_nRespCode  = 0;
            m_strRespDesc  = null;
            m_strFromMsisdn = null;
            m_strToMsisdn  = null;
            m_strRecvSMS   = null;
        }

        /// <summary>
        /// 取回最近一次執行動作所回傳的值
        /// </summary>
        public string GetRespDesc()
        {
            // Returns whatever the last operation wrote: a server description, a local validation
            // message, a message ID after a long or binary send, or the received text after
            // GetMessage. It is null right after _clearError until something sets it.
            return m_strRespDesc;
        }
        #region IsBind()
        /// <summary>
        /// 是否已經登入
        /// </summary>
        /// <returns>登入狀態(已連線/未登入) </returns>
        public bool IsBind()
        {
            // Reads the socket's bind state; Logout uses the same check before unbinding.
            return m_sns.IsBind();
        }
        #endregion
        #region Login()
        /// <summary>
        /// 連線並登入
        /// </summary>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int Login()
        {
            _clearError();

            // When LoginServer returns true, the code is mapped: SNS_LOGIN_OK becomes 0,
            // SNS_LOGIN_FAIL_ACCOUNT_OR_PASSWORD becomes 1, and any other code passes through
            // unchanged. When it returns false, the raw code is returned. Either way the
            // description stays in m_strRespDesc for GetRespDesc.
            if (m_sns.LoginServer(out m_nRespCode, out m_strRespDesc))
            {
                if (m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_LOGIN_OK)
                {
                    return 0;
                }
                else if (m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_LOGIN_FAIL_ACCOUNT_OR_PASSWORD)
                {
                    return 1;
                }
                else
                {
                    return m_nRespCode;
                }
            }
            else
            {
                return m_nRespCode;
            }
        }
        #endregion
        #region EditPassword()
        /// <summary>
        /// 修改密碼
        /// </summary>
        /// <param name="strNewPassword">新密碼</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int EditPassword(string strNewPassword)
        {
            _clearError();
            // The raw response code is returned whichever way EditPasswd's bool comes out, so the
            // caller tells success from failure by the code alone.
            if (m_sns.EditPasswd(strNewPassword,
                                 out m_nRespCode,
                                 out m_strRespDesc))
            {
                return m_nRespCode;
            }
            else
            {
                return m_nRespCode;
            }
        }
        #endregion
        #region GetMsgID()
        /// <summary>
        /// 取回Server回傳的MsgID
        /// </summary>
        /// <returns>Server回傳的MsgID</returns>
        public string GetMsgID()
        {
            return m_strMsgID;
        }
        /// <summary>
        /// 發送ASCII純文字短訊
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitMessage(string strFromMsisdn,
                                 string strToMsisdn,
                                 string strSMS,
                                 int nExpiredMinutes)
        {
            _clearError();

            // The ID is fetched from the socket only when SendSms returns true and the code equals
            // SNS_SEND_OK; otherwise m_strMsgID keeps its earlier value. The code is returned
            // either way, and the three subno variants below repeat this pattern.
            bool bRet = m_sns.SendSms(strFromMsisdn,
                                      strToMsisdn,
                                      strSMS,
                                      nExpiredMinutes,
                                      out m_nRespCode,
                                      out m_strRespDesc);

            if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = m_sns.GetMsgID();
            }

            return m_nRespCode;
        }
        #endregion
        #region SubmitMessageWithSubno()
        /// <summary>
        /// 不同收發號碼之發送ASCII純文字短訊
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitMessageWithSubno(string strFromSubno,
                                          string strToMsisdn,
                                          string strSMS,
                                          int nExpiredMinutes)
        {
            _clearError();

            // Same flow as SubmitMessage, except that the sender is given as a subno and the
            // request goes through SendSmsWithSubno.
            bool bRet = m_sns.SendSmsWithSubno(strFromSubno,
                                               strToMsisdn,
                                               strSMS,
                                               nExpiredMinutes,
                                               out m_nRespCode,
                                               out m_strRespDesc);

            if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = m_sns.GetMsgID();
            }

            return m_nRespCode;
        }
        #endregion
        #region SubmitMessageWithRecvSubno()
        /// <summary>
        /// 傳送時才修改接收端號碼之發送ASCII純文字短訊
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitMessageWithRecvSubno(string strFromMsisdn,
                                              string strToSubno,
                                              string strSMS,
                                              int nExpiredMinutes)
        {
            _clearError();

            // Same flow as SubmitMessage, except that only the receiver is given as a subno.
            bool bRet = m_sns.SendSmsWithRecvSubno(strFromMsisdn,
                                                   strToSubno,
                                                   strSMS,
                                                   nExpiredMinutes,
                                                   out m_nRespCode,
                                                   out m_strRespDesc);

            if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = m_sns.GetMsgID();
            }

            return m_nRespCode;
        }
        #endregion
        #region SubmitMessageWithAllSubno()
        /// <summary>
        /// 傳送時才修改收發號碼之發送ASCII純文字短訊
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitMessageWithAllSubno(string strFromSubno,
                                             string strToSubno,
                                             string strSMS,
                                             int nExpiredMinutes)
        {
            _clearError();

            // Same flow as SubmitMessage, except that both numbers are given as subnos.
            bool bRet = m_sns.SendSmsWithAllSubno(strFromSubno,
                                                  strToSubno,
                                                  strSMS,
                                                  nExpiredMinutes,
                                                  out m_nRespCode,
                                                  out m_strRespDesc);

            if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
            {
                m_strMsgID = m_sns.GetMsgID();
            }

            return m_nRespCode;
        }
        #endregion
        #region SubmitLongMessage
        /// <summary>
        /// 發送長短訊
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="bUDHI">是否需加入UDHI</param>
        /// <param name="bEnglish">是否為純英數訊息</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nSerno">組長短訊的序號</param>
        /// <param name="nCurrSplit">此封包在長訊息中的編號</param>
        /// <param name="nTotalSplit">此組長訊息的長度</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitLongMessage(string strFromMsisdn,
                                     string strToMsisdn,
                                     bool   bUDHI,
                                     bool   bEnglish,
                                     string strSMS,
                                     int    nSerno,
                                     int    nCurrSplit,
                                     int    nTotalSplit,
                                     int    nExpiredMinutes)
        {
            _clearError();

            bool bRet = false;

            // The long-message path runs only when a UDH header is wanted and there is more than
            // one part. If bUDHI is false or nTotalSplit is 1 or less, the call falls through to
            // SubmitMessage, which ignores bEnglish, nSerno and nCurrSplit. For example, bUDHI
            // true with nTotalSplit 3 goes to SendLongSms, while nTotalSplit 1 is sent as a short
            // message.
            if (bUDHI && nTotalSplit > 1)
            {
                bRet = m_sns.SendLongSms(strFromMsisdn,
                                         strToMsisdn,
                                         bEnglish,
                                         strSMS,
                                         nSerno,
                                         nCurrSplit,
                                         nTotalSplit,
                                         nExpiredMinutes,
                                         out m_nRespCode,
                                         out m_strRespDesc);

                if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                {
                    // On this path the message ID comes from the response description, not from
                    // m_sns.GetMsgID as in the short senders.
                    m_strMsgID = m_strRespDesc;
                }

                return m_nRespCode;
            }
            else
            {
                // 直接呼叫短訊發送
                return SubmitMessage(strFromMsisdn,
                                     strToMsisdn,
                                     strSMS,
                                     nExpiredMinutes);
            }
        }

        /// <summary>
        /// 不同收發號碼之發送長短訊
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitLongMessageWithSubno(string strFromSubno,
                                              string strToMsisdn,
                                              bool bUDHI,
                                              bool bEnglish,
                                              string strSMS,
                                              int nSerno,
                                              int nCurrSplit,
                                              int nTotalSplit,
                                              int nExpiredMinutes)
        {
            _clearError();

            bool bRet = false;

            // Same rule as SubmitLongMessage: only bUDHI with more than one part uses the long
            // subno sender, and everything else goes to SubmitMessageWithSubno.
            if (bUDHI && nTotalSplit > 1)
            {
                //-----------------------------------------
                // 發送中繼碼長短訊
                //-----------------------------------------
                bRet = m_sns.SendLongSmsWithSubno(strFromSubno,
                                                  strToMsisdn,
                                                  bEnglish,
                                                  strSMS,
                                                  nSerno,
                                                  nCurrSplit,
                                                  nTotalSplit,
                                                  nExpiredMinutes,
                                                  out m_nRespCode,
                                                  out m_strRespDesc);

                if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                {
                    // As in SubmitLongMessage, the ID is taken from the description.
                    m_strMsgID = m_strRespDesc;
                }

                return m_nRespCode;
            }
            else
            {
                // 直接呼叫短訊發送
                return SubmitMessageWithSubno(strFromSubno,
                                              strToMsisdn,
                                              strSMS,
                                              nExpiredMinutes);
            }
        }

        /// <summary>
        /// 傳送時才修改接收端號碼之發送長短訊
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitLongMessageWithRecvSubno(string strFromMsisdn,
                                                  string strToSubno,
                                                  bool bUDHI,
                                                  bool bEnglish,
                                                  string strSMS,
                                                  int nSerno,
                                                  int nCurrSplit,
                                                  int nTotalSplit,
                                                  int nExpiredMinutes)
        {
            _clearError();

            bool bRet = false;

            // Long receiver-subno send under the same bUDHI and part-count rule; the fallback is
            // SubmitMessageWithRecvSubno.
            if (bUDHI && nTotalSplit > 1)
            {
                //-----------------------------------------
                // 發送中繼碼長短訊
                //-----------------------------------------
                bRet = m_sns.SendLongSmsWithRecvSubno(strFromMsisdn,
                                                      strToSubno,
                                                      bEnglish,
                                                      strSMS,
                                                      nSerno,
                                                      nCurrSplit,
                                                      nTotalSplit,
                                                      nExpiredMinutes,
                                                      out m_nRespCode,
                                                      out m_strRespDesc);

                if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                {
                    // As in SubmitLongMessage, the ID is taken from the description.
                    m_strMsgID = m_strRespDesc;
                }

                return m_nRespCode;
            }
            else
            {
                // 直接呼叫短訊發送
                return SubmitMessageWithRecvSubno(strFromMsisdn,
                                                  strToSubno,
                                                  strSMS,
                                                  nExpiredMinutes);
            }
        }

        /// <summary>
        /// 傳送時才修改收發號碼之發送長短訊
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strSMS">短訊</param>
        /// <param name="nExpiredMinutes">逾時分鐘數</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitLongMessageWithAllSubno(string strFromSubno,
                                                 string strToSubno,
                                                 bool bUDHI,
                                                 bool bEnglish,
                                                 string strSMS,
                                                 int nSerno,
                                                 int nCurrSplit,
                                                 int nTotalSplit,
                                                 int nExpiredMinutes)
        {
            _clearError();

            bool bRet = false;

            // Long send with both numbers as subnos under the same rule; the fallback is
            // SubmitMessageWithAllSubno.
            if (bUDHI && nTotalSplit > 1)
            {
                //-----------------------------------------
                // 發送中繼碼長短訊
                //-----------------------------------------
                bRet = m_sns.SendLongSmsWithAllSubno(strFromSubno,
                                                         strToSubno,
                                                         bEnglish,
                                                         strSMS,
                                                         nSerno,
                                                         nCurrSplit,
                                                         nTotalSplit,
                                                         nExpiredMinutes,
                                                         out m_nRespCode,
                                                         out m_strRespDesc);

                if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                {
                    // As in SubmitLongMessage, the ID is taken from the description.
                    m_strMsgID = m_strRespDesc;
                }

                return m_nRespCode;
            }
            else
            {
                // 直接呼叫短訊發送
                return SubmitMessageWithAllSubno(strFromSubno,
                                                 strToSubno,
                                                 strSMS,
                                                 nExpiredMinutes);
            }
        }
        #endregion

        #region ToUcs16BeByteArray, GetStringFromUcs16BeByteArray
        /// <summary>
        /// 傳入Unicode(UTF16BE) Message字串傳出byte[]
        /// </summary>
        /// <param name="strMessage">輸入Unicode Message字串</param>
        /// <returns>傳出的byte[]</returns>
        public byte[] ToUcs16BeByteArray(string strMessage)
        {
            return m_util.ToUnicodeByteArray(strMessage);
        }

        /// <summary>
        /// 傳入ASCII Message字串傳出byte[]
        /// </summary>
        /// <param name="strMessage">輸入ASCII Message字串</param>
        /// <returns>傳出的byte[]</returns>
        public byte[] ToAsciiByteArray(string strMessage)
        {
            return m_util.ToAsciiByteArray(strMessage);
        }

        /// <summary>
        /// 傳入byte[]傳出Hex字串
        /// </summary>
        /// <param name="byteMessage">輸入byte[]</param>
        /// <returns>傳出的Hex字串</returns>
        public string GetHexStringFromByteArray(byte[] byteMessage)
        {
            // Each byte becomes two uppercase hex digits followed by a space, so the result keeps
            // a trailing space; {0x0A, 0xFF} gives "0A FF ". Null or empty input gives an empty
            // string, not null.
            StringBuilder sb = new StringBuilder();

            if (byteMessage != null && byteMessage.Length > 0)
            {
                for (int i = 0; i < byteMessage.Length; i++)
                {
                    sb.Append(String.Format("{0:X2}", byteMessage[i]));
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 傳入Unicode(UTF16BE)的byte[]傳出訊息字串
        /// </summary>
        /// <param name="byteMessage">輸入Unicode(UTF16BE)的byte[]</param>
        /// <returns>傳出訊息</returns>
        public string GetStringFromUcs16BeByteArray(byte[] byteMessage)
        {
            return m_util.ToUnicodeMessage(byteMessage);
        }

        /// <summary>
        /// 先將Message轉成Unicode(UTF16BE) byte[]，在轉成Hex字串
        /// </summary>
        /// <param name="strMessage">輸入Message字串</param>
        /// <returns>傳出Hex字串之Message</returns>
        public string GetUcs16BeHexString(string strMessage)
        {
            // For any non-empty result the third character is a space, so
            // GetByteArrayFromHexString reads the output back in its spaced form.
            byte[] bytes = ToUcs16BeByteArray(strMessage);

            return GetHexStringFromByteArray(bytes);
        }

        /// <summary>
        /// 傳入ASCII的byte[]傳出訊息字串
        /// </summary>
        /// <param name="byteMessage">輸入ASCII的byte[]</param>
        /// <returns>傳出訊息</returns>
        public string GetStringFromAsciiByteArray(byte[] byteMessage)
        {
            return m_util.ToAsciiMessage(byteMessage);
        }

        /// <summary>
        /// 先將Message轉成Ascii byte[]，在轉成Hex字串
        /// </summary>
        /// <param name="strMessage">輸入Message字串</param>
        /// <returns>傳出Hex字串之Message</returns>
        public string GetAsciiHexString(string strMessage)
        {
            byte[] bytes = ToAsciiByteArray(strMessage);

            return GetHexStringFromByteArray(bytes);
        }

        /// <summary>
        /// 取回Message轉成byte[]之長度
        /// </summary>
        /// <param name="strMessage">輸入Message字串</param>
        /// <returns>傳出長度</returns>
        public int GetByteArrayLength(string strMessage)
        {
            // Pure English text is measured as ASCII bytes and anything else as UTF-16BE bytes. A
            // null array from either conversion counts as 0.
            byte[] bytes = (IsPureEnglishMessage(strMessage)) ? ToAsciiByteArray(strMessage) : ToUcs16BeByteArray(strMessage);

            return (bytes != null) ? bytes.Length : 0;
        }

        /// <summary>
        /// 傳入Hex String訊息字串傳出byte[]。每兩位Hex為一個byte，byte之間可以空白分隔
        /// </summary>
        /// <param name="strHexMessage">輸入Hex字串</param>
        /// <returns>傳出byte[]</returns>
        public byte[] GetByteArrayFromHexString(string strHexMessage)
        {
            // Strings that are null or shorter than two characters give null, and so does any
            // piece that fails to parse; callers therefore have to check for null.
            if (strHexMessage != null && strHexMessage.Length >= 2)
            {
                string strTemp = strHexMessage.Trim();
                string[] strHexPieces = null;
                byte[] bytes = null;

                //-----------------------------------------------
                // with or without blank 
                //-----------------------------------------------
                if ((strHexMessage.Length > 2) &&
                     (strHexMessage.Substring(2, 1).Equals(" ")))
                {
                    // The spaced form is chosen when the third character of the untrimmed input is
                    // a space. The trimmed text is then split on single spaces, one piece per
                    // byte, so "0A FF 01" gives the pieces "0A", "FF" and "01".
                    strHexPieces = strTemp.Split(" ".ToCharArray());

                    bytes = new byte[strHexPieces.Length];
                }
                else
                {
                    // Otherwise the trimmed text is cut into two-character pieces. An odd length
                    // drops the last character, so "0AFF1" yields 0x0A and 0xFF.
                    int len = strTemp.Length / 2;
                    strHexPieces = new string[len];
                    bytes = new byte[len];

                    for (int i = 0; i < len; i++)
                    {
                        strHexPieces[i] = strTemp.Substring(i * 2, 2);
                    }
                }

                //--------------------------
                // the real process
                //--------------------------
                for (int i = 0; i < bytes.Length; i++)
                {
                    try
                    {
                        // Each piece is read in base 16 by Convert.ToInt32, which accepts upper-
                        // and lowercase digits. The first piece it rejects makes the whole method
                        // return null rather than a partial array.
                        bytes[i] = (byte)Convert.ToInt32(strHexPieces[i], 16);
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }

                return bytes;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 二進位訊息、狀態查詢與收訊
        #region SubmitBinaryMessage, SubmitBinaryHexMessage
        /// <summary>
        /// 發送二進位訊息
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="nUDHI">此二進位訊息是否含有UDHI</param>
        /// <param name="nCoding">此二進位訊息TP_DCS(coding)欄位之值</param>
        /// <param name="strHexMessage">Hex文字</param>
        /// <param name="nHexMessageLen">Hex文字字串需截取之長度</param>
        /// <param name="nExpiredMinutes">逾時分鐘數設定</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitBinaryMessage(string strFromMsisdn,
                                       string strToMsisdn,
                                       int nUDHI,
                                       int nCoding,
                                       string strHexMessage,
                                       int nHexMessageLen,
                                       int nExpiredMinutes)
        {
            _clearError();

            // Validation runs in the order UDHI, coding, length. The first failure sets code -2
            // with a fixed description, and nothing is sent.
            if (nUDHI == 0 || nUDHI == 1)
            {
                if (nCoding >= 0 && nCoding <= 255)
                {
                    // 以防萬一
                    int nLen = (strHexMessage != null) ? strHexMessage.Length : 0;

                    // nHexMessageLen counts hex text characters, not bytes, and must not exceed
                    // the string's length. For "0A FF 01" with nHexMessageLen 5, only "0A FF" is
                    // parsed, giving two bytes. A null string with nHexMessageLen 0 passes this
                    // check.
                    if (nLen >= nHexMessageLen)
                    {
                        // 只取出有效長度
                        nLen = nHexMessageLen;

                        byte[] bytes = GetByteArrayFromHexString((strHexMessage != null) ? strHexMessage.Substring(0, nLen) : null);
                        
                        // The length sent is the number of bytes actually parsed. A parse failure
                        // sends a null array with length 0 rather than returning an error here.
                        int nUsefulLen = (bytes != null) ? bytes.Length : 0;

                        bool bUDHI = (nUDHI == 0) ? false : true;

                        // The range check above keeps this cast from losing bits.
                        byte coding = (byte)nCoding;

                        bool bRet = m_sns.SendBinary(strFromMsisdn,
                                                    strToMsisdn,
                                                    bUDHI,
                                                    coding,
                                                    bytes,
                                                    nUsefulLen,
                                                    nExpiredMinutes,
                                                    out m_nRespCode,
                                                    out m_strRespDesc);

                        if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                        {
                            // As with long sends, the ID is taken from the description.
                            m_strMsgID = m_strRespDesc;
                        }
                    }
                    else
                    {
                        m_nRespCode = -2;
                        m_strRespDesc = "invalid hex message length";
                    }
                }
                else
                {
                    m_nRespCode = -2;
                    m_strRespDesc = "invalid coding value (0-255)";
                }
            }
            else
            {
                m_nRespCode = -2;
                m_strRespDesc = "invalid udhi value (0 or 1)";
            }

            return m_nRespCode;
        }

        /// <summary>
        /// 發送二進位訊息
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="nUDHI">此二進位訊息是否含有UDHI</param>
        /// <param name="nCoding">此二進位訊息TP_DCS(coding)欄位之值</param>
        /// <param name="strHexString">Hex文字</param>
        /// <param name="nByteBufferSize">傳送的byte長度</param>
        /// <param name="nExpiredMinutes">逾時分鐘數設定</param>
        /// <returns>不成功則傳回錯誤代碼</returns>
        public int SubmitBinaryHexMessage(string strFromMsisdn,
                                          string strToMsisdn,
                                          int nUDHI,
                                          int nCoding,
                                          string strHexString,
                                          int nByteBufferSize,
                                          int nExpiredMinutes)
        {
            _clearError();

            if (nUDHI == 0 || nUDHI == 1)
            {
                if (nCoding >= 0 && nCoding <= 255)
                {
                    // Unlike SubmitBinaryMessage, the whole string is parsed, and the length
                    // passed on is the caller's nByteBufferSize, not the parsed byte count. A
                    // parse failure still reaches SendBinary as a null array.
                    byte[] bytes = GetByteArrayFromHexString(strHexString);

                    bool bUDHI = (nUDHI == 0) ? false : true;

                    byte coding = (byte)nCoding;

                    bool bRet = m_sns.SendBinary(strFromMsisdn,
                                                strToMsisdn,
                                                bUDHI,
                                                coding,
                                                bytes,
                                                nByteBufferSize,
                                                nExpiredMinutes,
                                                out m_nRespCode,
                                                out m_strRespDesc);

                    if (bRet && m_nRespCode == TORRERO.SnsClient.Protocol.SnsResponse.SNS_SEND_OK)
                    {
                        // The ID is taken from the description, as in SubmitBinaryMessage.
                        m_strMsgID = m_strRespDesc;
                    }
                }
                else
                {
                    m_nRespCode = -2;
                    m_strRespDesc = "invalid coding value (0-255)";
                }
            }
            else
            {
                m_nRespCode = -2;
                m_strRespDesc = "invalid udhi value (0 or 1)";
            }

            return m_nRespCode;
        }
        #endregion
        #region GetTotalSplitHexMessage, GetSplitHexMessage
        /// <summary>
        /// Counts the parts needed for the first nLongHexMessageLen hex characters of a payload. A
        /// part is 160 bytes, or 154 when nUDHI is non-zero and the payload is over 160 bytes;
        /// nUDHI is not consulted when the payload fits in 160. Give GetSplitHexMessage the same
        /// nUDHI and length so the count and the parts agree.
        /// </summary>
        public int GetTotalSplitHexMessage(int nUDHI, 
                                           string strLongHexMessage,
                                           int nLongHexMessageLen)
        {
            // A null string gives null bytes and a total length of 0, which falls into the
            // up-to-160 branch.
            byte[] bytes = GetByteArrayFromHexString((strLongHexMessage != null) ? strLongHexMessage.Substring(0, nLongHexMessageLen) : null);
     
            //----------------------------------
            // 是否為所有字拉丁字母内含有標點符號的ASCII Char
            //----------------------------------
            bool bEnglish = m_util.IsPureEnglishByteArray(bytes);

            int nTotalLen = (bytes != null) ? bytes.Length : 0;
            int nTotalSplit = 0;

            // Up to 160 bytes, a non-English payload is one part. An English payload is one part
            // if its byte count plus its special-symbol count still fits in 160, otherwise two;
            // for 150 bytes with 12 special symbols, 162 exceeds 160, so the answer is 2.
            if (nTotalLen <= 160)
            {
                if (bEnglish)
                {
                    int nTotalSpecialLen = m_util.CountSmsSpecialAscii(bytes, nTotalLen);
                    if ((nTotalLen + nTotalSpecialLen) <= 160)
                    {
                        nTotalSplit = 1;
                    }
                    else
                    {
                        nTotalSplit = 2;
                    }
                }
                else
                {
                    nTotalSplit = 1;
                }
            }
            else
            {
                bool bUDHI = (nUDHI == 0) ? false : true;

                // With nUDHI set, 154 leaves room for the six header bytes that GetSplitHexMessage
                // prepends ("05 00 03" plus serial, total and index): 160 - 6 = 154.
                int nEachLen = (bUDHI) ? 154 : 160;

                //--------------------------------
                // 純英數訊息需考慮特殊符號所佔長度，逐段計算
                //------------------------------
                if (bEnglish)
                {
                    int nStillLeftLen = 0;
                    int nHasSentLen = 0;
                    int sendLen = 0;

                    // English payloads are walked part by part. Each step takes up to nEachLen
                    // bytes, shrinks the part two bytes at a time until its length plus its
                    // special-symbol count fits, counts it, and advances by the part's final
                    // length until the end is reached.
                    while (true)
                    {
                        nStillLeftLen = nTotalLen - nHasSentLen;

                        sendLen = (nStillLeftLen > nEachLen) ? nEachLen : nStillLeftLen;

                        if (bEnglish)
                        {
                            byte[] bytesTemp = new byte[sendLen];
                            for (int i = 0; i < sendLen; i++)
                            {
                                bytesTemp[i] = bytes[nHasSentLen + i];
                            }

                            //--------------------
                            // 判斷是否要再減一個
                            //--------------------
                            while (true)
                            {
                                int nSpecialLen = m_util.CountSmsSpecialAscii(bytesTemp, sendLen);
                                if ((sendLen + nSpecialLen) <= nEachLen)
                                {
                                    break;
                                }

                                //--------------------
                                // 超出長度時需將長度減二
                                //--------------------
                                sendLen -= 2;
                            }
                        }

                        nTotalSplit++;

                        if ((nHasSentLen + sendLen) < nTotalLen)
                        {
                            nHasSentLen = nHasSentLen + sendLen;
                        }
                        else
                        {
                            break;
                        }

                    }//END; while(true)
                }
                else
                {
                    // Non-English payloads use ceiling division. For 400 bytes at 154 per part,
                    // 400 / 154 = 2, and because 2 * 154 = 308 is below 400 one more part is
                    // added, giving 3.
                    nTotalSplit = nTotalLen / nEachLen;

                    //------------------------
                    // 還有剩下的BYTES須待發送
                    //------------------------
                    if (nTotalSplit * nEachLen < nTotalLen)
                    {
                        nTotalSplit++;
                    }
                }
            }

            return nTotalSplit;
        }
        /// <summary>
        /// 切割長短訊，並加上UDHI，回代表切割後之字串
        /// </summary>
        /// <param name="nUDHI">是否需加入UDHI</param>
        /// <param name="strLongHexMessage">完整的訊息</param>
        /// <param name="nLongHexMessageLen">完整訊息中要切割的長度</param>
        /// <param name="nSerno">組長短訊的序號</param>
        /// <param name="nCURR_SPLIT">此封包在長訊息中的編號</param>
        /// <param name="nTOTAL_SPLIT">此組長訊息的長度</param>
        public string GetSplitHexMessage(int    nUDHI,
                                         string strLongHexMessage,
                                         int    nLongHexMessageLen,
                                         int    nSerno,
                                         int    nCURR_SPLIT,
                                         int    nTOTAL_SPLIT)
        {
            //----------------------
            // 是否需要加UDHI
            //----------------------
            bool bUDHI = (nUDHI == 0) ? false : true;

            // The first nLongHexMessageLen characters are parsed as in GetByteArrayFromHexString;
            // unparsable text returns null before any output is built.
            byte[] bytes = GetByteArrayFromHexString(strLongHexMessage.Substring(0, nLongHexMessageLen));
            if (bytes == null) return null;

            //----------------------------------
            // 是否為所有字拉丁字母内含有標點符號的ASCII Char
            //----------------------------------
            bool bEnglish = m_util.IsPureEnglishByteArray(bytes);

            try
            {
                StringBuilder sb = new StringBuilder();

                int nTotalEachLen = 160;
                // A UDH header is added only when nUDHI is non-zero and there is more than one
                // part, and then each part's data shrinks to 154 bytes. The serial is taken modulo
                // 256, and each header value is written as two lowercase hex digits: serial 300,
                // total 3 and part 2 give "05 00 03 2c 03 02 ".
                if (bUDHI && nTOTAL_SPLIT > 1)
                {
                    sb.Append("05 00 03 ");
                    sb.Append(String.Format("{0,2:x2}", nSerno % 256) + " ");
                    sb.Append(String.Format("{0,2:x2}", nTOTAL_SPLIT) + " ");
                    sb.Append(String.Format("{0,2:x2}", nCURR_SPLIT) + " ");
                    nTotalEachLen = 154;
                }

                int nHasSentLen = 0;
                int nSendingLen = 0;
                int bytesLen = bytes.Length;

                // 本次切割之內容
                byte[] sentBytes = null;
                // Parts are recomputed from the start up to nCURR_SPLIT, because under the English
                // rule each part's length depends on the parts before it; the part left in
                // sentBytes and nSendingLen after the loop is the one returned. If the data runs
                // out first, the loop stops and the last part is returned instead. With
                // nCURR_SPLIT of 0 or less, no part is taken and only the header, if any, is
                // returned.
                for (int nCurSplit = 1; nCurSplit <= nCURR_SPLIT; nCurSplit++)
                {
                    int nStillLeftLen = bytesLen - nHasSentLen;
                    nSendingLen = (nStillLeftLen > nTotalEachLen) ? nTotalEachLen : nStillLeftLen;

                    sentBytes = new byte[nSendingLen];
                    for (int i = 0; i < nSendingLen; i++)
                    {
                        sentBytes[i] = bytes[nHasSentLen + i];
                    }

                    //--------------------
                    // 判斷是否要再減一個
                    //--------------------
                    if (bEnglish)
                    {
                        // Same shrink rule as GetTotalSplitHexMessage: drop two bytes at a time
                        // until the part length plus its special-symbol count fits nTotalEachLen.
                        // sentBytes keeps its full allocation, and only its first nSendingLen
                        // bytes are output.
                        while (true)
                        {
                            int nSpecialLen = m_util.CountSmsSpecialAscii(sentBytes, nSendingLen);
                            if ((nSendingLen + nSpecialLen) <= nTotalEachLen)
                            {
                                break;
                            }

                            //--------------------
                            // 超出長度時需將長度減二
                            //--------------------
                            nSendingLen -= 2;
                        }
                    }

                    //-------------------------
                    // 非最後一次切割
                    //-------------------------
                    if ((nHasSentLen + nSendingLen) < bytesLen)
                    {
                        nHasSentLen = nHasSentLen + nSendingLen;
                    }
                    else
                        break;
                }

                // 構成封包
                for (int i = 0; i < nSendingLen; i++)
                {
                    // Data bytes are written in the same lowercase two-digit form, and Trim
                    // removes the final trailing space.
                    sb.Append(String.Format("{0,2:x2}", sentBytes[i]) + " ");
                }

                return sb.ToString().Trim();
            }
            catch (Exception)
            {
                // Any exception inside the try returns null instead of propagating to the COM
                // caller.
                return null;
            }
        }

        #endregion
        #region QueryMessageStatus, QueryMessageStatusWithRecvSubno
        /// <summary>
        /// 查詢訊息傳遞狀態
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="strMsgID">原封包取回來的MessageID值</param>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int QueryMessageStatus(string strFromMsisdn,
                                      string strToMsisdn,
                                      string strMsgID)
        {
            _clearError();

            // The status code and its description come back through the out arguments. The bool
            // result of QueryStatus is not consulted, and the code is returned as is. The three
            // query variants below follow the same pattern with subno forms of the numbers.
            m_sns.QueryStatus(strFromMsisdn,
                              strToMsisdn,
                              strMsgID,
                              out m_nRespCode,
                              out m_strRespDesc);

            return m_nRespCode;
        }

        /// <summary>
        /// 不同收發號碼之訊息傳遞狀態查詢
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToMsisdn">接收端號碼</param>
        /// <param name="strMsgID">原封包取回來的MessageID值</param>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int QueryMessageStatusWithSubno(string strFromSubno,
                                               string strToMsisdn,
                                               string strMsgID)
        {
            _clearError();

            // The sender is given as a subno.
            m_sns.QueryStatusWithSubno(strFromSubno,
                                       strToMsisdn,
                                       strMsgID,
                                       out m_nRespCode,
                                       out m_strRespDesc);

            return m_nRespCode;
        }

        /// <summary>
        /// 僅接收者號碼不同之訊息傳遞狀態查詢
        /// </summary>
        /// <param name="strFromMsisdn">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strMsgID">原封包取回來的MessageID值</param>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int QueryMessageStatusWithRecvSubno(string strFromMsisdn,
                                                   string strToSubno,
                                                   string strMsgID)
        {
            _clearError();

            // Only the receiver is given as a subno.
            m_sns.QueryStatusWithRecvSubno(strFromMsisdn,
                                           strToSubno,
                                           strMsgID,
                                           out m_nRespCode,
                                           out m_strRespDesc);

            return m_nRespCode;
        }

        /// <summary>
        /// 收發號碼均不同之訊息傳遞狀態查詢
        /// </summary>
        /// <param name="strFromSubno">傳送端號碼</param>
        /// <param name="strToSubno">接收端號碼</param>
        /// <param name="strMsgID">原封包取回來的MessageID值</param>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int QueryMessageStatusWithAllSubno(string strFromSubno,
                                                  string strToSubno,
                                                  string strMsgID)
        {
            _clearError();

            // Both numbers are given as subnos.
            m_sns.QueryStatusWithAllSubno(strFromSubno,
                                          strToSubno,
                                          strMsgID,
                                          out m_nRespCode,
                                          out m_strRespDesc);

            return m_nRespCode;
        }
        #endregion

        #region GetMessage, GetFromMsisdn, GetToMsisdn, GetRecvSMS, GetIsEnglish
        #region GetMessage()
        /// <summary>
        /// 取得訊息
        /// </summary>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int GetMessage()
        {
            _clearError();

            // The out arguments overwrite the sender, receiver and coding fields whatever GetSms
            // returns. The text is copied out of m_strRespDesc only on a true result, so
            // GetRecvSMS stays null otherwise. Read the getters before the next call, because
            // _clearError resets every one of these fields except the coding.
            if(m_sns.GetSms(out m_nRespCode, 
                            out m_strRespDesc,
                            out m_strFromMsisdn,
                            out m_strToMsisdn,
                            out m_nRecvCoding))
            {
                // 收到的訊息內容由m_strRespDesc傳回
                m_strRecvSMS = m_strRespDesc;
            }

            return m_nRespCode;
        }
        #endregion

        #region GetFromMsisdn
        /// <summary>
        /// 取得傳送端號碼
        /// </summary>
        public string GetFromMsisdn()
        {
            return m_strFromMsisdn;
        }
        #endregion
        #region GetToMsisdn
        /// <summary>
        /// 取得接收端號碼
        /// </summary>
        public string GetToMsisdn()
        {
            return m_strToMsisdn;
        }
        #endregion

        #region GetRecvSMS
        /// <summary>
        /// 取得傳送端號碼所發訊息
        /// </summary>
        public string GetRecvSMS()
        {
            return m_strRecvSMS;
        }
        #endregion

        #region GetIsEnglish
        /// <summary>
        /// 判斷收到的訊息是否以ASCII編碼
        /// </summary>
        /// <returns>True(Ascii Coding)/False(Unicode Coding)</returns>
        public bool GetIsEnglish()
        {
            // Compares the coding of the last message fetched by GetMessage. Before any GetMessage
            // call the field is 0, and any coding other than SNS_CODING_ASCII reads as false.
            if (m_nRecvCoding == TORRERO.SnsClient.Protocol.SnsConstants.SNS_CODING_ASCII)
            {
                return true;
            }

            return false;
        }
        #endregion
        #endregion

        #region EnquireLink
        /// <summary>
        /// 詢問連線是否正常
        /// </summary>
        /// <returns>狀態回應之錯誤代碼</returns>
        public int EnquireLink()
        {
            _clearError();

            // The outcome of the link check is available only through the returned code and
            // GetRespDesc.
            m_sns.Link(out m_nRespCode, out m_strRespDesc);

            return m_nRespCode;
        }
        #endregion
        #region Logout()
        /// <summary>
        /// 登出並中斷連線
        /// </summary>
        public void Logout()
        {
            // Unbinds only when bound, so calling Logout twice or before Login does nothing. The
            // result fields are left as they were.
            if (m_sns.IsBind())
            {
                m_sns.Unbind();
            }
        }
        #endregion
        #endregion
    }
}
