//
//The SNS Protocol API works for both client-side and server-side
//
using System;

namespace TORRERO.SnsClient.Protocol {
	/// <summary>
	/// <p> Response from SNS Gateway server to SNS Gateway client. </p>
	/// </summary>
	public class SnsResponse : SnsConstants {

		// Response Error Code
		public static byte[] SNS_GLOBAL_ERROR_ARRAY = {11, 12, 13, 14, 15, 16, 17, 18, 20, 21};

		public static byte SNS_RESP_OK = 0;
		public static byte SNS_RESP_CONNECTION_TOO_MANY = 11;
		public static byte SNS_RESP_SERVER_SHUTDOWN = 20;
		public static byte SNS_RESP_SYSTEM_ERROR = 21;

		// SMS Queue Check
		public static byte SNS_LOGIN_OK = SNS_RESP_OK;
		public static byte SNS_LOGIN_FAIL_ACCOUNT_OR_PASSWORD = 1;
		public static byte SNS_LOGIN_FAIL_IP = 2;
		public static byte SNS_LOGIN_FAIL_SYSTEM = 3;
		public static byte SNS_LOGIN_FAIL_FORBIDDEN = 4;

		// SMS Password Edit
		public static byte SNS_EDIT_PASSWD_OK = SNS_RESP_OK;

		// SMS Send
		public static byte SNS_SEND_OK = 0;
		public static byte SNS_SEND_CODE_TRANSFER_FAIL = 5;

		// SMS Query
		public static byte SNS_QUERY_FINAL_SEND_SUCC = 0;
		public static byte SNS_QUERY_SENDING = 1;
		public static byte SNS_QUERY_SYSTEM_NO_DATA = 2;
		public static byte SNS_QUERY_FINAL_SEND_FAIL = 3;
		public static byte SNS_QUERY_SYSTEM_ERROR = 4;
		public static byte SNS_QUERY_UNKNOWN = 5;
		public static byte SNS_QUERY_FINAL_SIM_FULL = 8;
		public static byte SNS_QUERY_FINAL_MSISDN_UNAVAILABLE = 9;
		public static byte SNS_QUERY_FINAL_MSISDN_ERROR = 11;
		public static byte SNS_QUERY_FINAL_MOBILE_NOT_RECEIVE = 12;
		public static byte SNS_QUERY_FINAL_EQUIPMENT_ERROR = 13;
		public static byte SNS_QUERY_SUBMITTING = 31;
		public static byte SNS_QUERY_FINAL_FAIL_SMSC = 32;

		// SMS Get
		public static byte SNS_GET_OK = SNS_RESP_OK;
		public static byte SNS_GET_NODATA = 1;
		public static byte SNS_GET_ERROR = 2;
		public static byte SNS_GET_NOTUSE = 3;

		// SMS Link
		public static byte SNS_LINK_OK = SNS_RESP_OK;

		public byte code;
		public byte coding;
		public byte len;
		public String send_msisdn;
		public String recv_msisdn;
	    public String buffer;

		private UtilMessage m_util = new UtilMessage();

		/// <summary>

		/// <p> Check whether Response status code is global error type or not. </p> 

		/// </summary>
		/// <Returns></Returns>
		public bool IsGlobalError() {

			for (int i = 0; i < SNS_GLOBAL_ERROR_ARRAY.Length; i++) {

				if (code == SNS_GLOBAL_ERROR_ARRAY[i]) {

					// Codes 11, 12 and 13 are both global errors and query results. They count as
					// global only when the buffer text matches the server's connection, format or
					// login message. Otherwise they are treated as delivery outcomes. buffer must
					// not be null here.
					if (code == SNS_QUERY_FINAL_MSISDN_ERROR && !buffer.Equals("Connection number too many")) {
						return false;
					} else if (code == SNS_QUERY_FINAL_MOBILE_NOT_RECEIVE && !buffer.StartsWith("Format error")) {
						return false;
					} else if (code == SNS_QUERY_FINAL_EQUIPMENT_ERROR && !buffer.Equals("ID/Password has not been checked")) {
						return false;
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>

		/// <p> Decode a byte array to response to client. </p> 

		/// <Param name="byteArray"></Param>
		/// </summary>
		public void ToDecode(byte[] byteArray) {

			// The layout is code, coding, len, two 13-byte MSISDN fields and a 160-byte buffer,
			// which gives 189 bytes, matching SNS_RESPONSE_SIZE.
			int nStartIdx = 0;

			//
			// 1. Response code
			//
			code = byteArray[nStartIdx++];

			//
			// 2. Coding
			//
			coding = byteArray[nStartIdx++];

			//
			// 3. Buffer length
			//
			len = byteArray[nStartIdx++];

			//
			// 4. Sender MSISDN
			//
			send_msisdn = _ByteArrayToString(byteArray, nStartIdx, SNS_MAX_MSISDN_LEN + 1);
			nStartIdx += SNS_MAX_MSISDN_LEN + 1;

			//
			// 5. Receiver MSISDN
			//
			recv_msisdn = _ByteArrayToString(byteArray, nStartIdx, SNS_MAX_MSISDN_LEN + 1);
			nStartIdx += SNS_MAX_MSISDN_LEN + 1;

			//
			// 6. Response buffer
			//
			if (coding == SNS_CODING_UNICODE) {
				
				// For Unicode replies, only len bytes are taken and zeros are not stripped. Other
				// codings read up to the first zero within 160 bytes and ignore len.
				byte[] unicodeBytes = new byte[len];
				
				Array.Copy(byteArray, nStartIdx, unicodeBytes, 0, len);

                buffer = m_util.ToUnicodeMessage(unicodeBytes);
				
			} else {
				buffer = _ByteArrayToString(byteArray, nStartIdx, (SNS_MAX_MSG_LEN + 1));
			}

			// The offset always moves past the whole 160-byte buffer field, whatever len says.
			nStartIdx += SNS_MAX_MSG_LEN + 1;
		}
	}
}
