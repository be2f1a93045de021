/*
 * Holds one request packet as fixed-size fields and serializes it into the byte layout sent to the
 * SNS server. The four header bytes are plain fields. The account, password, number, message ID,
 * message and send time are zero-filled byte arrays, each one byte longer than its SNS_MAX_*
 * length. Callers fill the fields and then call ToEncode, which copies them into a single
 * SNS_REQUEST_SIZE_INTERNATIONAL buffer at fixed offsets. The static bytes list service codes and
 * flags for requests.
 */
#region Using
using System;
#endregion

namespace TORRERO.SnsClient.Protocol
{
    #region Class SnsRequest
    /// <summary>
    /// 訊息傳遞請求封包
    /// </summary>
    public class SnsRequest : SnsConstants
    {
        #region 成員變數
        private UtilMessage m_util = new UtilMessage();
        #endregion

        #region 請求封包欄位
        /// <summary>
        /// The header bytes land at offsets 0, 1, 2 and 3 of the encoded packet, in declaration
        /// order.
        /// </summary>
        public byte   type;                                 //  1 byte  CLIENT端固定送1
        public byte   coding;                               //  1 byte  CLIENT端固定送0
        /// <summary>
        /// ToEncode copies only this many pchMessage bytes, so len must be set to the message
        /// length; as a byte it is capped at 255.
        /// </summary>
        public byte   len;                                  //  1 byte  simple 訊息長度
        public byte   tran_type;                            //  1 byte  Transaction Type 與 Coding 合起來為DCS
        /// <summary>
        /// Each array is one byte longer than its SNS_MAX_* length, and ToEncode advances by that
        /// same length plus one, so each array exactly fills its slot.
        /// </summary>
        public byte[] pchID =                               //  帳號
            new byte[SnsConstants.SNS_MAX_ID_LEN + 1];
        public byte[] pchPasswd =                           //  密碼
            new byte[SnsConstants.SNS_MAX_PASSWD_LEN + 1];
        public byte[] pchMsisdn =                           //  傳送或接收端之號碼
            new byte[SnsConstants.SNS_MAX_MSISDN_LEN_INTERNATIONAL + 1];
        public byte[] pchMessageID =                        //  Message ID (由系統給予)
            new byte[SnsConstants.SNS_MAX_RETID_LEN_INTERNATIONAL + 1];
        public byte[] pchMessage =                          //  訊息內容
            new byte[SnsConstants.SNS_MAX_MSG_LEN + 1];
        public byte[] pchSendTime =                         //  送訊時間
            new byte[SnsConstants.SNS_MAX_ORDERTIME_LEN + 1];
        #endregion

        #region 服務別代碼
        public static byte SNS_SERV_CHECK         =   0;    // 確認帳號
        public static byte SNS_SERV_EDIT_PASSWD   =   1;    // 重設密碼
        public static byte SNS_SERV_SEND          =   2;    // 發送短訊
        public static byte SNS_SERV_QUERY         =   3;    // 狀態查詢
        public static byte SNS_SERV_GET           =   4;    // 收取訊息
        public static byte SNS_SERV_LINK          =   5;    // 連線是否正常
        public static byte SNS_SERV_SEND_WITH_UDHI=   6;    // 發送長短信格式
        public static byte SNS_SERV_SEND_WITH_SUBNO      = 10;  // 收發號碼不同之發送短訊
        public static byte SNS_SERV_SEND_WITH_RECV_SUBNO = 11;  // 僅接收者號碼不同之發送短訊
        public static byte SNS_SERV_SEND_WITH_ALL_SUBNO  = 12;  // 收發號碼均不同之發送短訊
        public static byte SNS_SERV_QUERY_WITH_SUBNO      = 13;  // 收發號碼不同之查詢短訊
        public static byte SNS_SERV_QUERY_WITH_RECV_SUBNO = 14;  // 僅接收者號碼不同之查詢短訊
        public static byte SNS_SERV_QUERY_WITH_ALL_SUBNO  = 15;  // 收發號碼均不同之查詢短訊
        #endregion

        public static byte SNS_SEND_NOW = 100;  // 即時發送

        #region binary&udhi發送旗標
        /// <summary>
        /// The flag values 1 and 4 are distinct bits, so they can be combined with a bitwise OR.
        /// </summary>
        public static byte SNS_ID2_FLAG_UDHI      =    1;    // 若有短訊需含有UDHI
        public static byte SNS_ID2_FLAG_PCLID     =    4;    // post closed loop id
        #endregion

        #region 訊息傳遞請求封包構造子
        /// <summary>
        /// Zeroes the header bytes and every array slot, so the unused trailing bytes of each field
        /// encode as zero.
        /// </summary>
        public SnsRequest()
        {
            //---------------------
            // 清除全部空間
            //---------------------
            this.type        = 0;
            this.coding      = 0;
            this.len         = 0;
            this.tran_type   = 0;
            for (int i = 0; i < SnsConstants.SNS_MAX_ID_LEN + 1; i++)
            {
                pchID[i] = 0;
            }
            for (int i = 0; i < SnsConstants.SNS_MAX_PASSWD_LEN + 1; i++)
            {
                pchPasswd[i] = 0;
            }
            for (int i = 0; i < SnsConstants.SNS_MAX_MSISDN_LEN_INTERNATIONAL + 1; i++)
            {
                pchMsisdn[i] = 0;
            }
            for (int i = 0; i < SnsConstants.SNS_MAX_RETID_LEN_INTERNATIONAL + 1; i++)
            {
                pchMessageID[i] = 0;
            }
            for (int i = 0; i < SnsConstants.SNS_MAX_MSG_LEN + 1; i++)
            {
                pchMessage[i] = 0;
            }
            for (int i = 0; i < SnsConstants.SNS_MAX_ORDERTIME_LEN + 1; i++)
            {
                pchSendTime[i] = 0;
            }
        }
        #endregion

        #region  ToEncode -- 將訊息傳遞請求封包編碼為位元組陣列
        /// <summary>
        /// 將訊息傳遞請求封包編碼為位元組陣列
        /// </summary>
        public byte[] ToEncode()
        {
            //---------------------------------
            // 是否為國際版 
            //---------------------------------
            bool bInternational = true;
            // bInternational is fixed at true, so the buffer takes the international size and the
            // branch below uses the international widths for the number and message ID.
            byte[] byteRequest = new byte[ (bInternational ? SnsConstants.SNS_REQUEST_SIZE_INTERNATIONAL :
                                                             SnsConstants.SNS_REQUEST_SIZE)];

            //---------------------------------
            // 正向欄位字串位置
            //---------------------------------
            for(int i=0; i<byteRequest.Length; i++)
            {
                byteRequest[i] = 0;
            }
            // nbegin tracks the write offset. Each field advances it by the field's full width,
            // however much data the field holds, so every field starts at a fixed position.
            int nbegin=0;

            // 類型
            byteRequest[nbegin] = this.type;
            nbegin++;

            // 編碼
            byteRequest[nbegin] = this.coding;
            nbegin++;

            // 訊息長度
            byteRequest[nbegin] = this.len;
            nbegin++;

            // Transaction Type 與 Coding 合起來為DCS
            byteRequest[nbegin] = this.tran_type;
            nbegin++;

            // 帳號欄位 
            if(pchID != null)
            {
                // A null array is skipped, but its slot still advances and stays zero in the
                // packet.
                for(int i=0; i<pchID.Length; i++)
                {
                    byteRequest[nbegin+i] = pchID[i];
                }
            }
            // 針對整個欄位處理
            nbegin += SnsConstants.SNS_MAX_ID_LEN + 1;

            // 密碼欄位 
            if(pchPasswd != null)
            {
                for(int i=0; i<pchPasswd.Length; i++)
                {
                    byteRequest[nbegin+i] = pchPasswd[i];
                }
            }
            // 針對整個欄位處理
            nbegin += SnsConstants.SNS_MAX_PASSWD_LEN + 1;

            // 傳送端 or 接收端號碼
            if (bInternational)
            {
                // 號碼欄位 
                if (pchMsisdn != null)
                {
                    for (int i = 0; i < pchMsisdn.Length; i++)
                    {
                        byteRequest[nbegin + i] = pchMsisdn[i];
                    }
                }
                // 針對整個欄位處理
                nbegin += SnsConstants.SNS_MAX_MSISDN_LEN_INTERNATIONAL + 1;

                // messageid 欄位
                if (pchMessageID != null)
                {
                    for (int i = 0; i < pchMessageID.Length; i++)
                    {
                        byteRequest[nbegin + i] = pchMessageID[i];
                    }
                }
                // 針對整個欄位處理
                nbegin += SnsConstants.SNS_MAX_RETID_LEN_INTERNATIONAL + 1;
            }
            else
            {
                // 號碼欄位 
                if(pchMsisdn != null)
                {
                    // The domestic layout uses the SNS_MAX_MSISDN_LEN and SNS_MAX_RETID_LEN widths
                    // instead of the international ones.
                    for(int i=0; i<pchMsisdn.Length; i++)
                    {
                        byteRequest[nbegin+i] = pchMsisdn[i];
                    }
                }
                // 針對整個欄位處理
                nbegin += SnsConstants.SNS_MAX_MSISDN_LEN + 1;

                // messageid 欄位
                if(pchMessageID != null)
                {
                    for(int i=0; i<pchMessageID.Length; i++)
                    {
                        byteRequest[nbegin+i] = pchMessageID[i];
                    }
                }
                // 針對整個欄位處理
                nbegin += SnsConstants.SNS_MAX_RETID_LEN + 1;
            }

            // 訊息內容欄位 
            if(pchMessage != null)
            {
                // Only the first len bytes of the message are copied, whereas the other arrays are
                // copied whole; the rest of the message slot stays zero.
                for(int i=0; i<len; i++)
                {
                    byteRequest[nbegin+i] = pchMessage[i];
                }
            }
            // 針對整個欄位處理
            nbegin += SnsConstants.SNS_MAX_MSG_LEN + 1;

            //---------------------------------
            // 送訊時間欄位
            //---------------------------------
            if(pchSendTime != null)
            {
                for(int i=0; i<pchSendTime.Length; i++)
                {
                    byteRequest[nbegin+i] = pchSendTime[i];
                }
            }
            // 針對整個欄位處理
            nbegin += SnsConstants.SNS_MAX_ORDERTIME_LEN + 1;

            // Resulting layout: header bytes at 0 to 3, then the ID, password, number, message ID,
            // message and send time slots, in that order.
            return byteRequest;
        }
        #endregion
    }
    #endregion
}
